/*
 * Sends the device's push token for a user to the Notification/Updatedevicetoken route and returns
 * the server's text.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Push notifications: registers the device's token for the user.
    /// </summary>
    public class NotificationServices
    {
        /// <summary>
        /// "success" once stored; the app does not wait for it.
        /// </summary>
        public async Task<string> Updatedevicetoken(UpdateDeviceTokenInput input)
        {
            // Any exception from the request, the JSON parse or reading Result becomes the fixed
            // message below.
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The input goes inside an UpdateDeviceTokenInputObject, so the JSON nests it
                // under UpdateDeviceTokenInput.
                StringContent content = new StringContent(JsonConvert.SerializeObject(new UpdateDeviceTokenInputObject { UpdateDeviceTokenInput = input }), Encoding.UTF8, "application/json");

                // The body is read whatever the HTTP status; a reply that isn't JSON throws and is
                // caught.
                string serializedJson = await (await client.PostAsync("Notification/Updatedevicetoken", content)).Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }
    }
}
