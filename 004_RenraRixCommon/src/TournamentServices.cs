using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using System.IO;

namespace RenraRix.Common
{
    /// <summary>
    /// Tournaments: the community's tournaments, one tournament's draw (with or without its
    /// fixtures), round dates and match results with match cards.
    /// </summary>
    public class TournamentServices
    {
        public TournamentServices()
        {

        }

        /// <summary>
        /// The community's tournaments; null on failure.
        /// </summary>
        public async Task<Models.Tournament.ListTournamentsView> GetTournamentList(string userName, string communityId)
        {
            try
            {
                return await Post<Models.Tournament.ListTournamentsView>("Tournament/GetTournamentList", new { Username = userName, CommunityId = communityId }, "GetTournamentListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// One tournament with its rounds; null on failure.
        /// </summary>
        public async Task<DisplayTournamentView> GetTournamentDetails(TournamentDetails input)
        {
            try
            {
                return await Post<DisplayTournamentView>("Tournament/GetTournamentDetails", input, "GetTournamentDetailsResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same as GetTournamentDetails, wrapped for the page that loads fixtures with it; null on
        /// failure.
        /// </summary>
        public async Task<DisplayTournamentWithFixtures> GetTournamentDetailsWithFixtures(TournamentDetails input)
        {
            try
            {
                return await Post<DisplayTournamentWithFixtures>("Tournament/GetTournamentDetailsWithFixtures", input, "GetTournamentDetailsWithFixturesResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sets a round's play-by date (organisers); "Success" or the message to show.
        /// </summary>
        public async Task<string> SetRoundDate(SetRoundDetailObj input)
        {
            try
            {
                return await Post<string>("Tournament/SetRoundDate", input, "SetRoundDateResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while setting the round date.";
            }
        }

        /// <summary>
        /// Saves a tournament (or club league) result; the winner moves on to the next round. The
        /// match card photo, when given, travels as base64 in MatchCardFormApp. "success" or the
        /// message to show.
        /// </summary>
        public async Task<string> SaveMatchWithMatchCard(MatchResultView input, MediaFile matchCard, string activityType)
        {
            try
            {
                if (matchCard != null)
                {
                    using (Stream stream = matchCard.GetStream())
                    using (MemoryStream memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        input.MatchCardFormApp = Convert.ToBase64String(memory.ToArray());
                    }
                }
                var body = new { MatchResultView = input, ActivityType = activityType };
                return await Post<string>("Tournament/SaveMatchWithMatchCard", body, "SaveMatchWithMatchCardResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the match.";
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
