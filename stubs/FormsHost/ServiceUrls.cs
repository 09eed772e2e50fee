// Headless host: points the app's service addresses at the backend.
using RenraRix.Common;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Points the app's service addresses (ServiceHelper's statics, computed when the type is first
    /// used) at the backend, so that no call goes to the addresses the code names.
    /// </summary>
    public sealed partial class Host
    {
        static partial void PointServiceUrls(string serverUrl, ref bool pointed)
        {
            ServiceHelper.ServerUrl = serverUrl;
            ServiceHelper.ServiceFolderUrl = serverUrl + "WebServices/";
            ServiceHelper.ServiceUrl = ServiceHelper.ServiceFolderUrl + "RenraRixService.svc/";
            ServiceHelper.GetServiceUrlServer = ServiceHelper.ServiceUrl;
            ServiceHelper.AWServiceUrl = ServiceHelper.ServiceFolderUrl + "DorvaVikService.svc/";
            ServiceHelper.SynorexServiceUrl = ServiceHelper.ServiceFolderUrl + "SynorexService.svc/";
            ServiceHelper.BannerUrl = ServiceHelper.ServiceFolderUrl + "Banners/";
            RenraRix.FitnessTrackerServices.FitbitAPIService.FitbitApiUrl = serverUrl + "fitbit/";
            ServiceHelper.WeatherUrl = serverUrl + "data/2.5/forecast/daily?";
            pointed = true;
        }
    }
}
