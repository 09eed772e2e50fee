// Backend stand-in: the route of 004's LeaderboardsCategoryContainersService.
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The community's running leaderboards for the partnership leaderboard list.
    /// </summary>
    public class LeaderboardsCategoryContainersServiceRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Leaderboard/GetLeaderboardsCategoryContainers", GetLeaderboardsCategoryContainers);
        }

        static JsonNode GetLeaderboardsCategoryContainers(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            if (Community(request.Store, input.Str("Id")) == null)
            {
                return Reply("GetLeaderboardsCategoryContainers", null);
            }
            var boards = request.Store.Where("Leaderboards", b => SameId(b.Str("CommunityId"), input.Str("Id")) && !IsFinished(b));
            return Reply("GetLeaderboardsCategoryContainers", new JsonObject
            {
                ["LeaderboardListsV2"] = new JsonObject
                {
                    ["leaderboards"] = Array(boards.Select(b => (JsonNode)new JsonObject { ["Id"] = b.Str("LeaderboardId"), ["Name"] = b.Str("Name") }))
                }
            });
        }
    }
}
