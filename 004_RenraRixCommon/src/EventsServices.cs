using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Events and their competitions: the community's events, one event with its competitions,
    /// the member's entries, a competition's team categories, entering teams and paying the entry
    /// fee. The callers use the type itself, so every call is static; each returns null when the
    /// call fails.
    /// </summary>
    public static class EventsServices
    {
        public static async Task<List<EventDocument>> GetEvents(BaseCommunityInput input)
        {
            return await Post<List<EventDocument>>("Events/GetEvents", new BaseCommunityInputObj { BaseCommunityInput = input });
        }

        public static async Task<ListCompetitionsViewForMobile> GetEventDetail(BaseCommunityInput input)
        {
            return await Post<ListCompetitionsViewForMobile>("Events/GetEventDetail", new BaseCommunityInputObj { BaseCommunityInput = input });
        }

        public static async Task<EventMyEntriesView> GetEventMyEntries(BaseCommunityInput input)
        {
            return await Post<EventMyEntriesView>("Events/GetEventMyEntries", new BaseCommunityInputObj { BaseCommunityInput = input });
        }

        public static async Task<DisplayCompetitionView> GetCompetitionTeams(BaseCommunityInput input)
        {
            return await Post<DisplayCompetitionView>("Events/GetCompetitionTeams", new BaseCommunityInputObj { BaseCommunityInput = input });
        }

        public static async Task<CompetitionPaygateViewModel> GetCompetitionPaymentPaygate(CompetitionPaymentPaygateInput input)
        {
            return await Post<CompetitionPaygateViewModel>("Events/GetCompetitionPaymentPaygate", new { CompetitionPaymentPaygateInput = input });
        }

        public static async Task<TeamApply> CheckMultipleCompetitionTeams(TeamEligibilityInput input)
        {
            return await Post<TeamApply>("Events/CheckMultipleCompetitionTeams", new TeamEligibilityInputObj { TeamEligibilityInput = input });
        }

        /// <summary>
        /// Pays the entries by card (input.Token).
        /// </summary>
        public static async Task<CompetitionPaygateViewModel> MakeChargeForCompTeams(CompetitionPaymentPaygateInput input)
        {
            return await Post<CompetitionPaygateViewModel>("Events/MakeChargeForCompTeams", new { CompetitionPaymentPaygateInput = input });
        }

        /// <summary>
        /// Records the entries as paid offline, from the member's balance with the organiser.
        /// </summary>
        public static async Task<CompetitionPaygateViewModel> MakeOfflinePaymentForCompTeams(CompetitionPaymentPaygateInput input)
        {
            return await Post<CompetitionPaygateViewModel>("Events/MakeOfflinePaymentForCompTeams", new { CompetitionPaymentPaygateInput = input });
        }

        /// <summary>
        /// Posts the wrapped input to the route under ServiceHelper.ServiceUrl and reads the reply
        /// as T, or default(T) when the call fails.
        /// </summary>
        static async Task<T> Post<T>(string route, object input)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
                string serializedJson = await (await client.PostAsync(route, content)).Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<T>(serializedJson);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
