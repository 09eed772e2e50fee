// Stand-in for RestSharp.Portable.OAuth2's Configuration.RuntimeClientConfiguration: an OAuth2 app's id, secret, redirect and scope.
namespace RestSharp.Portable.OAuth2.Configuration
{
    public class RuntimeClientConfiguration
    {
        public bool IsEnabled { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string RedirectUri { get; set; }

        public string Scope { get; set; }
    }
}
