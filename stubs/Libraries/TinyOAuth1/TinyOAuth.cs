// Stand-in for TinyOAuth1's TinyOAuth (Garmin sign-in, an outside service): issues a fresh request token and builds the
// authorization link, so the sign-in page opens; the access-token exchange needs the provider's server, which is not reachable here.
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
            return Task.FromResult(new RequestTokenInfo { RequestToken = Guid.NewGuid().ToString("N"), RequestTokenSecret = Guid.NewGuid().ToString("N") });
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
