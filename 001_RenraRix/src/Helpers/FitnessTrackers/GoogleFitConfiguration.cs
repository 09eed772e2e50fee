/*
 * Holds the Google Fit OAuth 2.0 client settings and builds the authorization URL by joining
 * Auth2Url with query parameters, taking the client id, secret, escaped callback and scope from
 * ServiceHelper.
 */
using RenraRix.Common;
namespace RenraRix.Helpers.FitnessTrackers
{
    public class GoogleFitConfiguration
    {
        public const string CallbackScheme = "synorex";
        public const string Callback = "synorex://synorex.com";

        public static string ClientId
        {
            get
            {
                return ServiceHelper.GoogleFitKey;
            }
        }

        public static string ClientSecret
        {
            get
            {
                return ServiceHelper.GoogleFitSecret;
            }
        }

        public static string Auth2Url = "https://accounts.google.com/o/oauth2/v2/auth?";

        /// <summary>
        /// Inserted into the URL exactly as returned, so the ServiceHelper value must already be
        /// URL-encoded.
        /// </summary>
        public static string CallbackEscaped
        {
            get
            {
                return ServiceHelper.GoogleFitCallBackUrl;
            }
        }

        public static string Scope
        {
            get
            {
                return ServiceHelper.GoogleFitScope;
            }
        }

        /// <summary>
        /// Returns the unescaped Callback constant, not the CallbackEscaped value placed in the
        /// authorization URL.
        /// </summary>
        public static string RedirectUrl
        {
            get
            {
                return Callback;
            }
        }

        public static string BuildAuthenticationUrl()
        {
            // Auth2Url already ends with "?", so the parameters follow it directly; no value is
            // escaped here, and prompt=consent with access_type=offline ask Google for a refresh
            // token each time.
            return Auth2Url + "response_type=code&client_id=" + ClientId + "&redirect_uri=" + CallbackEscaped + "&scope=" + Scope + "&prompt=consent&access_type=offline";
        }
    }
}
