using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenraRix.Common.Models.Fixtures;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Teams and their fixtures: lists, the team hub, fixture filters and dates, team sheets, kits,
    /// change requests, captains and supporters, logo, verification and new teams. The lookups the
    /// screens call without an instance are static; the rest are instance methods, as called.
    /// </summary>
    public class TeamServices
    {
        public TeamServices()
        {

        }

        /// <summary>
        /// The teams, categories and naming strings of the fixture filter; null on failure.
        /// </summary>
        public static async Task<FixtureFilterInput> GetFixtureFilter(GetTeamFixtureInputModel input)
        {
            try
            {
                return await Post<FixtureFilterInput>("Team/GetFixtureFilter", new GetTeamFixtureDetails { GetTeamFixtureInputModel = input }, "GetFixtureFilterResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The teams of the given categories, in TeamList; null on failure.
        /// </summary>
        public static async Task<GetTeamFixtureInputModel> GetTeamByCategory(GetTeamFixtureInputModel input)
        {
            try
            {
                return await Post<GetTeamFixtureInputModel>("Team/GetTeamByCategory", new GetTeamFixtureDetails { GetTeamFixtureInputModel = input }, "GetTeamByCategoryResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The days of the month that have fixtures, each Value as "dd/MM/yyyy"; null on failure.
        /// </summary>
        public static async Task<List<KeyValuePair<string, string>>> GetTeamFixturesDate(TeamFixturesDateInput input)
        {
            try
            {
                return await Post<List<KeyValuePair<string, string>>>("Team/GetTeamFixturesDate", new { TeamFixturesDateInput = input }, "GetTeamFixturesDateResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// One page of fixtures (or the single fixture named by MatchId); null on failure.
        /// </summary>
        public async Task<FixtureListView> GetAllFixtures(FixtureFilterInputClass input)
        {
            try
            {
                return await Post<FixtureListView>("Team/GetAllFixtures", input, "GetAllFixturesResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The team hub: the team, its roles and the current month's fixture dates. Null on failure;
        /// a refused request comes back with Errors.
        /// </summary>
        public static async Task<TeamHubView> GetTeamDetailWithFixtureDates(FilterTeamListInputForSingleTeam input)
        {
            try
            {
                return await Post<TeamHubView>("Team/GetTeamDetailWithFixtureDates", new FilterTeamListInputForSingleTeamInputObj { FilterTeamListInputForSingleTeam = input }, "GetTeamDetailWithFixtureDatesResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The user's own teams across communities; null on failure.
        /// </summary>
        public static async Task<TeamListWithShortDetails> GetMyTeamList(BaseCommunityInput input)
        {
            try
            {
                return await Post<TeamListWithShortDetails>("Team/GetMyTeamList", new BaseCommunityInputObj { BaseCommunityInput = input }, "GetMyTeamListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// One page of the community's teams; null on failure.
        /// </summary>
        public static async Task<TeamListWithShortDetails> GetTeamListwithShortDetail(TeamListWithShortDetailsInput input)
        {
            try
            {
                return await Post<TeamListWithShortDetails>("Team/GetTeamListwithShortDetail", new TeamListWithShortDetailsInputObj { TeamListWithShortDetailsInput = input }, "GetTeamListwithShortDetailResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The members of one squad tab (flag), with captains and supporters; null on failure.
        /// </summary>
        public async Task<TeamMemberList> GetEligibleOrNonEligibleMembers(FilterTeamListInput input)
        {
            try
            {
                return await Post<TeamMemberList>("Team/GetEligibleOrNonEligibleMembers", new FilterTeamListInputObj { FilterTeamListInput = input }, "GetEligibleOrNonEligibleMembersResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces the team's captains; false when the server refuses or the call fails.
        /// </summary>
        public async Task<bool> AddCaptains(MultipleCaptainInput input)
        {
            try
            {
                return await Post<bool>("Team/AddCaptains", new MultipleCaptainInputObj { MultipleCaptainInput = input }, "AddCaptainsResult");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the team's supporters; false when the server refuses or the call fails.
        /// </summary>
        public async Task<bool> AddSupporters(MultipleCaptainInput input)
        {
            try
            {
                return await Post<bool>("Team/AddSupporters", new MultipleCaptainInputObj { SupportersInput = input }, "AddSupportersResult");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the team's logo from the base64 image in AttachFile; "Success" or the server's message.
        /// </summary>
        public static async Task<string> UpdateTeamLogo(EditTeamInputModel input)
        {
            try
            {
                return await Post<string>("Team/UpdateTeamLogo", new EditTeamsDetailModel { EditTeamDetail = input }, "UpdateTeamLogoResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while updating the team logo.";
            }
        }

        /// <summary>
        /// Marks the team verified; null on failure, else Success with the message to show.
        /// </summary>
        public static async Task<AjaxResult> VerifyTeam(string teamId)
        {
            try
            {
                return await Post<AjaxResult>("Team/VerifyTeam", new { TeamId = teamId }, "VerifyTeamResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a team; "Success" or the message to show.
        /// </summary>
        public async Task<string> CreateTeam(CreateTeamObj input)
        {
            try
            {
                return await Post<string>("Team/CreateTeam", input, "CreateTeamResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while creating the team.";
            }
        }

        /// <summary>
        /// The names of the community's teams, for the contact-admin picker; null on failure.
        /// </summary>
        public async Task<List<string>> GetTeamNameList(string communityId, string userName)
        {
            try
            {
                return await Post<List<string>>("Team/GetTeamNameList", new { CommunityId = communityId, Username = userName }, "GetTeamNameListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Both team sheets of a fixture, with approval state and kits; null on failure.
        /// </summary>
        public static async Task<FixtureTeamSheetsPlayerListView> GetTeamSheetSelectedPlayerList(string communityId, string matchId, string userName, string activityType, string activityId)
        {
            try
            {
                var input = new
                {
                    CommunityId = communityId,
                    MatchId = matchId,
                    Username = userName,
                    ActivityType = activityType,
                    ActivityId = activityId
                };
                return await Post<FixtureTeamSheetsPlayerListView>("Team/GetTeamSheetSelectedPlayerList", input, "GetTeamSheetSelectedPlayerListResult");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Saves a fixture's date, time and venue; "Success" or the message to show.
        /// </summary>
        public async Task<string> SaveTeamFixture(SaveTeamFixtureObj input)
        {
            try
            {
                return await Post<string>("Team/SaveTeamFixture", input, "SaveTeamFixtureResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong while saving the fixture.";
            }
        }

        /// <summary>
        /// Swaps the participant's kit for the fixture; the output's Result carries the new kit.
        /// On failure the output has no Result.
        /// </summary>
        public static async Task<SwitchKitOutput> SwitchKit(SwitchKitInput input)
        {
            try
            {
                return new SwitchKitOutput { Result = await Post<Result>("Team/SwitchKit", new { SwitchKitInput = input }, "SwitchKitResult") };
            }
            catch (Exception)
            {
                return new SwitchKitOutput();
            }
        }

        /// <summary>
        /// Stores that the member no longer wants the warning; a failed call comes back unsuccessful.
        /// </summary>
        public static async Task<AjaxResult> DisableWarning(WarningDismissModel input)
        {
            try
            {
                return await Post<AjaxResult>("Team/DisableWarning", new { WarningDismissModel = input }, "DisableWarningResult");
            }
            catch (Exception)
            {
                return new AjaxResult { Success = false, Message = ServiceHelper.ErrorMessageDescription };
            }
        }

        /// <summary>
        /// Raises a change request for a fixture without one; "Success" or the message to show.
        /// </summary>
        public async Task<string> RaiseNewRequest(FixtureListItemObj input)
        {
            try
            {
                return await Post<string>("Team/RaiseNewRequest", input, "RaiseNewRequestResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong with the change request.";
            }
        }

        /// <summary>
        /// Replaces the fixture's open change request; "Success" or the message to show.
        /// </summary>
        public async Task<string> SaveChangeRequest(FixtureListItemObj input)
        {
            try
            {
                return await Post<string>("Team/SaveChangeRequest", input, "SaveChangeRequestResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong with the change request.";
            }
        }

        /// <summary>
        /// Accepts the change request: the fixture moves to the proposed date and time.
        /// </summary>
        public async Task<string> AcceptChangeRequest(FixtureListItemObj input)
        {
            try
            {
                return await Post<string>("Team/AcceptChangeRequest", input, "AcceptChangeRequestResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong with the change request.";
            }
        }

        /// <summary>
        /// Rejects the change request; the fixture keeps its date.
        /// </summary>
        public async Task<string> RejectChangeRequest(FixtureListItemObj input)
        {
            try
            {
                return await Post<string>("Team/RejectChangeRequest", input, "RejectChangeRequestResult");
            }
            catch (Exception)
            {
                return "Sorry something went wrong with the change request.";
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
