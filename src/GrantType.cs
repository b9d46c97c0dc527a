/*
 * Names the OAuth grant types; OAuthService sends each member's name verbatim as grant_type.
 */
namespace com.zenravan.oauth2
{
     enum GrantType
    {
       authorization_code,
       password,
       assertion,
       refresh_token,  
       client_credentials
    }
}
