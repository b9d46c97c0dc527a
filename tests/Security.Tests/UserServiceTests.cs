/*
 * Signs one OAuthUserService in three times, by code, by password and as the admin. After each
 * sign-in, GetCurrentUser must return the user just signed in, so each sign-in replaces the token
 * the service keeps.
 */
using System.Threading.Tasks;
using com.zenravan.oauth2;
using Xunit;

namespace Security.Tests
{
    public class UserServiceTests
    {
        [Fact]
        public async Task EachSignInMakesLaterCallsActAsThatUser()
        {
            OAuthUserService service = new OAuthUserService();
            await service.AuthorizationCode(await Stand.Code("admin@ucenter.example", "<admin-password>"));
            Assert.True(service.IsAuthorization);
            Assert.Equal("admin@ucenter.example", (await service.GetCurrentUser()).username);

            string phone = Stand.NewPhone();
            // The user is registered with a phone and no username, and the next line signs in with
            // the phone as the username.
            await OAuthServiceFactory.Default.RegisterUser(await Stand.AdminToken(), phone, Stand.Password);
            await service.Authorization(phone, Stand.Password);
            Assert.Equal(phone, (await service.GetCurrentUser()).phone);

            await service.AuthorizationByAdmin();
            Assert.Equal("demo_admin", (await service.GetCurrentUser()).username);
        }
    }
}
