using Newtonsoft.Json;
using RenraRix.Common.Models.FitnessTrackers;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common.Services
{
    /// <summary>
    /// The user's fitness tracker connections with the app's backend: the trackers and which are
    /// connected, the exchange of a sign-in code for tokens, storing the tokens and disconnecting.
    /// </summary>
    public class FitnessTrackerService
    {
        public FitnessTrackerService()
        {

        }

        /// <summary>
        /// Every tracker with whether the user has connected it, or null when the call fails.
        /// </summary>
        public async Task<TrackerViewResult> GetTrackerDetails(string userName)
        {
            try
            {
                return JsonConvert.DeserializeObject<TrackerViewResult>(await Post("FitnessTracker/GetTrackerDetails/" + userName, null));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The trackers that can record the challenge's activity, or null when the call fails.
        /// </summary>
        public async Task<TrackerViewResult> GetTrackerDetailsByChallenge(string userName, string challengeId)
        {
            try
            {
                return JsonConvert.DeserializeObject<TrackerViewResult>(await Post("FitnessTracker/GetTrackerDetailsByChallenge/" + userName + "/" + challengeId, null));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Strava's tokens for the code its sign-in returned, or null when the exchange fails.
        /// </summary>
        public async Task<StravaTokenResponse> GetStravaTokenDetail(StravaTokenExchangeInputModel input)
        {
            try
            {
                StravaTokenExchangeInputObject obj = new StravaTokenExchangeInputObject();
                obj.StravaTokenExchangeInput = input;
                return JsonConvert.DeserializeObject<StravaTokenResult>(await Post("FitnessTracker/GetStravaTokenDetail", obj)).GetStravaTokenDetail;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Google's tokens for the code its sign-in returned, or null when the exchange fails.
        /// </summary>
        public async Task<GoogleFitTokenResponse> GetGoogleFitTokenDetail(GoogleFitTokenExchangeInputModel input)
        {
            try
            {
                GoogleFitTokenExchangeInputObject obj = new GoogleFitTokenExchangeInputObject();
                obj.GoogleFitTokenExchangeInput = input;
                return JsonConvert.DeserializeObject<GoogleFitTokenResult>(await Post("FitnessTracker/GetGoogleFitTokenDetail", obj)).GetGoogleFitTokenDetail;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the server's Result text, "Success" when the connection was stored.
        /// </summary>
        public async Task<string> StoreTokenDetails(StoreTokenInput input)
        {
            try
            {
                StoreTokenInputObject obj = new StoreTokenInputObject();
                obj.StoreTokenInput = input;
                return JsonConvert.DeserializeObject<ReturnResult>(await Post("FitnessTracker/StoreTokenDetails", obj)).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }

        /// <summary>
        /// The user name and tracker name travel in the URL path. Returns the server's Result text,
        /// "Success" when the tracker was disconnected.
        /// </summary>
        public async Task<string> DisconnectTrackerDetails(string userName, string trackerName)
        {
            try
            {
                return JsonConvert.DeserializeObject<ReturnResult>(await Post("FitnessTracker/DisconnectTrackerDetails/" + userName + "/" + trackerName, null)).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }

        /// <summary>
        /// Posts the wrapped input as JSON (or, without one, the plain text "data": the path then
        /// carries the query) to the route under ServiceHelper.ServiceUrl and returns the reply's
        /// text.
        /// </summary>
        static async Task<string> Post(string route, object obj)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = obj == null ? new StringContent("data") : new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
            return await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
        }
    }
}
