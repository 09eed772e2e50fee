// Stand-in for RestSharp.Portable.OAuth2's OAuth2Client: builds the provider's sign-in link; the token exchange needs the provider's server, which is not reachable here.
using System;
using System.Collections.Specialized;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable.OAuth2.Configuration;
using RestSharp.Portable.OAuth2.Infrastructure;
using RestSharp.Portable.OAuth2.Models;

namespace RestSharp.Portable.OAuth2
{
    public abstract class OAuth2Client
    {
        private readonly string _authorizationEndpoint;

        /// <summary>
        /// The factory argument is ignored here; the library uses it to make the token and
        /// user-info requests.
        /// </summary>
        protected OAuth2Client(IRequestFactory factory, RuntimeClientConfiguration configuration, string authorizationEndpoint)
        {
            Configuration = configuration;
            _authorizationEndpoint = authorizationEndpoint;
        }

        public RuntimeClientConfiguration Configuration { get; }

        public string AccessToken { get; protected set; }

        public string RefreshToken { get; protected set; }

        public string TokenType { get; protected set; }

        public DateTime ExpiresAt { get; protected set; }

        public Task<string> GetLoginLinkUri(string state = null)
        {
            string link = _authorizationEndpoint
                + "?response_type=code"
                + "&client_id=" + Uri.EscapeDataString(Configuration.ClientId ?? string.Empty)
                + "&redirect_uri=" + Uri.EscapeDataString(Configuration.RedirectUri ?? string.Empty)
                + "&scope=" + Uri.EscapeDataString(Configuration.Scope ?? string.Empty);
            if (!string.IsNullOrEmpty(state))
            {
                link += "&state=" + Uri.EscapeDataString(state);
            }
            return Task.FromResult(link);
        }

        public Task<UserInfo> GetUserInfo(NameValueCollection parameters)
        {
            throw new HttpRequestException("The OAuth2 provider cannot be reached to exchange the code for a token.");
        }
    }
}
