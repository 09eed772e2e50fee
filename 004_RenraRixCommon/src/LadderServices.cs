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
    /// Ladders: the community's ladders, one ladder with its positions and matches, and entering or
    /// deleting a ladder match (the server moves the positions by the challenge rules).
    /// </summary>
    public class LadderServices
    {
        public LadderServices()
        {

        }

        /// <summary>
        /// The community's current and past ladders; null on failure.
        /// </summary>
        public async Task<ListLaddersView> GetLadderList(string userName, string communityId)
        {
            try
            {
                return await Post<ListLaddersView>("Ladder/GetLadderList", new { Username = userName, CommunityId = communityId }, "GetLadderListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// One ladder with its positions and a page of matches; null on failure.
        /// </summary>
        public async Task<DisplayLadderView> GetLadderDetails(LadderDetails input)
        {
            try
            {
                return await Post<DisplayLadderView>("Ladder/GetLadderDetails", input, "GetLadderDetailsResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves a ladder match; "Success" or the message to show (e.g. a challenge out of reach).
        /// </summary>
        public async Task<string> SaveMatch(LadderMatchInput input)
        {
            try
            {
                return await Post<string>("Ladder/SaveMatch", new LadderMatchObj { LadderMatchInput = input }, "SaveMatchResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the match.";
            }
        }

        /// <summary>
        /// Deletes a ladder match; "Success" or the message from the server.
        /// </summary>
        public async Task<string> DeleteMatch(DeleteLadderMatchInputModel input)
        {
            try
            {
                return await Post<string>("Ladder/DeleteMatch", new DeleteLadderMatchObj { DeleteLadderMatchInputModel = input }, "DeleteMatchResult");
            }
            catch (Exception)
            {
                return null;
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
