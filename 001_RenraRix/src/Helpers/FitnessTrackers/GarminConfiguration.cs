/*
 * Supplies the OAuth 1.0a settings Garmin needs through TinyOAuth1: the request-token, authorize
 * and access-token endpoints, plus the consumer key, secret and callback URL, all three read from
 * ServiceHelper.
 */
using RenraRix.Common;
using TinyOAuth1;

namespace RenraRix.Helpers.FitnessTrackers
{
    public class GarminConfiguration
    {
        /// <summary>
        /// Read once, when the class is first used, so later changes to ServiceHelper are not seen
        /// here.
        /// </summary>
        public static string GarminCallBackUrl = ServiceHelper.GarminCallBackUrl;
        public static TinyOAuthConfig GarminOAuthConfig()
        {
            // A new config is built on each call, so one caller's edits do not reach another's.
            var oauthConfig = new TinyOAuthConfig
            {
                AccessTokenUrl = "https://connectapi.garmin.com/oauth-service/oauth/access_token",
                AuthorizeTokenUrl = "https://connect.garmin.com/oauthConfirm",
                RequestTokenUrl = "https://connectapi.garmin.com/oauth-service/oauth/request_token",
                ConsumerKey = ServiceHelper.GarminKey,
                ConsumerSecret = ServiceHelper.GarminSecret
            };
            return oauthConfig;
        }
    }
}
