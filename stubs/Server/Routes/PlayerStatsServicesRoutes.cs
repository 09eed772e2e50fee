// Backend stand-in: the route of 004's PlayerStatsServices.
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Player statistics ("PlayerStats": a value a member recorded in a competition for a
    /// statistic, e.g. goals). Each statistic's widget lists the members by their total, best first.
    /// </summary>
    public class PlayerStatsServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "PlayerStats/getCompetitionStats", GetCompetitionStats);
        }

        static JsonNode GetCompetitionStats(RouteRequest request)
        {
            var input = request.Input("PlayerStatsInput");
            return Reply("getCompetitionStats", new JsonObject { ["StatsWidgets"] = Widgets(request.Store, input.Str("CommunityId"), input.Str("CompetitionId")) });
        }

        /// <summary>
        /// The statistics of a community's competition (all its competitions when none is given),
        /// each with its members ranked by their total.
        /// </summary>
        public static JsonArray Widgets(Store store, string communityId, string competitionId)
        {
            var records = store.Where("PlayerStats", s => (competitionId == null || SameId(s.Str("CompetitionId"), competitionId)) && SameId(s.Str("CommunityId"), communityId)).ToList();
            var widgets = records.GroupBy(s => s.Str("StatisticName")).Select(statistic =>
            {
                var totals = statistic.GroupBy(s => s.Str("MemberId"))
                    .Select(m => (Member: m.Key, Team: m.Last().Str("TeamId"), Total: m.Sum(s => s.Num("Value"))))
                    .OrderByDescending(m => m.Total).ToList();
                return (JsonNode)new JsonObject
                {
                    ["StatisticName"] = statistic.Key,
                    ["StatsList"] = Array(totals.Select(m => (JsonNode)new JsonObject
                    {
                        ["Rank"] = totals.FindIndex(t => t.Total == m.Total) + 1,
                        ["ParticipantName"] = MemberName(store, m.Member),
                        ["SubParticipantName"] = TeamName(store, m.Team),
                        ["TotalValue"] = m.Total
                    }))
                };
            });
            return Array(widgets);
        }
    }
}
