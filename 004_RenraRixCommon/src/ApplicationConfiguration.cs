/*
 * Holds the application's configuration as plain settable properties: service URLs, colours and
 * images, message texts, feature switches, and keys and callback addresses for Strava, Garmin,
 * FitBit and Google Fit. Instance properties belong to each object, such as the one carried by
 * ReturnAppConfigResult. The static properties are a single process-wide copy that every caller
 * shares: most end in App, plus GeneralBannerURL and IsInMaintenance. Nothing links an instance
 * property to its static twin, so values reach the static side only by explicit assignment.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class ApplicationConfiguration
    {
        public string BannerColor { get; set; }

        public string BannerImage { get; set; }

        public string CommunityHeaderImage { get; set; }

        public string GoogleLocationApiKey { get; set; }

        /// <summary>
        /// No constructor creates this list, so it is null until assigned or filled when the data
        /// is read.
        /// </summary>
        public List<string> Locations { get; set; }

        public string ServiceUrl { get; set; }

        public string ThemeColor1 { get; set; }

        public string ThemeColor2 { get; set; }

        public string UATServiceUrl { get; set; }
        public string LoadCode { get; set; }
        public string ErrorMsg { get; set; }
        public string ErrorMessageHeader { get; set; }
        public string ErrorMessageDescription { get; set; }
        public string ErrorMessageOKText { get; set; }
        public string ErrorMessageSupportText { get; set; }
        public string ZendeskSupportUrl { get; set; }
        public string HelpUrl { get; set; }
        public string StripeApiKey { get; set; }
        public string PayOfflineMessage { get; set; }
        public string AwaitingApprovalMessage { get; set; }
        public string FCRRequestMessage { get; set; }

        public string SubscriptionLockTitle { get; set; }
        public string SubscriptionLockDescription { get; set; }

        public string FCRResponseAcceptMessage { get; set; }
        public string FCRResponseDeclineMessage { get; set; }

        public string ReserveConfirmationMessage { get; set; }

        public string GeneralBannerUrl { get; set; }

        public string MilestonesReachedMessage { get; set; }

        public string SynorexFinderURL { get; set; }
        /// <summary>
        /// These bools are false whenever the source data leaves them out.
        /// </summary>
        public bool ShowHealthManualSync { get; set; }
        public bool ShowSynorexFinder { get; set; }
        public string TrackerDisconnectMessage { get; set; }
        public string MyPlayUrl { get; set; }
        public bool EnableMembershipLog { get; set; }

        /// <summary>
        /// Static, so it is shared by the whole process and does not change when a new instance is
        /// created or deserialized.
        /// </summary>
        public static string SubscriptionLockTitleApp { get; set; }
        public static string SubscriptionLockDescriptionApp { get; set; }

        public static string FCRResponseAcceptMessageApp { get; set; }
        public static string FCRResponseDeclineMessageApp { get; set; }

        public static string ReserveConfirmationMessageApp { get; set; }

        /// <summary>
        /// Differs from the instance property GeneralBannerUrl only in letter case, so code must
        /// choose the static or the instance one on purpose.
        /// </summary>
        public static string GeneralBannerURL { get; set; }

        public static string MilestonesReachedMessageApp { get; set; }

        public static string SynorexFinderURLApp { get; set; }
        public static bool ShowHealthManualSyncApp { get; set; }
        public static bool ShowSynorexFinderApp { get; set; }
        public static string TrackerDisconnectMessageApp { get; set; }
        public static string MyPlayUrlApp { get; set; }
        public static bool EnableMembershipLogApp { get; set; }

        /// <summary>
        /// Set by the service calls from the server's answer: true while it answers 503 (Service
        /// Unavailable), as it does during scheduled maintenance.
        /// </summary>
        public static bool IsInMaintenance { get; set; }

        public string StravaCallBackUrl { get; set; }
        public string StravaKey { get; set; }
        public string StravaSecret { get; set; }

        public string GarminCallBackUrl { get; set; }
        public string GarminKey { get; set; }
        public string GarminSecret { get; set; }

        public string FitBitCallBackUrl { get; set; }
        public string FitBitCallBackUrlEscaped { get; set; }
        public string FitBitCallBackUrlScheme { get; set; }
        public string FitBitKey { get; set; }
        public string FitBitSecret { get; set; }

        public string GoogleFitCallBackUrl { get; set; }
        public string GoogleFitKey { get; set; }
        public string GoogleFitSecret { get; set; }
        public string GoogleFitScope { get; set; }

        public string CommunityBookUrl { get; set; }
        public static string CommunityBookUrlApp { get; set; }

    }
}
