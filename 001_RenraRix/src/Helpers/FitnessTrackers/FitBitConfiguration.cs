/*
 * Builds Fitbit's sign-in address from the app's key and the callback. It also exposes the key and
 * secret that the token calls send, reading both from ServiceHelper on each access.
 */
using RenraRix.Common;
using RenraRix.Common.Models.FitnessTrackers;

namespace RenraRix.Helpers.FitnessTrackers
{
    public class FitBitConfiguration
    {
        public const string Callback = "synorex://synorex.com";

        public static string ClientId
        {
            get
            {
                return ServiceHelper.FitBitKey;
            }
        }

        public static string ClientSecret
        {
            get
            {
                return ServiceHelper.FitBitSecret;
            }
        }

        public static string Auth2Url = "https://www.fitbit.com/oauth2/authorize?";

        /// <summary>
        /// The tokens of the last Fitbit sign-in, which the tracker page then stores.
        /// </summary>
        public static FitBitResponseModel TokenResponse { get; set; }

        /// <summary>
        /// The redirect here must equal the one the token exchange sends, and the scope asks for
        /// activity data only.
        /// </summary>
        public static string BuildAuthenticationUrl()
        {
            return Auth2Url + "response_type=code&client_id=" + ClientId + "&redirect_uri=" + Callback + "&scope=activity";
        }
    }
}
