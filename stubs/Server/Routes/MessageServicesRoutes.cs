// Backend stand-in: the route of 004's MessageServices.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The route of 004's MessageServices: a member messages other members of the community (or,
    /// with no recipients, its administrators), which starts a thread read through the messaging
    /// routes.
    /// </summary>
    public class MessageServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Message/SendMessage", SendMessage);
        }

        static JsonNode SendMessage(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("MessageInput");
            var userName = input.Str("UserName");
            var community = Communities.Find(store, input.Str("CommunityRavenId"));
            if (community == null || Communities.Member(store, userName, community.Str("Id")) == null)
            {
                return new JsonObject { ["Result"] = "You are not a member of this community" };
            }
            if (string.IsNullOrWhiteSpace(input.Str("body")))
            {
                return new JsonObject { ["Result"] = "Please enter message" };
            }
            var recipients = new List<string>();
            if (input["nameList"] is JsonArray)
            {
                foreach (var memberId in input.Strings("nameList"))
                {
                    var member = store.Find("Members", "MemberId", memberId);
                    if (member == null || !Communities.Same(member.Str("CommunityId"), community.Str("Id")))
                    {
                        return new JsonObject { ["Result"] = "Member not found: " + memberId };
                    }
                    if (member.Str("UserName") != null)
                    {
                        recipients.Add(member.Str("UserName"));
                    }
                }
            }
            else
            {
                recipients.AddRange(community.Strings("Administrators"));
            }
            if (recipients.Count == 0)
            {
                return new JsonObject { ["Result"] = "Please select the members" };
            }
            var participants = new[] { userName }.Concat(recipients).Distinct(System.StringComparer.OrdinalIgnoreCase);
            store.Insert("MessageThreads", new JsonObject
            {
                ["MessageId"] = Communities.NewId(store, "messages"),
                ["CommunityId"] = community.Str("Id"),
                ["Subject"] = string.IsNullOrWhiteSpace(input.Str("subject")) ? input.Str("activity") : input.Str("subject"),
                ["Participants"] = Communities.Array(participants.Select(p => (JsonNode)p)),
                ["Posts"] = new JsonArray(MessangingServiceRoutes.Post(store, userName, input.Str("body")))
            });
            return new JsonObject { ["Result"] = "Success" };
        }
    }
}
