// Stand-in for TinyOAuth1's TinyOAuthConfig: an OAuth 1.0a provider's endpoints and the consumer's key and secret.
namespace TinyOAuth1
{
    public class TinyOAuthConfig
    {
        public string AccessTokenUrl { get; set; }

        public string AuthorizeTokenUrl { get; set; }

        public string RequestTokenUrl { get; set; }

        public string ConsumerKey { get; set; }

        public string ConsumerSecret { get; set; }
    }
}
