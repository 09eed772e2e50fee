// Stand-in for StravaSharp's StravaClient: the OAuth2 client for Strava's sign-in.
using RestSharp.Portable.OAuth2;
using RestSharp.Portable.OAuth2.Configuration;
using RestSharp.Portable.OAuth2.Infrastructure;

namespace StravaSharp
{
    public class StravaClient : OAuth2Client
    {
        public StravaClient(IRequestFactory requestFactory, RuntimeClientConfiguration configuration)
            : base(requestFactory, configuration, "https://www.strava.com/oauth/authorize")
        {
        }
    }
}
