// Stand-in for TinyOAuth1's AccessTokenInfo: the access token and secret an OAuth 1.0a sign-in ends with.
namespace TinyOAuth1
{
    public class AccessTokenInfo
    {
        public string AccessToken { get; set; }

        public string AccessTokenSecret { get; set; }
    }
}
