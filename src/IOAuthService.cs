/*
 * Defines the client contract for a token-based account service. The grant methods (client
 * credentials, authorization code, password, admin and refresh) each produce an AccessToken. Most
 * other calls take that token's string first and return a Task of a model type for user, domain,
 * role or SMS operations. OAuthService implements it over HTTP, so the usual order is to obtain a
 * token first and then pass it into the rest.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using com.zenravan.oauth2.Model;

namespace com.zenravan.oauth2
{
    public interface IOAuthService
    {
       Task<AccessToken> GetClientCredentials();
     
       Task<AccessToken> AuthorizationCode(string code);

       Task<AccessToken> Authorization(string username,string password);
       
       Task<AccessToken> AuthorizationByAdmin();

       Task<AccessToken> RefreshToken(string refreshToken);
     
       Task<User> GetUser(string accessToken);
       
       /// <summary>
       /// In OAuthService, the entries in values go out as form fields together with access_token
       /// in one PUT.
       /// </summary>
       Task<User> ModifyCurrentUser(string accessToken,Dictionary<string, string> values);

       Task<User> GetUser(string accessToken, string id);

       /// <summary>
       /// Looks up by phone and yields a single User, not a list.
       /// </summary>
       Task<User> GetUsers(string accessToken, string phone);

       Task<List<Domain>> GetUserDomains(string accessToken);

       /// <summary>
       /// When domainId is null or empty, the implementation sends no domain_id at all.
       /// </summary>
       Task<DomainUserRole> GetDomainUserRole(string accessToken, string domainId=null);

       Task<DomainUserPermission> GetDomainUserPermissions(string accessToken, string domainId = null);

       Task<DomainUserRole> GetDomainUserRoles(string accessToken, string domainId = null);

       Task<SetRoleResult> SetUserRole(string accessToken, string userId, string roleName, string domainId = null);

       Task<User> RegisterUser(string accessToken,string phone,string password);

       Task<User> RegisterUser(string accessToken, string username, string phone, string password);

       Task<User> RegisterUserForDomain(string accessToken, string phone, string password, string roleName, string domainId);

       /// <summary>
       /// Removes the user from the given domain; both ids go in the request body of a DELETE.
       /// </summary>
       Task<SetRoleResult> DeleteUser(string accessToken, string userId, string domainId);

       Task<SetRoleResult> DeleteUserRole(string accessToken, string userId, string roleName, string domainId);

       Task<User> RegisterUserForDomain(string accessToken, string username, string phone, string password, string roleName, string domainId);

       /// <summary>
       /// The domain id is an int here, while every other domain call takes it as a string.
       /// </summary>
       Task<List<App>> GetDomainAppList(string accessToken, int domainId);

       Task<DomainCreation> CreateDomain(string accessToken, string name,string description);

       Task<DomainUsers> GetDomainUsers(string accessToken, string domainId);

       Task<DomainInfo> GetDomainInfo(string accessToken, string domainId);

       /// <summary>
       /// Synchronous and token-free; in OAuthService it only opens a page in the shell's default
       /// handler.
       /// </summary>
       void SetNewPasswd();

       /// <summary>
       /// The result is untyped: whatever the response's data field deserializes to as object.
       /// </summary>
       Task<object> SendSmsCode(string accessToken, string phone);

       Task<object> VerifySmsCode(string accessToken, string phone, string code);
    }
}
