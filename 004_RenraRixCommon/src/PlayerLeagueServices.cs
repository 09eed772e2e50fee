using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Leagues: lists and details with their tables and fixtures, fixture result screens, venues,
    /// match results with match cards, the cricket D/L target, play-offs and match states.
    /// </summary>
    public class PlayerLeagueServices
    {
        public PlayerLeagueServices()
        {

        }

        /// <summary>
        /// The community's active and finished leagues; null on failure.
        /// </summary>
        public async Task<ListLeaguesView> GetLeagueList(string userName, string communityId)
        {
            try
            {
                return await Post<ListLeaguesView>("League/GetLeagueList", new { Username = userName, CommunityId = communityId }, "GetLeagueListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// One season and division of a league with its table; null on failure.
        /// </summary>
        public async Task<DisplayLeagueView> GetDetails(DisplayLeagueResultData input)
        {
            try
            {
                return await Post<DisplayLeagueView>("League/GetDetails", input, "GetDetailsResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The league's first page of fixtures with the league view in DisplayLeagueData; null on
        /// failure.
        /// </summary>
        public async Task<FixtureListView> LeagueDetailWithFixture(DisplayLeagueResultData input)
        {
            try
            {
                return await Post<FixtureListView>("League/LeagueDetailWithFixture", input, "LeagueDetailWithFixtureResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the knockout tournaments of the divisions' play-off places; "Success" or the
        /// message to show.
        /// </summary>
        public async Task<string> StartPlayOff(string leagueId, string divisionNumber, string divisionCount, string userName, string communityId)
        {
            try
            {
                var input = new
                {
                    LeagueId = leagueId,
                    DivisionNumber = divisionNumber,
                    DivisionCount = divisionCount,
                    Username = userName,
                    CommunityId = communityId
                };
                return await Post<string>("League/StartPlayOff", input, "StartPlayOffResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while starting the play-offs.";
            }
        }

        /// <summary>
        /// The result screen of a fixture (MatchId, ActivityId, ActivityType); null on failure, or
        /// a view with ErrorMessage when the server refuses.
        /// </summary>
        public async Task<MatchResultView> GetFixtureDetails(MatchResultView input)
        {
            try
            {
                return await Post<MatchResultView>("League/GetFixtureDetails", new MatchResultViewObj { DisplayLeagueDetail = input }, "GetFixtureDetailsResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same as GetFixtureDetails, for the reload after a saved result.
        /// </summary>
        public async Task<MatchResultView> GetFixtureDetails(PlayerLeagueScoreCardInput input)
        {
            return await GetFixtureDetails(new MatchResultView
            {
                Id = input.Id,
                Username = input.Username,
                ActivityId = input.ActivityId ?? input.InnerId,
                MatchId = input.MatchId,
                ActivityType = input.ActivityType
            });
        }

        /// <summary>
        /// The venues open to the home participant, the current one Selected; null on failure.
        /// </summary>
        public async Task<List<SelectListItem>> GetVenueList(VenueInput input)
        {
            try
            {
                return await Post<List<SelectListItem>>("League/GetVenueList", new VenueInputObj { GetVenuesInput = input }, "GetVenueListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The notes of a venue; an empty text on failure.
        /// </summary>
        public async Task<string> GetVenueNote(VenueNotesInput input)
        {
            try
            {
                return await Post<string>("League/GetVenueNote", new VenueNotesInputObj { GetVenuesInput = input }, "GetVenueNoteResult");
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Saves a league or ladder result; the match card photo, when given, travels as base64 in
        /// MatchCardFormApp. "Match saved" or the message to show.
        /// </summary>
        public async Task<string> SaveMatchWithMatchCard(MatchResultView input, MediaFile matchCard)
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
                return await Post<string>("League/SaveMatchWithMatchCard", new SaveLeagueMatch { MatchResultView = input }, "SaveMatchWithMatchCardResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the match.";
            }
        }

        /// <summary>
        /// The revised D/L target for the team batting second, as text, or "error".
        /// </summary>
        public async Task<string> DLCalculation(DLCalculationInput input)
        {
            try
            {
                return await Post<string>("League/DLCalculation", new DLCalculationInputObj { DLCalculation = input }, "DLCalculationResult");
            }
            catch (Exception)
            {
                return "error";
            }
        }

        /// <summary>
        /// Approves or disputes a team sheet or result; the message to show.
        /// </summary>
        public static async Task<string> SaveMatchStateDetails(SaveMatchStateDetailInput input)
        {
            try
            {
                return await Post<string>("League/SaveMatchStateDetails", new SaveMatchStateDetailInputObj { SaveMatchStateDetailInput = input }, "SaveMatchStateDetailsResult");
            }
            catch (Exception)
            {
                return ServiceHelper.ErrorMessageDescription;
            }
        }

        /// <summary>
        /// Who a fixture change request can go to; null on failure.
        /// </summary>
        public static async Task<List<SelectListItem>> GetFCRPermissionList(BaseCommunityInput input)
        {
            try
            {
                return await Post<List<SelectListItem>>("League/GetFCRPermissionList", new BaseCommunityInputObj { BaseCommunityInput = input }, "GetFCRPermissionListResult");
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
