// Stand-in for TinyOAuth1's RequestTokenInfo: the request token and secret of an OAuth 1.0a sign-in.
namespace TinyOAuth1
{
    public class RequestTokenInfo
    {
        public string RequestToken { get; set; }

        public string RequestTokenSecret { get; set; }
    }
}
