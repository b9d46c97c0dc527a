/*
 * Sends an SMS code under a client-credentials token, reads it back from the outbox file and
 * verifies it, then checks that a wrong code faults. It also checks that opening the password page
 * does not throw.
 */
using System.Threading.Tasks;
using com.zenravan.oauth2;
using com.zenravan.oauth2.Exceptions;
using Xunit;

namespace Security.Tests
{
    public class SmsAndPasswordPageTests
    {
        private readonly IOAuthService service = OAuthServiceFactory.Default;

        [Fact]
        public async Task SentCodeVerifiesAndAWrongOneDoesNot()
        {
            string token = (await service.GetClientCredentials()).access_token, phone = Stand.NewPhone();
            await service.SendSmsCode(token, phone);
            // Stand.SentCode reads the file named by SMS_OUTBOX, so that variable must point to
            // the same file for both the server and the tests.
            await service.VerifySmsCode(token, phone, Stand.SentCode(phone));
            await Assert.ThrowsAsync<OAuthException>(() => service.VerifySmsCode(token, phone, "wrong"));
        }

        [Fact]
        public void PasswordPageOpens()
        {
            // The test passes if SetNewPasswd does not throw; nothing it returns is checked.
            service.SetNewPasswd();
        }
    }
}
