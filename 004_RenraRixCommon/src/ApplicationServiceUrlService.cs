/*
 * GetServiceURL_V1 posts to the configuration server and records maintenance mode from the HTTP
 * status. It then deserialises the reply and, when a configuration is present, passes it to Apply.
 * Apply writes the values into the static ServiceHelper and ApplicationConfiguration members,
 * which every later caller reads. Urls built after the call therefore use any replaced service
 * address, while those built before keep the old one.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Reads the app's configuration from ServiceHelper.GetServiceUrlServer and applies the
    /// service address, keys and texts it carries to ServiceHelper and ApplicationConfiguration.
    /// The callers store the colours and images themselves.
    /// </summary>
    public static class ApplicationServiceUrlService
    {
        /// <summary>
        /// Returns the server's configuration for ServiceHelper.AppName, or null when the call
        /// fails (the statics then keep their values).
        /// </summary>
        public static async Task<ReturnAppConfigResult> GetServiceURL_V1()
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.GetServiceUrlServer);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // The app name goes in the path and the body is a fixed text. With a base address
                // ending in "/", the post goes to that address plus "GetServiceURL_V1/" and the
                // app name; without the slash, the base's last segment is replaced.
                HttpResponseMessage response = await client.PostAsync("GetServiceURL_V1/" + ServiceHelper.AppName, new StringContent("data"));
                // This is set before the body is read, so it holds even when parsing fails
                // afterwards. Any status other than 503 resets it to false.
                ApplicationConfiguration.IsInMaintenance = response.StatusCode == HttpStatusCode.ServiceUnavailable;
                string serializedJson = await response.Content.ReadAsStringAsync();

                // An empty body deserialises to null, which skips Apply. Malformed JSON throws
                // into the catch.
                ReturnAppConfigResult result = JsonConvert.DeserializeObject<ReturnAppConfigResult>(serializedJson);
                if (result != null && result.Result != null)
                {
                    Apply(result.Result);
                }
                // The result is returned even when its Result is null, so the caller can still
                // inspect it.
                return result;
            }
            catch (Exception)
            {
                // Every static keeps its value except IsInMaintenance, which is already updated if
                // the failure came after the status check.
                return null;
            }
        }

        static void Apply(ApplicationConfiguration config)
        {
            // The address is replaced only when dynamic switching is on and the reply carries a
            // non-empty url; otherwise the current one stays.
            if (ServiceHelper.DynamicServiceURL && !string.IsNullOrEmpty(config.ServiceUrl))
            {
                ServiceHelper.ServiceUrl = config.ServiceUrl;
            }
            // The default error texts stay when the configuration leaves them out.
            ServiceHelper.ErrorMessageHeader = config.ErrorMessageHeader ?? ServiceHelper.ErrorMessageHeader;
            ServiceHelper.ErrorMessageDescription = config.ErrorMessageDescription ?? ServiceHelper.ErrorMessageDescription;
            ServiceHelper.ErrorMessageOKText = config.ErrorMessageOKText ?? ServiceHelper.ErrorMessageOKText;
            ServiceHelper.ErrorMessageSupportText = config.ErrorMessageSupportText ?? ServiceHelper.ErrorMessageSupportText;
            ServiceHelper.ZendeskSupportUrl = config.ZendeskSupportUrl ?? ServiceHelper.ZendeskSupportUrl;
            ServiceHelper.HelpUrl = config.HelpUrl ?? ServiceHelper.HelpUrl;
            // The Stripe key has no fallback, so a reply that leaves it out sets it to null.
            ServiceHelper.StripeApiKey = config.StripeApiKey;

            // These tracker values fall back to an empty string rather than the old value. After
            // Apply none of them is null, and an omitted key clears an earlier one.
            ServiceHelper.StravaKey = config.StravaKey ?? string.Empty;
            ServiceHelper.StravaSecret = config.StravaSecret ?? string.Empty;
            ServiceHelper.GarminCallBackUrl = config.GarminCallBackUrl ?? string.Empty;
            ServiceHelper.GarminKey = config.GarminKey ?? string.Empty;
            ServiceHelper.GarminSecret = config.GarminSecret ?? string.Empty;
            ServiceHelper.FitBitKey = config.FitBitKey ?? string.Empty;
            ServiceHelper.FitBitSecret = config.FitBitSecret ?? string.Empty;
            ServiceHelper.GoogleFitCallBackUrl = config.GoogleFitCallBackUrl ?? string.Empty;
            ServiceHelper.GoogleFitKey = config.GoogleFitKey ?? string.Empty;
            ServiceHelper.GoogleFitSecret = config.GoogleFitSecret ?? string.Empty;
            ServiceHelper.GoogleFitScope = config.GoogleFitScope ?? string.Empty;

            // These are copied as they arrive, nulls included, with no fallback to earlier values.
            ApplicationConfiguration.SubscriptionLockTitleApp = config.SubscriptionLockTitle;
            ApplicationConfiguration.SubscriptionLockDescriptionApp = config.SubscriptionLockDescription;
            ApplicationConfiguration.FCRResponseAcceptMessageApp = config.FCRResponseAcceptMessage;
            ApplicationConfiguration.FCRResponseDeclineMessageApp = config.FCRResponseDeclineMessage;
            ApplicationConfiguration.ReserveConfirmationMessageApp = config.ReserveConfirmationMessage;
            ApplicationConfiguration.GeneralBannerURL = config.GeneralBannerUrl;
            ApplicationConfiguration.MilestonesReachedMessageApp = config.MilestonesReachedMessage;
            ApplicationConfiguration.SynorexFinderURLApp = config.SynorexFinderURL;
            ApplicationConfiguration.ShowHealthManualSyncApp = config.ShowHealthManualSync;
            ApplicationConfiguration.ShowSynorexFinderApp = config.ShowSynorexFinder;
            ApplicationConfiguration.TrackerDisconnectMessageApp = config.TrackerDisconnectMessage;
            ApplicationConfiguration.MyPlayUrlApp = config.MyPlayUrl;
            ApplicationConfiguration.EnableMembershipLogApp = config.EnableMembershipLog;
            ApplicationConfiguration.CommunityBookUrlApp = config.CommunityBookUrl;
        }
    }
}
