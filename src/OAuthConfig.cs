/*
 * Holds the server base address, the client id and secret, and an admin login name and password
 * for the OAuth service. Two static factories return preset instances. Each call builds a new
 * object, so a caller that changes a property does not affect later calls.
 */
namespace com.zenravan.oauth2
{
    public class OAuthConfig
    {
        public string baseUri { get; set; }

        public string client_id { get; set; }

        public string client_secret { get; set; }

        public string adminUserName { get; set; }

        public string adminPasswd { get; set; }

        /// <summary>
        /// This preset is the one OAuthUserService's parameterless constructor uses.
        /// </summary>
        public static OAuthConfig CCProd()
        {
            return new OAuthConfig()
            {
                 baseUri = "https://ucenter.example",
                 client_id = "<client-id>",
                 client_secret = "<client-secret>",
                 adminUserName = "demo_admin",
                 adminPasswd = "<admin-password>"
            };
        }

        /// <summary>
        /// A second preset with the same five properties; nothing shown here calls it.
        /// </summary>
        public static OAuthConfig ZenravanPark()
        {
            return new OAuthConfig()
            {
                baseUri = "https://ucenter.example",
                client_id = "<client-id>",
                client_secret = "<client-secret>",
                adminUserName = "admin@ucenter.example",
                adminPasswd = "<admin-password>"
            };
        }
    }
}
