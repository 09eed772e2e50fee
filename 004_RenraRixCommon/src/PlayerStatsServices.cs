/*
 * Fetches a league or tournament's player statistics from the backend and hands back the typed
 * model. Each call builds its own HttpClient against ServiceHelper.ServiceUrl, posts the input as
 * JSON and reads the getCompetitionStatsResult member of the reply. Any exception, whether from
 * the network, the JSON parse or a reply without that member, becomes a null result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenraRix.Common.Models.PlayerStats;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// The player statistics of a league or tournament.
    /// </summary>
    public class PlayerStatsServices
    {
        public PlayerStatsServices()
        {

        }

        /// <summary>
        /// The competition's statistics; null on failure.
        /// </summary>
        public async Task<PlayerStatsModel> getCompetitionStats(PlayerStatsInput input)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The anonymous wrapper serializes as an object whose only key is
                // PlayerStatsInput, holding the input.
                StringContent content = new StringContent(JsonConvert.SerializeObject(new { PlayerStatsInput = input }), Encoding.UTF8, "application/json");

                string serializedJson = await (await client.PostAsync("PlayerStats/getCompetitionStats", content)).Content.ReadAsStringAsync();
                // A missing member gives a null token here, so ToObject throws and the catch
                // returns null.
                return JObject.Parse(serializedJson)["getCompetitionStatsResult"].ToObject<PlayerStatsModel>();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
