using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Licence cards: the eligibility cards of members, a team or a fixture's team sheet.
    /// </summary>
    public class LicenseCardServices
    {
        public LicenseCardServices()
        {

        }

        /// <summary>
        /// The cards asked for; null on failure, Message set when the server refuses.
        /// </summary>
        public async Task<LicenseCardView.LicenseCardsView> GetLicenseCardDetails(MemberLicenseCardViewInput input)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                StringContent content = new StringContent(JsonConvert.SerializeObject(new { MemberLicenseCardViewInput = input }), Encoding.UTF8, "application/json");

                string serializedJson = await (await client.PostAsync("LicenseCard/GetLicenseCardDetails", content)).Content.ReadAsStringAsync();
                return JObject.Parse(serializedJson)["GetLicenseCardDetailsResult"].ToObject<LicenseCardView.LicenseCardsView>();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
