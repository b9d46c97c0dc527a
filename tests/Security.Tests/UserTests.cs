/*
 * Covers user calls: changing the current user, including a custom field, and finding a user by id
 * and by phone. It also covers registration with or without a username and its duplicate check,
 * and registration into a domain with a role. An empty role name must fail in the call itself, and
 * an unknown role faults only after the user exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.zenravan.oauth2;
using com.zenravan.oauth2.Exceptions;
using com.zenravan.oauth2.Model;
using Xunit;

namespace Security.Tests
{
    public class UserTests
    {
        private readonly IOAuthService service = OAuthServiceFactory.Default;

        [Fact]
        public async Task CurrentUserIsModifiedAndReadBack()
        {
            string phone = Stand.NewPhone();
            await service.RegisterUser(await Stand.AdminToken(), phone, Stand.Password);
            string token = await Stand.SignIn(phone);
            // "city" is not a standard field, so it comes back under details; its '&' and spaces
            // check that the values survive encoding in the request.
            await service.ModifyCurrentUser(token, new Dictionary<string, string> { ["email"] = "a@b.example", ["city"] = "Nan Jing & more" });
            User user = await service.GetUser(token);
            // The user was registered without a username, so the username read back is the phone.
            Assert.Equal(phone, user.username);
            Assert.Equal("a@b.example", user.email);
            Assert.Equal("Nan Jing & more", user.details["city"].value);
        }

        [Fact]
        public async Task UserIsFoundByIdAndByPhone()
        {
            string admin = await Stand.AdminToken(), phone = Stand.NewPhone();
            User registered = await service.RegisterUser(admin, phone, Stand.Password);
            Assert.Equal(phone, (await service.GetUser(admin, registered.user_id.ToString())).phone);
            Assert.Equal(registered.user_id, (await service.GetUsers(admin, phone)).user_id);
        }

        [Fact]
        public async Task RegisterKeepsTheUsernameOrTakesThePhone()
        {
            string admin = await Stand.AdminToken(), phone = Stand.NewPhone(), username = "user" + phone;
            Assert.Equal(username, (await service.RegisterUser(admin, username, phone, Stand.Password)).username);
            // Signing in with the chosen username shows that it was stored, not just echoed in the
            // reply.
            await Stand.SignIn(username);
            string other = Stand.NewPhone();
            Assert.Equal(other, (await service.RegisterUser(admin, other, Stand.Password)).username);
            // Reuses the first phone under a new username, and the test expects the server to
            // refuse it because that phone is taken.
            await Assert.ThrowsAsync<OAuthException>(() => service.RegisterUser(admin, "another" + phone, phone, Stand.Password));
        }

        [Fact]
        public async Task RegisterForDomainGivesTheRole()
        {
            string admin = await Stand.AdminToken(), phone = Stand.NewPhone();
            User user = await service.RegisterUserForDomain(admin, phone, Stand.Password, "member", "1");
            Assert.Contains((await service.GetDomainUsers(admin, "1")).users, u => u.user_id == user.user_id);
            DomainUserRole held = await service.GetDomainUserRole(await Stand.SignIn(phone), "1");
            Assert.Equal(new[] { "member" }, held.roles.Select(role => role.name));
            // The lambda only creates the task, so an empty role name must be thrown synchronously
            // by the call rather than carried in the returned task.
            Assert.Throws<ArgumentNullException>(() => { Task<User> request = service.RegisterUserForDomain(admin, Stand.NewPhone(), Stand.Password, "", "1"); });
        }

        [Fact]
        public async Task RegisterForDomainWithAnUnknownRoleFaultsButKeepsTheUser()
        {
            string admin = await Stand.AdminToken(), phone = Stand.NewPhone();
            // The role lookup fails only after registration has succeeded, so the 404 arrives
            // while the user already exists, as the lookup by phone then shows.
            OAuthException e = await Assert.ThrowsAsync<OAuthException>(() => service.RegisterUserForDomain(admin, phone, Stand.Password, "nobody", "1"));
            Assert.Equal(404, e.Code);
            Assert.Equal(phone, (await service.GetUsers(admin, phone)).phone);
        }
    }
}
