using Newtonsoft.Json;
using RenraRix.Common.Models.Events;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common.Services
{
    /// <summary>
    /// The community's event containers (event categories), each opened in the web finder.
    /// </summary>
    public static class EventCategoryContainersService
    {
        /// <summary>
        /// The containers of input.Id (the community) as seen by input.UserId; null when the call
        /// fails.
        /// </summary>
        public static async Task<List<EventCategoryModel>> GetEventCategoryContainers(BaseCommunityInput input)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                StringContent content = new StringContent(JsonConvert.SerializeObject(new BaseCommunityInputObj { BaseCommunityInput = input }), Encoding.UTF8, "application/json");
                string serializedJson = await (await client.PostAsync("Events/GetEventCategoryContainers", content)).Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<EventCategoryModel>>(serializedJson);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
