// Backend stand-in: the route of 004's SubscriptionServices (the user's in-app subscription state).
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The user's subscription as the "Users" record and the user's communities hold it. No store
    /// purchase is recorded here (the app stores answer unpaid), so IAPMonthly/IAPAnnual stay false.
    /// </summary>
    public class SubscriptionServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Subscription/GetUserIAPSettings_V2", GetUserIAPSettings_V2);
        }

        static JsonNode GetUserIAPSettings_V2(RouteRequest request)
        {
            var user = UserServicesRoutes.User(request.Store, request.Body.Str("UserName"));
            if (user == null)
            {
                return new JsonObject { ["GetUserIAPSettings"] = null };
            }
            var memberOf = request.Store.Where("Members", m => Store.Same(m.Str("UserName"), user.Str("UserName"))).Select(m => m.Str("CommunityId")).ToList();
            var premium = request.Store.Where("Communities", c => Communities.Upgraded(c) && memberOf.Any(id => Communities.Same(id, c.Str("Id"))))
                .Select(c => (JsonNode)c.Str("Name")).ToArray();
            var subscribed = user.Bool("HasUpgradedFeature");
            return new JsonObject
            {
                ["GetUserIAPSettings"] = new JsonObject
                {
                    ["IsPremiumFeatureEnabled"] = subscribed || premium.Length > 0,
                    ["IAPMonthly"] = false,
                    ["IAPAnnual"] = false,
                    ["PP"] = premium.Length > 0,
                    ["PPCommunityiesName"] = new JsonArray(premium),
                    ["MessageInfoText"] = subscribed ? "You have a premium subscription." : premium.Length > 0 ? "You are a member of a premium community." : null,
                    ["AndroidSetting"] = new JsonObject(),
                    ["iOSSetting"] = new JsonObject(),
                    ["WindowsSetting"] = new JsonObject()
                }
            };
        }
    }
}
