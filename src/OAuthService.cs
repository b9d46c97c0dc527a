/*
 * Implements IOAuthService as thin wrappers over a REST API. Each wrapper builds a string
 * dictionary of parameters, usually seeded by GetAccessToken, and hands it to GetAsync, PostAsync,
 * PutAsync or DeleteAsync. Those helpers send the parameters as a query string for GET or a
 * form-encoded body otherwise, on a fresh HttpClient built from the config. ReadResponse then
 * unwraps the reply envelope, throwing OAuthException on a nonzero code. Steps are chained with
 * Then continuations, and the only shared state is the config set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using com.zenravan.oauth2.Exceptions;
using com.zenravan.oauth2.Extensions;
using com.zenravan.oauth2.Model;

namespace com.zenravan.oauth2
{
     public class OAuthService:IOAuthService
    {
         /// <summary>
         /// All five grant requests post to this one endpoint and differ only in grant_type and the
         /// extra fields.
         /// </summary>
         private const string authorization_url = "/api/oauth/accessToken";    
            
         private const string current_user_url = "/api/user";

         /// <summary>
         /// The trailing slash lets GetUser append an id directly, e.g. id "42" gives
         /// "/api/users/42".
         /// </summary>
         private const string users_url = "/api/users/";

         private const string user_app = "/api/user/app";

         private const string create_domain_url = "/api/domain";

         /// <summary>
         /// {0} is filled by string.Format with the domain id, e.g. "5" gives
         /// "/api/domains/5/users".
         /// </summary>
         private const string get_domain_users = "/api/domains/{0}/users";

         private const string get_domain_info = "/api/domains/{0}";

         /// <summary>
         /// Supplies the base URI, client id and secret, and admin login; assigned only in the
         /// constructor.
         /// </summary>
         private readonly OAuthConfig _config;

         public OAuthService(OAuthConfig config)
         {
             _config = config;
         }

         /// <summary>
         /// Each request gets its own client, so no headers or state carry between calls. The
         /// 20-second timeout applies per request. Because every endpoint path starts with "/",
         /// standard URI resolution replaces any path in baseUri rather than appending to it.
         /// </summary>
         private HttpClient GetHttpClient()
         {
             HttpClient client = new HttpClient
             {
                 BaseAddress = new Uri(_config.baseUri),
                 Timeout = TimeSpan.FromSeconds(20)
             };
             client.DefaultRequestHeaders.Accept.Add(
                       new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(
                           "application/json"));
             return client;
         }

         /// <summary>
         /// Authenticates only the client itself, so no username, password or code is sent.
         /// </summary>
         public Task<AccessToken> GetClientCredentials()
         {
             Dictionary<string, string> values = new Dictionary<string, string>();
             values["client_id"] = _config.client_id;
             values["client_secret"] = _config.client_secret;
             // Enum ToString yields the member name, so this sends "client_credentials"; renaming
             // a GrantType member changes the wire value.
             values["grant_type"] = GrantType.client_credentials.ToString();
             return PostAsync<AccessToken>(authorization_url, values);
         }

         public Task<AccessToken> AuthorizationCode(string code)
         {

             Dictionary<string, string> values = new Dictionary<string, string>();
             values["client_id"] = _config.client_id;
             values["client_secret"] = _config.client_secret;
             values["grant_type"] = GrantType.authorization_code.ToString();
             // redirect_uri is always sent, as an empty value.
             values["redirect_uri"] = "";
             values["code"] = code;
             return PostAsync<AccessToken>(authorization_url, values);


         }

         public Task<AccessToken> Authorization(string username, string password)
         {
             Dictionary<string, string> values = new Dictionary<string, string>();
             values["client_id"] = _config.client_id;
             values["client_secret"] = _config.client_secret;
             values["grant_type"] = GrantType.password.ToString();
             values["username"] = username;
             values["password"] = password;
             return PostAsync<AccessToken>(authorization_url, values);
         }

         /// <summary>
         /// Reuses the password grant with the admin account from the config.
         /// </summary>
         public Task<AccessToken> AuthorizationByAdmin()
         {
             return Authorization(_config.adminUserName, _config.adminPasswd);         
         }

         public Task<AccessToken> RefreshToken(string refreshToken)
         {
             Dictionary<string, string> values = new Dictionary<string, string>();
             values["client_id"] = _config.client_id;
             values["client_secret"] = _config.client_secret;
             values["grant_type"] = GrantType.refresh_token.ToString();
             values["refresh_token"] = refreshToken;
             return PostAsync<AccessToken>(authorization_url, values);
         }


         /// <summary>
         /// Token-only GET on /api/user; the same path is used for PUT, POST and DELETE below.
         /// </summary>
         public Task<User> GetUser(string accessToken)
         {
             return GetAsync<User>(current_user_url, GetAccessToken(accessToken));
         }

         public Task<User> GetUser(string accessToken, string id)
         {
             // The method is not async, so this exception and the one in GetAccessToken are thrown
             // directly to the caller before any request is made, instead of faulting the returned
             // task.
             if (string.IsNullOrEmpty(id)) throw new ArgumentNullException("id");
             return GetAsync<User>(users_url + id, GetAccessToken(accessToken));
         }

         public Task<User> GetUsers(string accessToken, string phone)
         {
             // The phone pair goes into the query string after access_token; phone is not checked
             // for null or empty here.
             return GetAsync<User>("/api/users", GetAccessToken(accessToken)
                 .Append("phone", phone));
         }

         public Task<User> ModifyCurrentUser(string accessToken, Dictionary<string, string> values)
         {
             return PutAsync<User>(current_user_url, GetAccessToken(accessToken)
                 .Append(values));
         }

        
         /// <summary>
         /// Unlike the interface, this signature has no default for domainId. Calls typed as
         /// OAuthService must pass it, while calls through IOAuthService get null.
         /// </summary>
         public Task<DomainUserRole> GetDomainUserRole(string accessToken, string domainId)
         {
             Dictionary<string, string> values = GetAccessToken(accessToken);
             if (!string.IsNullOrEmpty(domainId))
                 values.Append("domain_id", domainId);
            
             return GetAsync<DomainUserRole>("/api/user/role", values);
         }

         public Task<DomainUserPermission> GetDomainUserPermissions(string accessToken, string domainId = null)
         {
             Dictionary<string, string> values = GetAccessToken(accessToken);
             if (!string.IsNullOrEmpty(domainId))
                 values.Append("domain_id", domainId);

             return GetAsync<DomainUserPermission>("/api/user/permission", values);
         }

         public Task<DomainUserRole> GetDomainUserRoles(string accessToken, string domainId = null)
         {
             Dictionary<string, string> values = GetAccessToken(accessToken);
             if (!string.IsNullOrEmpty(domainId))
                 values.Append("domain_id", domainId);

             // Same request shape as GetDomainUserRole on a different path, deserialized into the
             // same DomainUserRole type.
             return GetAsync<DomainUserRole>("/api/user/rolePermission", values);
         }

         public Task<SetRoleResult> SetUserRole(string accessToken, string userId, string roleName, string domainId = null)
         {
             // userId and roleName are checked before the token, so an empty userId is reported
             // first even when the token is also missing.
             if (string.IsNullOrEmpty(userId)) throw new ArgumentNullException("userId");
             if (string.IsNullOrEmpty(roleName)) throw new ArgumentNullException("roleName");
             Dictionary<string, string> values = GetAccessToken(accessToken);
             values.Append("user_id", userId);
             values.Append("role_name", roleName);
             if (!string.IsNullOrEmpty(domainId))
                 values.Append("domain_id", domainId);
             // POST here assigns a role; DeleteUserRole sends DELETE to the same path to remove
             // one.
             return PostAsync<SetRoleResult>("/api/user/role", values);
         }


         public Task<User> RegisterUser(string accessToken, string phone, string password)
         {
             // The phone number doubles as the username.
             return RegisterUser(accessToken,phone, phone, password);
         }

         public Task<User> RegisterUserForDomain(string accessToken, string phone, string password, string roleName, string domainId)
         {
             return RegisterUserForDomain(accessToken, phone, phone, password,roleName,
                 domainId);
         }

         public Task<User> RegisterUser(string accessToken, string username, string phone, string password)
         {
             if (string.IsNullOrEmpty(phone)) throw new ArgumentNullException("phone");
             if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");
         
             // A POST to the current-user path creates the account; username is not validated
             // here, unlike in RegisterUserForDomain.
             return PostAsync<User>(current_user_url, GetAccessToken(accessToken)
                 .Append("username", username)
                 .Append("phone", phone)
                 .Append("password", password));
         }

         public Task<User> RegisterUserForDomain(string accessToken, string username, string phone, string password, string roleName, string domainId)
         {
             // All five arguments are checked up front so that nothing is registered when the
             // later role call would be rejected for a missing value.
             if (string.IsNullOrEmpty(username)) throw new ArgumentNullException("username");
             if (string.IsNullOrEmpty(phone)) throw new ArgumentNullException("phone");
             if (string.IsNullOrEmpty(password)) throw new ArgumentNullException("password");
             if (string.IsNullOrEmpty(domainId)) throw new ArgumentNullException("domainId");
             if (string.IsNullOrEmpty(roleName)) throw new ArgumentNullException("roleName");

             // After registration yields a user, its numeric user_id is converted to a string for
             // SetUserRole. The trailing Then makes the whole task resolve to the registered User
             // rather than the SetRoleResult.
             return RegisterUser(accessToken, username, phone, password)
                    .Then(user => SetUserRole(accessToken, user.user_id.ToString(), roleName, domainId).Then(x => user));
         }

         public Task<List<App>> GetDomainAppList(string accessToken, int domainId)
         {
             // The server returns an object of App entries, which is read as a dictionary; only
             // its values are kept and its keys are discarded. domainId 7 is sent as "7".
             return GetAsync<Dictionary<string, App>>(user_app,
                 GetAccessToken(accessToken).Append("domain_id", domainId.ToString())).Then(
                     result => result.Values.ToList());
         
         }

         public Task<SetRoleResult> DeleteUser(string accessToken, string userId, string domainId)
         {
             // Neither id is validated here; both go in the DELETE request's form body.
             return DeleteAsync<SetRoleResult>(current_user_url, GetAccessToken(accessToken)
                 .Append("user_id",userId)
                 .Append("domain_id",domainId));
         }

         public Task<SetRoleResult> DeleteUserRole(string accessToken, string userId, string roleName, string domainId)
         {
             return DeleteAsync<SetRoleResult>("/api/user/role", GetAccessToken(accessToken)
                 .Append("user_id", userId)
                 .Append("role_name", roleName)
                 .Append("domain_id", domainId));
         }

         public void SetNewPasswd()
         {
             // UseShellExecute is needed for a URL to open in the default handler, because .NET
             // Core defaults it to false. Here baseUri is concatenated as a string, so unlike the
             // API calls any path in it is kept.
             Process.Start(new ProcessStartInfo(_config.baseUri + "/password/phone") { UseShellExecute = true });
         }

         public Task<DomainCreation> CreateDomain(string accessToken, string name, string description)
         {
             // Posts domain_name and description; neither is checked for null or empty.
             return PostAsync<DomainCreation>(create_domain_url, GetAccessToken(accessToken)
                 .Append("domain_name", name)
                 .Append("description", description));
         }

         public Task<DomainUsers> GetDomainUsers(string accessToken, string domainId)
         {
             if (string.IsNullOrEmpty(domainId)) throw new ArgumentNullException("domainId");
             return GetAsync<DomainUsers>(string.Format(get_domain_users, domainId), GetAccessToken(accessToken));
         }

         public Task<DomainInfo> GetDomainInfo(string accessToken, string domainId)
         {
             if (string.IsNullOrEmpty(domainId)) throw new ArgumentNullException("domainId");
             return GetAsync<DomainInfo>(string.Format(get_domain_info, domainId), GetAccessToken(accessToken));
         }

         /// <summary>
         /// Starts the parameter dictionary for every token-bearing call, and rejects a null or
         /// empty token with ArgumentNullException.
         /// </summary>
         private Dictionary<string,string> GetAccessToken(string accessToken)
         {
             if (string.IsNullOrEmpty(accessToken)) throw new ArgumentNullException("accessToken");
             Dictionary<string, string> values = new Dictionary<string, string>();
             values["access_token"] = accessToken;
             return values;
         }

         /// <summary>
         /// Success is decided only by the envelope's code: 0 returns its data, and anything else
         /// throws OAuthException carrying the server's code and message, which faults the returned
         /// task. The HTTP status code is never inspected, so an error status with a well-formed
         /// envelope is handled the same way. The body is parsed with ReadAsAsync from
         /// System.Net.Http.Formatting.
         /// </summary>
         private Task<T> ReadResponse<T>(Task<HttpResponseMessage> response) where T : class
         {
             return response.Then(result =>
             {
                 return result.Content.ReadAsAsync<Response<T>>()
                              .Then(data =>
                                  {
                                      if (data.code != 0)
                                          throw new OAuthException(data.code, data.message);
                                      return data.data;
                                  });
             });
         }

         private Task<T> GetAsync<T>(string uri, Dictionary<string,string> param) where T : class
         {
             // The uri must not already contain "?", since the query string is joined with a
             // literal "?" (e.g. "/api/user" becomes "/api/user?access_token=...").
             return ReadResponse<T>(GetHttpClient().GetAsync(uri + "?" + param.ToQueryString()));
         }

         private Task<T> DeleteAsync<T>(string uri, Dictionary<string, string> param) where T : class
         {
             // HttpClient has no DeleteAsync overload that takes a body, so the DELETE request is
             // built by hand to carry form-encoded parameters. The relative Uri resolves against
             // the client's BaseAddress when sent.
             HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
             {
                 Method = HttpMethod.Delete,
                 RequestUri = new Uri(uri, UriKind.RelativeOrAbsolute),
                 Content = new FormUrlEncodedContent(param)
             };
             return ReadResponse<T>(GetHttpClient().SendAsync(httpRequestMessage));
         }

         private Task<T> PostAsync<T>(string uri, Dictionary<string, string> param) where T : class
         {
              // The parameters travel as an application/x-www-form-urlencoded body, not as JSON.
              return ReadResponse<T>(GetHttpClient().PostAsync(uri,
                   new FormUrlEncodedContent(param)));
         }

         private Task<T> PutAsync<T>(string uri, Dictionary<string, string> param) where T : class
         {
             return ReadResponse<T>(GetHttpClient().PutAsync(uri,new FormUrlEncodedContent(param)));
         }

         public Task<List<Domain>> GetUserDomains(string accessToken)
         {
             // The keyed response is flattened into a list of its values, as in GetDomainAppList.
             return GetAsync<Dictionary<string, Domain>>("/api/user/domain", GetAccessToken(accessToken))
                 .Then(result => result.Values.ToList());
         }


         public Task<object> SendSmsCode(string accessToken, string phone)
         {
             // Built directly rather than through GetAccessToken, so a null or empty token is sent
             // as-is instead of throwing.
             Dictionary<string, string> values = new Dictionary<string, string>();
             values["access_token"] = accessToken;
             values["phone"] = phone;
             return PostAsync<object>("/api/sms/code",values);
         }

         public Task<object> VerifySmsCode(string accessToken, string phone, string code)
         {
             Dictionary<string, string> values = new Dictionary<string, string>();
             values["access_token"] = accessToken;
             values["phone"] = phone;
             values["code"] = code;
             // Verification uses PUT on the same path that SendSmsCode uses with POST.
             return PutAsync<object>("/api/sms/code", values);
         }
    }
}
