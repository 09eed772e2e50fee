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
    /// Team play (a team manager's matches): match details for a date, the manager, player
    /// availability and the match chat.
    /// </summary>
    public class TeamPlayServices
    {
        public TeamPlayServices()
        {

        }

        /// <summary>
        /// The team manager with its community; on failure the view carries one message in Errors.
        /// </summary>
        public async Task<EditTeamManagerView> GetEditTeamPlayManagerDetails(string userName, string communityId, string teamManagerId, string date)
        {
            EditTeamManagerView model = new EditTeamManagerView();
            try
            {
                var input = new
                {
                    Username = userName,
                    CommunityId = communityId,
                    TeamManagerId = teamManagerId,
                    Date = date
                };
                model = await Post<EditTeamManagerView>("TeamPlay/GetEditTeamPlayManagerDetails", input, "GetEditTeamPlayManagerDetailsResult");
            }
            catch (Exception)
            {
                model.Errors.Add("Sorry something went wrong while getting the team manager.");
            }
            return model;
        }

        /// <summary>
        /// One team play match: its players by availability and its chat; null on failure.
        /// </summary>
        public async Task<GetTeamPlayDetailsForDateResult> GetTeamPlayDetailsForDate_V1(string matchId, string selectedDate, string communityId, string teamManagerId, string userName)
        {
            try
            {
                var input = new
                {
                    MatchId = matchId,
                    SelectedDate = selectedDate,
                    CommunityId = communityId,
                    TeamManagerId = teamManagerId,
                    Username = userName
                };
                return await Post<GetTeamPlayDetailsForDateResult>("TeamPlay/GetTeamPlayDetailsForDate_V1", input, "GetTeamPlayDetailsForDate_V1Result");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the listed players' availability for a match (ActionType, e.g. "MakeAvailable");
        /// "Success" or the message to show.
        /// </summary>
        public async Task<string> UpdateTeamPlayPlayerAvailable(MovePlayers input)
        {
            try
            {
                return await Post<string>("TeamPlay/UpdateTeamPlayPlayerAvailable", new { MovePlayers = input }, "UpdateTeamPlayPlayerAvailableResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while updating availability.";
            }
        }

        /// <summary>
        /// Posts a message to the match chat; "Success" or the message to show.
        /// </summary>
        public async Task<string> PostChat(TeamPlayChatPostInputModel input)
        {
            try
            {
                return await Post<string>("TeamPlay/PostChat", new TeamPlayChatPostInputModelObject { TeamPlayChatPostDetail = input }, "PostChatResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while posting the message.";
            }
        }

        /// <summary>
        /// Adds a comment to a chat post (ChatId); "Success" or the message to show.
        /// </summary>
        public async Task<string> CommentChat(TeamPlayChatCommentInputModel input)
        {
            try
            {
                return await Post<string>("TeamPlay/CommentChat", new TeamPlayChatCommentInputModelObject { TeamPlayCommentPostDetail = input }, "CommentChatResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while posting the comment.";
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
