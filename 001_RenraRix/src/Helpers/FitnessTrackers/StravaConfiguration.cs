using RenraRix.Common;
using RestSharp.Portable;
using RestSharp.Portable.OAuth2.Configuration;
using RestSharp.Portable.OAuth2.Infrastructure;
using StravaSharp;

namespace RenraRix.Helpers.FitnessTrackers
{
    public class StravaConfiguration
    {
        public const string CallbackScheme = "synorex";

        public const string Callback = "synorex://synorex.com";

        /// <summary>
        /// Same text as Callback, since the custom-scheme URL has nothing to escape.
        /// </summary>
        public const string CallbackEscaped = "synorex://synorex.com";

        public static string ClientId
        {
            get
            {
                return ServiceHelper.StravaKey;
            }
        }

        public static string ClientSecret
        {
            get
            {
                return ServiceHelper.StravaSecret;
            }
        }
        public static string RedirectUrl
        {
            get
            {
                return Callback;
            }
        }

        public static string Auth2Url = "https://www.strava.com/oauth/authorize?";

        public static StravaClient CreateOAuth2Cient()
        {
            var clientConfig = new RuntimeClientConfiguration
            {
                IsEnabled = false,
                ClientId = ClientId,
                ClientSecret = ClientSecret,
                RedirectUri = RedirectUrl,
                Scope ="activity:read_all"
            };

            return new StravaClient(new StravaRequestFactory(), clientConfig);
        }
        public static string BuildAuthenticationUrl()
        {
            // approval_prompt=force makes Strava show the consent screen on every login, even when
            // access was granted earlier.
            return Auth2Url + "response_type=code&client_id=" + ClientId + "&redirect_uri="+ Callback + "&scope=activity:read_all&approval_prompt=force";
        }

    }
}
