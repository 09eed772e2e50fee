using RenraRix.Common;

namespace RenraRix.Helpers
{
    /// <summary>
    /// Fixed texts and values the pages compare against or show: validation results, alert
    /// titles, picker titles and the play-down types a community form sends.
    /// </summary>
    public static class Constants
    {
        public const string Success = "Success";
        public const string Warning = "Warning";
        public const string OK = "OK";

        public const string Select_primary_Contact = "Select Primary Contact";
        public const string Select_request_notification_receiver = "Select Request Notification Receiver";
        public const string Select_payment_receiver = "Select Payment Receiver";
        public const string Select_Type = "Select Type";

        public const string Constant = "Constant";
        public const string Percent = "Percent";

        /// <summary>
        /// Where uploaded files (match cards) are kept: under the app server's address, which the
        /// app's configuration sets.
        /// </summary>
        public static string BlobStorageBaseUrl => ServiceHelper.ServerUrl;
    }
}
