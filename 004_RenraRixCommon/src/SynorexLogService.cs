using Newtonsoft.Json;
using RenraRix.Common.Models.AppLog;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Sends the app's error reports to the support service (ServiceHelper.SynorexServiceUrl),
    /// which mails them on.
    /// </summary>
    public class SynorexLogService
    {
        /// <summary>
        /// "Success" once received; the app does not wait for it.
        /// </summary>
        public async Task<string> SendErrorLogEmail(AppLog log)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.SynorexServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                StringContent content = new StringContent(JsonConvert.SerializeObject(new AppLogInputObject { AppLog = log }), Encoding.UTF8, "application/json");

                string serializedJson = await (await client.PostAsync("Log/SendErrorLogEmail", content)).Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<ReturnResult>(serializedJson).Result;
            }
            catch (Exception)
            {
                return "Sorry something went wrong!!";
            }
        }
    }
}
