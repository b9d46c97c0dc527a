/*
 * Exercises each way of getting a token: client credentials, password, the presets' admin sign-in,
 * a one-time code and refresh. It also checks that a refused password surfaces the server's code
 * on OAuthException.
 */
using System.Threading.Tasks;
using com.zenravan.oauth2;
using com.zenravan.oauth2.Exceptions;
using com.zenravan.oauth2.Model;
using Xunit;

namespace Security.Tests
{
    public class GrantTests
    {
        private readonly IOAuthService service = OAuthServiceFactory.Default;

        [Fact]
        public async Task ClientCredentialsGiveAWorkingToken()
        {
            AccessToken token = await service.GetClientCredentials();
            // A client-credentials token has no user behind it, so the domain is read by explicit
            // id instead of asking for the current user.
            DomainInfo info = await service.GetDomainInfo(token.access_token, "1");
            Assert.Equal("1", info.domain.domain_id);
        }

        [Fact]
        public async Task PasswordSignsInThatUser()
        {
            AccessToken token = await service.Authorization("demo_admin", "<admin-password>");
            Assert.Equal("demo_admin", (await service.GetUser(token.access_token)).username);
        }

        [Fact]
        public async Task AdminSignsInThePresetsAdmin()
        {
            AccessToken demo = await OAuthServiceFactory.Default.AuthorizationByAdmin();
            // ZenravanPark is a second preset of the factory, and the test expects its admin
            // sign-in to resolve to a different account than Default's.
            AccessToken park = await OAuthServiceFactory.ZenravanPark.AuthorizationByAdmin();
            Assert.Equal("demo_admin", (await service.GetUser(demo.access_token)).username);
            Assert.Equal("admin@ucenter.example", (await service.GetUser(park.access_token)).username);
        }

        [Fact]
        public async Task CodeSignsInTheUserWhoGotIt()
        {
            // Stand.Code posts the browser sign-in form directly, because no library call produces
            // such a code.
            string code = await Stand.Code("admin@ucenter.example", "<admin-password>");
            AccessToken token = await service.AuthorizationCode(code);
            Assert.Equal("admin@ucenter.example", (await service.GetUser(token.access_token)).username);
        }

        [Fact]
        public async Task RefreshGivesATokenForTheSameUser()
        {
            AccessToken token = await service.AuthorizationByAdmin();
            AccessToken refreshed = await service.RefreshToken(token.refresh_token);
            // The new access token must differ from the old one, and GetUser then shows it still
            // belongs to the same user.
            Assert.NotEqual(token.access_token, refreshed.access_token);
            Assert.Equal("demo_admin", (await service.GetUser(refreshed.access_token)).username);
        }

        [Fact]
        public async Task WrongPasswordFaultsWithTheServersCode()
        {
            OAuthException e = await Assert.ThrowsAsync<OAuthException>(() => service.Authorization("demo_admin", "wrong"));
            // 401 is the code the server put in its answer, carried on OAuthException.Code.
            Assert.Equal(401, e.Code);
        }
    }
}
