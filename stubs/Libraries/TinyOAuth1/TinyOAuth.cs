// Stand-in for TinyOAuth1's TinyOAuth: builds the authorization link; the token requests need the provider's server, which is not reachable here.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TinyOAuth1
{
    public class TinyOAuth
    {
        private readonly TinyOAuthConfig _config;

        public TinyOAuth(TinyOAuthConfig config)
        {
            _config = config;
        }

        public Task<RequestTokenInfo> GetRequestTokenAsync()
        {
            throw new HttpRequestException("The OAuth provider cannot be reached at " + _config.RequestTokenUrl + ".");
        }

        public string GetAuthorizationUrl(string requestToken)
        {
            return _config.AuthorizeTokenUrl + "?oauth_token=" + Uri.EscapeDataString(requestToken);
        }

        public Task<AccessTokenInfo> GetAccessTokenAsync(string requestToken, string requestTokenSecret, string verifier)
        {
            throw new HttpRequestException("The OAuth provider cannot be reached at " + _config.AccessTokenUrl + ".");
        }
    }
}
