using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common.Services
{
    /// <summary>
    /// The user's family accounts: the list to switch between, and adding one. (In
    /// RenraRix.Common.Services, which all its callers import.)
    /// </summary>
    public class LinkedAccountServices
    {
        /// <summary>
        /// Null when the call fails.
        /// </summary>
        public async Task<LinkedAccountListView> GetLinkedAccountList(string userName)
        {
            try
            {
                return JsonConvert.DeserializeObject<LinkedAccountListResult>(await Post("LinkedAccount/GetLinkedAccountList", new UserObject { UserName = userName })).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The message to show once the account is added; null or empty when it is not.
        /// </summary>
        public async Task<string> CreateLinkedAccount(LinkedAccount input)
        {
            try
            {
                return JsonConvert.DeserializeObject<ReturnResult>(await Post("LinkedAccount/CreateLinkedAccount", new LinkedAccountInputObject { LinkedAccount = input })).Result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static async Task<string> Post(string route, object input)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
            return await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
        }
    }
}
