/*
 * Offers static access points to preconfigured services. Default and ZenravanPark each wrap
 * OAuthService around a different OAuthConfig preset, while User hands out one shared
 * OAuthUserService.
 */
namespace com.zenravan.oauth2
{
    /// <summary>
    /// Default and ZenravanPark build a new service on every access; only User is cached.
    /// </summary>
    public static class OAuthServiceFactory
    {
        private static IOAuthService _defaultInstance;

        private static IOAuthUserService _userInstance;

        public static IOAuthService Default
        {
            get
            {
                // Uses the CCProd preset from OAuthConfig.
                return new OAuthService(OAuthConfig.CCProd());
            }
        }

        public static IOAuthService ZenravanPark 
        {
            get
            {
                return new OAuthService(OAuthConfig.ZenravanPark());
            }
                
        }

        public static IOAuthUserService User
        {
            get
            {
                // The ?? assignment creates the instance on first access and returns that same
                // object on every later access.
                return _userInstance ?? (_userInstance = new OAuthUserService());
            }
        }
    }
}
