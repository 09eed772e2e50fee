using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Sends a message to the chosen members of a community; it starts a message thread.
    /// </summary>
    public class MessageServices
    {
        public MessageServices()
        {

        }

        /// <summary>
        /// Returns "Success" or the message of the failure.
        /// </summary>
        public async Task<string> SendMessage(MessageInputObj input)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");

                string serializedJson = await (await client.PostAsync("Message/SendMessage", content)).Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong while sending the message";
            }
        }
    }
}
