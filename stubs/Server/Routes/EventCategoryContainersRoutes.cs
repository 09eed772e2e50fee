// Backend stand-in: the route of 004's EventCategoryContainersService (the community's event containers).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Event containers (EventContainers) are the community's event categories, each opened in the
    /// web finder.
    /// </summary>
    public class EventCategoryContainersRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Events/GetEventCategoryContainers", GetEventCategoryContainers);
        }

        /// <summary>
        /// The community's event containers, with the user's favourite mark.
        /// </summary>
        static JsonNode GetEventCategoryContainers(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var containers = new JsonArray();
            foreach (var container in store.Where("EventContainers", c => Communities.Same(c.Str("CommunityId"), input.Str("Id"))).OrderBy(c => c.Str("StartDate"), StringComparer.Ordinal))
            {
                containers.Add(new JsonObject
                {
                    ["ItemID"] = container.Str("ItemID"),
                    ["ItemName"] = container.Str("ItemName"),
                    ["EventDate"] = new JsonObject { ["StartDate"] = container.Str("StartDate") },
                    ["FavouriteState"] = SportData.IsFavourite(store, input.Str("Username"), container.Str("ItemID")) ? "Favourite" : "NotFavourite"
                });
            }
            return containers;
        }
    }
}
