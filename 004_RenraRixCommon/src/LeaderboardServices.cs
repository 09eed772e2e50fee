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
    /// Leaderboards: the community's list, one board's rows (paged) and saving results or a new
    /// target.
    /// </summary>
    public class LeaderboardServices
    {
        public LeaderboardServices()
        {

        }

        /// <summary>
        /// The community's running and finished leaderboards; null on failure.
        /// </summary>
        public async Task<ListLeaderboardItem.ListLeaderboardsView> GetLeaderboardList(ListLeaderboardItem.ListLeaderboardInput input)
        {
            try
            {
                return await Post<ListLeaderboardItem.ListLeaderboardsView>("Leaderboard/GetLeaderboardList", input, "GetLeaderboardListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// One page of a leaderboard's rows with its settings; null on failure.
        /// </summary>
        public async Task<DisplayLeaderboard.LeaderboardDisplay> LeaderboardDispaly(DisplayLeaderboard.DispalyLeaderboardInput input)
        {
            try
            {
                return await Post<DisplayLeaderboard.LeaderboardDisplay>("Leaderboard/LeaderboardDispaly", input, "LeaderboardDispalyResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves the rows' results (or a new target); "Success" or the message from the server.
        /// </summary>
        public async Task<string> LeaderboardSave(ListLeaderboardItem.DisplayLeaderboardView input)
        {
            try
            {
                return await Post<string>("Leaderboard/LeaderboardSave", new { DisplayLeaderboardView = input }, "LeaderboardSaveResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the leaderboard.";
            }
        }

        /// <summary>
        /// Posts the body as JSON to the route under ServiceHelper.ServiceUrl and reads the named
        /// member of the reply. Any failure throws to the calling method.
        /// </summary>
        static async Task<T> Post<T>(string route, object body, string reply)
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            StringContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            string serializedJson = await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
            return JObject.Parse(serializedJson)[reply].ToObject<T>();
        }
    }
}
