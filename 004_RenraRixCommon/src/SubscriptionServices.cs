/*
 * Fetches the user's in-app subscription settings by posting the user name, wrapped in a
 * UserObject, to the backend and returning the GetUserIAPSettings member of the typed reply.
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
    /// The user's in-app subscription state and the store products to buy it with.
    /// </summary>
    public class SubscriptionServices
    {
        /// <summary>
        /// Null when the call fails.
        /// </summary>
        public async Task<UserIAPViewForMobile_V2> GetUserIAPSettings_V2(string userName)
        {
            try
            {
                // A new client each call; with ServiceHelper.ServiceUrl as base, the relative
                // route resolves under it.
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                StringContent content = new StringContent(JsonConvert.SerializeObject(new UserObject { UserName = userName }), Encoding.UTF8, "application/json");

                string serializedJson = await (await client.PostAsync("Subscription/GetUserIAPSettings_V2", content)).Content.ReadAsStringAsync();
                // A reply missing that member leaves it null without throwing, so null can come
                // back without a failure.
                return JsonConvert.DeserializeObject<GetUserIAPSettingsResult_V2>(serializedJson).GetUserIAPSettings;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
