using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using com.zenravan.oauth2;

namespace Security.Tests
{
    /// <summary>
    /// What the tests need of the stand-in account server beside the library's own calls.
    /// </summary>
    static class Stand
    {
        public const string Password = "secret-1";

        /// <summary>
        /// A phone number no other test uses, with a '+' that the query string must encode.
        /// </summary>
        public static string NewPhone()
        {
            return "+86" + Random.Shared.NextInt64(10_000_000_000, 20_000_000_000);
        }

        public static async Task<string> AdminToken()
        {
            return (await OAuthServiceFactory.Default.AuthorizationByAdmin()).access_token;
        }

        public static async Task<string> SignIn(string username)
        {
            return (await OAuthServiceFactory.Default.Authorization(username, Password)).access_token;
        }

        /// <summary>
        /// A one-time code from the browser sign-in, which nothing in the library calls.
        /// </summary>
        public static async Task<string> Code(string username, string password)
        {
            OAuthConfig config = OAuthConfig.CCProd();
            using HttpClient http = new HttpClient { BaseAddress = new Uri(config.baseUri) };
            HttpResponseMessage answer = await http.PostAsync("/oauth/authorize", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["client_id"] = config.client_id, ["username"] = username, ["password"] = password
            }));
            return await answer.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// The last code that the stand-in's SMS gateway sent to the phone.
        /// </summary>
        public static string SentCode(string phone)
        {
            return File.ReadLines(Environment.GetEnvironmentVariable("SMS_OUTBOX"))
                .Last(line => line.StartsWith(phone + " ")).Split(' ')[1];
        }
    }
}
