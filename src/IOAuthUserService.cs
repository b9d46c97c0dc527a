/*
 * Offers the same user, domain and role operations as IOAuthService, but with no accessToken
 * parameter. Its three sign-in methods return bool instead of an AccessToken. The token is exposed
 * through the AccessToken and IsAuthorization properties rather than being passed into each call.
 * It has no refresh-token, client-credentials or SMS members.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using com.zenravan.oauth2.Model;

namespace com.zenravan.oauth2
{
    public interface IOAuthUserService
    {
        /// <summary>
        /// Reports success as bool; the token itself is then read from AccessToken.
        /// </summary>
        Task<bool> AuthorizationCode(string code);

        Task<bool> Authorization(string username, string password);

        Task<bool> AuthorizationByAdmin();

        /// <summary>
        /// Tells callers whether a sign-in has succeeded, so they can check it before the
        /// token-dependent calls below.
        /// </summary>
        bool IsAuthorization { get; }

        string AccessToken { get; }

        Task<User> GetCurrentUser();

        Task<List<Domain>> GetCurrentUserDomains();

        /// <summary>
        /// Finds one user by phone number.
        /// </summary>
        Task<User> GetUsers(string phone);

        Task<User> ModifyCurrentUser(Dictionary<string, string> values);
        
        Task<User> GetUser(string id);

        Task<DomainUserRole> GetCurrentDomainUserRole(string domainId = null);

        Task<DomainUserPermission> GetCurrentDomainUserPermissions(string domainId = null);

        Task<DomainUserRole> GetCurrentDomainUserRoles(string domainId = null);

        /// <summary>
        /// domainId defaults to null here, matching IOAuthService.SetUserRole.
        /// </summary>
        Task<SetRoleResult> SetUserRole(string userId, string roleName, string domainId=null);

        Task<User> RegisterUser(string phone, string password);

        Task<User> RegisterUser(string username, string phone, string password);

        Task<User> RegisterUserForDomain(string phone, string password, string roleName, string domainId);

        Task<User> RegisterUserForDomain(string username, string phone, string password, string roleName, string domainId);

        /// <summary>
        /// Takes an int domain id, unlike the string ids of the other domain methods.
        /// </summary>
        Task<List<App>> GetDomainAppList(int domainId);

        Task<DomainCreation> CreateDomain(string name, string description);

        Task<DomainUsers> GetDomainUsers(string domainId);

        Task<DomainInfo> GetDomainInfo(string domainId);

        Task<SetRoleResult> DeleteUser(string userId, string domainId);

        Task<SetRoleResult> DeleteUserRole(string userId, string roleName, string domainId);

        /// <summary>
        /// Like IOAuthService.SetNewPasswd, takes no arguments and returns nothing.
        /// </summary>
        void SetNewPasswd();
    }
}
