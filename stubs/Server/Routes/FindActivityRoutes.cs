// Backend stand-in: the route of 004's FindActivityServices that the onboarding sports page uses.
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// "sports/list" answers the sports of the store as key/value pairs.
    /// </summary>
    public class FindActivityRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "sports/list", SportList);
        }

        static JsonNode SportList(RouteRequest request)
        {
            return new JsonArray(request.Store.All("Sports")
                .Select(s => (JsonNode)new JsonObject { ["Key"] = s.Str("Id"), ["Value"] = s.Str("Name") })
                .ToArray());
        }
    }
}
