/*
 * Wraps an IOAuthService built from the CCProd preset and holds the access token stored by
 * whichever login method last finished. The three login methods store the token the inner call
 * produces, even a null one, and report whether a token was obtained. Every other method except
 * SetNewPasswd reads the AccessToken property and passes the token as the first argument to the
 * inner service. So a login has to succeed first; otherwise the property throws before any inner
 * call is made. A later login replaces the token for all calls after it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.zenravan.oauth2
{
    using com.zenravan.oauth2.Model;
    using Extensions;

    public class OAuthUserService : IOAuthUserService
    {
        private readonly IOAuthService _oAuthService;

        /// <summary>
        /// Stays null until a login continuation stores a result. A login that yields null clears
        /// an earlier token, and IsAuthorization then turns false again.
        /// </summary>
        private AccessToken _accessToken = null;

        public OAuthUserService()
        {
            // The service is fixed to the CCProd preset, because this class has no constructor
            // that takes another OAuthConfig.
            _oAuthService = new OAuthService(OAuthConfig.CCProd());
        }

        public string AccessToken
        {
            get 
            {
                // The message says the user is not logged in. Every token-based method below fails
                // here, synchronously, before it returns a Task.
                if (null == _accessToken)
                    throw new Exception("用户未登录");
                return _accessToken.access_token;    
            }
        }

        public Task<bool> AuthorizationCode(string code)
        {
            // The lambda passed to Then overwrites the stored token with the result and maps it to
            // true only when that result is non-null.
            return _oAuthService.AuthorizationCode(code)
                .Then<AccessToken, bool>((at) => 
                { 
                    _accessToken = at; 
                    return null != at; 
                });
        }

        public Task<bool> Authorization(string username, string password)
        {
            return _oAuthService.Authorization(username, password)
                .Then<AccessToken, bool>((at) =>
                {
                    _accessToken = at;
                    return null != at;
                });
        }

        public Task<bool> AuthorizationByAdmin()
        {
            // No credentials are passed from here. Success leaves the admin token in place for
            // every later call made through this instance.
            return _oAuthService.AuthorizationByAdmin()
                .Then<AccessToken, bool>((at) =>
                {
                    _accessToken = at;
                    return null != at;
                });
        }

        public bool IsAuthorization
        {
            get
            {
                // Checks only that a token is stored. The server is not contacted, so this says
                // nothing about whether the token is still accepted.
                return null != _accessToken;
            }
        }

        public Task<User> GetCurrentUser()
        {
            // This overload takes only the token and returns the logged-in user, while GetUser(id)
            // below passes an explicit id.
            return _oAuthService.GetUser(AccessToken);
        }

        public Task<User> GetUsers(string phone)
        {
            return _oAuthService.GetUsers(AccessToken, phone);
        }

        public Task<User> ModifyCurrentUser(Dictionary<string, string> values)
        {
            return _oAuthService.ModifyCurrentUser(AccessToken, values);
        }

        public Task<User> GetUser(string id)
        {
            return _oAuthService.GetUser(AccessToken, id);
        }

        public Task<DomainUserRole> GetCurrentDomainUserRole(string domainId = null)
        {
            return _oAuthService.GetDomainUserRole(AccessToken, domainId);
        }

        public Task<DomainUserPermission> GetCurrentDomainUserPermissions(string domainId = null)
        {
            return _oAuthService.GetDomainUserPermissions(AccessToken, domainId);
        }

        public Task<DomainUserRole> GetCurrentDomainUserRoles(string domainId = null)
        {
            return _oAuthService.GetDomainUserRoles(AccessToken, domainId);
        }

        public Task<SetRoleResult> SetUserRole(string userId, string roleName, string domainId = null)
        {
            return _oAuthService.SetUserRole(AccessToken, userId, roleName, domainId);
        }

        public Task<User> RegisterUser(string phone, string password)
        {
            // The phone is reused as the username. For example, RegisterUser("p1", "pw") calls
            // RegisterUser("p1", "p1", "pw").
            return RegisterUser(phone, phone, password);
        }

        public Task<User> RegisterUser(string username, string phone, string password)
        {
            return _oAuthService.RegisterUser(AccessToken, username, phone, password);
        }

        public Task<User> RegisterUserForDomain(string phone, string password, string roleName, string domainId)
        {
            // The phone doubles as the username here too, before the call is forwarded with the
            // role name and domain id unchanged.
            return RegisterUserForDomain(phone, phone, password, roleName, domainId);
        }

        public Task<User> RegisterUserForDomain(string username, string phone, string password, string roleName, string domainId)
        {
            return _oAuthService.RegisterUserForDomain(AccessToken, username, phone, password, roleName, domainId);
        }

        /// <summary>
        /// Unlike the other domain methods, which take the domain id as a string, this one takes it
        /// as an int.
        /// </summary>
        public Task<List<App>> GetDomainAppList(int domainId)
        {
            return _oAuthService.GetDomainAppList(AccessToken, domainId);
        }

        public Task<DomainCreation> CreateDomain(string name, string description)
        {
            return _oAuthService.CreateDomain(AccessToken, name, description);
        }

        public Task<DomainUsers> GetDomainUsers(string domainId)
        {
            return _oAuthService.GetDomainUsers(AccessToken, domainId);
        }

        public Task<DomainInfo> GetDomainInfo(string domainId)
        {
            return _oAuthService.GetDomainInfo(AccessToken, domainId);
        }

        public Task<SetRoleResult> DeleteUser(string userId, string domainId)
        {
            return _oAuthService.DeleteUser(AccessToken, userId, domainId);
        }

        public Task<SetRoleResult> DeleteUserRole(string userId, string roleName, string domainId)
        {
            return _oAuthService.DeleteUserRole(AccessToken, userId, roleName, domainId);
        }

        /// <summary>
        /// The only member that does not read AccessToken, so it runs without a prior login.
        /// </summary>
        public void SetNewPasswd()
        {
            _oAuthService.SetNewPasswd();
        }

        public Task<List<Domain>> GetCurrentUserDomains()
        {
            // Lists the domains for whichever user the stored token belongs to, which is the admin
            // after AuthorizationByAdmin.
            return _oAuthService.GetUserDomains(AccessToken);
        }
    }

    /// <summary>
    /// 请求响应的基类
    /// </summary>
    class Response<T>
    {
        /// <summary>
        /// 状态码
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 状态信息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public T data { get; set; }
    }
}
