/*
 * Checks domain calls end to end. An admin creates a domain and reads it back through several
 * lookups. Then a newly registered user gets a role in domain "1", which is read through three
 * role and permission views and removed again, and the user is finally taken out of the domain.
 */
using System.Linq;
using System.Threading.Tasks;
using com.zenravan.oauth2;
using com.zenravan.oauth2.Model;
using Xunit;

namespace Security.Tests
{
    public class DomainTests
    {
        private readonly IOAuthService service = OAuthServiceFactory.Default;

        [Fact]
        public async Task CreatedDomainIsSeen()
        {
            // The domain name is built from a fresh phone number, so repeated runs don't create
            // clashing names.
            string admin = await Stand.AdminToken(), name = "domain" + Stand.NewPhone();
            string id = (await service.CreateDomain(admin, name, "made by a test")).domain_id;
            DomainInfo info = await service.GetDomainInfo(admin, id);
            Assert.Equal(name, info.domain.domain_name);
            Assert.NotEmpty(info.roles);
            Assert.Contains(await service.GetUserDomains(admin), domain => domain.domain_id == id);
            // GetDomainAppList takes an int, so the string id that CreateDomain returned is parsed
            // here; a non-numeric id would fail at this line rather than in the service.
            Assert.NotEmpty(await service.GetDomainAppList(admin, int.Parse(id)));
            Assert.Equal(id, (await service.GetDomainUserRole(admin, id)).domain.domain_id);
        }

        [Fact]
        public async Task RoleIsSetThenDeletedThenTheUserLeaves()
        {
            string admin = await Stand.AdminToken(), phone = Stand.NewPhone();
            string id = (await service.RegisterUser(admin, phone, Stand.Password)).user_id.ToString();
            await service.SetUserRole(admin, id, "member", "1");
            string token = await Stand.SignIn(phone);
            // No domain_id is passed here, so the role list is for whichever domain the server
            // picks for the token's user; the user's only domain is "1".
            Assert.Equal(new[] { "member" }, (await service.GetDomainUserRole(token)).roles.Select(role => role.name));
            Assert.Equal(new[] { "app.use" }, (await service.GetDomainUserPermissions(token)).permissions.Select(p => p.name));
            Assert.Equal(new[] { "member" }, (await service.GetDomainUserRoles(token)).roles.Select(role => role.name));

            await service.DeleteUserRole(admin, id, "member", "1");
            Assert.Empty((await service.GetDomainUserRole(token, "1")).roles);
            // Deleting the user's only role still leaves the user listed in the domain; only
            // DeleteUser on the next line removes them.
            Assert.Contains((await service.GetDomainUsers(admin, "1")).users, user => user.user_id.ToString() == id);
            await service.DeleteUser(admin, id, "1");
            Assert.DoesNotContain((await service.GetDomainUsers(admin, "1")).users, user => user.user_id.ToString() == id);
        }
    }
}
