/*
 * Checks what fails before any sign-in: a call with a null token, and the token of a freshly made
 * user service.
 */
using System;
using System.Threading.Tasks;
using com.zenravan.oauth2;
using com.zenravan.oauth2.Model;
using Xunit;

namespace Security.Tests
{
    public class SignedOutTests
    {
        [Fact]
        public void CallWithoutTokenThrowsBeforeAnyRequest()
        {
            // This uses Assert.Throws, not ThrowsAsync, and the lambda only creates the task, so
            // the test passes only if the null check throws while the call is made rather than
            // inside the returned task.
            Assert.Throws<ArgumentNullException>(() => { Task<User> request = OAuthServiceFactory.Default.GetUser(null); });
        }

        [Fact]
        public void NewUserServiceIsSignedOut()
        {
            OAuthUserService service = new OAuthUserService();
            Assert.False(service.IsAuthorization);
            // Assert.Throws<Exception> matches only that exact type, so an exception of a derived
            // type would fail the test.
            Assert.Throws<Exception>(() => service.AccessToken);
        }
    }
}
