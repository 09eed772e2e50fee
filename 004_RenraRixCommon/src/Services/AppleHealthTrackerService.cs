using Newtonsoft.Json;
using RenraRix.Common.Models.AppleHealthTracker;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common.Services
{
    /// <summary>
    /// Apple Health with the app's backend: recording the connection and sending the readings.
    /// </summary>
    public class AppleHealthTrackerService
    {
        public AppleHealthTrackerService()
        {

        }

        /// <summary>
        /// Returns the server's Result text, "Success" when the connection was recorded.
        /// </summary>
        public async Task<string> AppleHealthUserTrackDetails(AppleHealthUserTrackInput input)
        {
            try
            {
                AppleHealthUserTrackInputObject obj = new AppleHealthUserTrackInputObject();
                obj.AppleHealthUserTrackInput = input;
                return JsonConvert.DeserializeObject<ReturnResult>(await Post("AppleHealthTracker/AppleHealthUserTrackDetails", obj)).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }

        /// <summary>
        /// Returns the message to show about the sync.
        /// </summary>
        public async Task<string> AppleHealthUserhMultipleTracksDetails(AppleHealthMultipleTracksInput input)
        {
            try
            {
                AppleHealthMultipleTracksInputObject obj = new AppleHealthMultipleTracksInputObject();
                obj.AppleHealthMultipleTracksInput = input;
                return JsonConvert.DeserializeObject<ReturnResult>(await Post("AppleHealthTracker/AppleHealthUserhMultipleTracksDetails", obj)).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }

        /// <summary>
        /// Posts the wrapped input as JSON to the route under ServiceHelper.ServiceUrl and returns
        /// the reply's text.
        /// </summary>
        static async Task<string> Post(string route, object obj)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
            return await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
        }
    }
}
