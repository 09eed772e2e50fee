/*
 * Fetches one community's leaderboards for a member by posting the wrapped input as JSON to the
 * backend and reading the GetLeaderboardsCategoryContainersResult member of the reply. Any failure
 * along the way, whether from the network, an unparsable reply or a missing member, ends in null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenraRix.Common.Models.Leaderboard;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common.Services
{
    /// <summary>
    /// The community's leaderboards grouped for the partnership leaderboard list.
    /// </summary>
    public static class LeaderboardsCategoryContainersService
    {
        /// <summary>
        /// The leaderboards of the community (Id) for the member (UserId); null on failure.
        /// </summary>
        public static async Task<LeaderboardsCategoryModel> GetLeaderboardsCategoryContainers(BaseCommunityInput input)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The body nests the input under a BaseCommunityInput member rather than posting
                // it bare.
                StringContent content = new StringContent(JsonConvert.SerializeObject(new BaseCommunityInputObj { BaseCommunityInput = input }), Encoding.UTF8, "application/json");

                string serializedJson = await (await client.PostAsync("Leaderboard/GetLeaderboardsCategoryContainers", content)).Content.ReadAsStringAsync();
                // A reply without that member indexes to null, so ToObject throws and the catch
                // returns null.
                return JObject.Parse(serializedJson)["GetLeaderboardsCategoryContainersResult"].ToObject<LeaderboardsCategoryModel>();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
