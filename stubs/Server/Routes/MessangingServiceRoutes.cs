// Backend stand-in: the routes of 004's MessangingService.
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's MessangingService. A MessageThreads record is a conversation started by
    /// MessageServices.SendMessage: its community, subject, the user names of its Participants and
    /// its Posts (PostedByUserId holds the poster's user name).
    /// </summary>
    public class MessangingServiceRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Messaging/GetUserMessages", GetUserMessages);
            routes.Post(RouteTable.ServicePath + "Messaging/SendMessage", SendMessage);
            routes.Post(RouteTable.ServicePath + "Messaging/DeleteUserFromMessages", DeleteUserFromMessages);
        }

        /// <summary>
        /// The user's threads, with the posts of the asked one when the user is in it.
        /// </summary>
        static JsonNode GetUserMessages(RouteRequest request)
        {
            var input = request.Input("MessageChatPost");
            var userName = input.Str("UserName");
            var threads = request.Store.Where("MessageThreads", t => IsIn(t, userName)).ToList();
            var thread = threads.FirstOrDefault(t => Store.Same(t.Str("MessageId"), input.Str("MessageId")));
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["MessageManager"] = Communities.Array(threads.Select(t => (JsonNode)new JsonObject
                    {
                        ["MessageId"] = t.Str("MessageId"),
                        ["CommunityId"] = Communities.Prefix + Communities.Bare(t.Str("CommunityId")),
                        ["Subject"] = t.Str("Subject")
                    })),
                    ["MessagePosts"] = thread?["Posts"]?.DeepClone() ?? new JsonArray()
                }
            };
        }

        /// <summary>
        /// A reply to a thread the user is in.
        /// </summary>
        static JsonNode SendMessage(RouteRequest request)
        {
            var input = request.Input("MessageChatPost");
            var thread = request.Store.Find("MessageThreads", "MessageId", input.Str("MessageId"));
            var userName = input.Str("UserName");
            if (thread == null || !IsIn(thread, userName))
            {
                return new JsonObject { ["Result"] = "Message not found" };
            }
            if (string.IsNullOrWhiteSpace(input.Str("Body")))
            {
                return new JsonObject { ["Result"] = "Please enter message" };
            }
            if (!(thread["Posts"] is JsonArray posts))
            {
                posts = new JsonArray();
                thread["Posts"] = posts;
            }
            posts.Add(Post(request.Store, userName, input.Str("Body")));
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The user leaves the thread.
        /// </summary>
        static JsonNode DeleteUserFromMessages(RouteRequest request)
        {
            var input = request.Input("MessageChatPost");
            var thread = request.Store.Find("MessageThreads", "MessageId", input.Str("MessageId"));
            var participants = thread?["Participants"] as JsonArray;
            var participant = participants?.FirstOrDefault(p => Store.Same(p?.GetValue<string>(), input.Str("UserName")));
            if (participant == null)
            {
                return new JsonObject { ["Result"] = "Message not found" };
            }
            participants.Remove(participant);
            return new JsonObject { ["Result"] = "Success" };
        }

        static bool IsIn(JsonObject thread, string userName)
        {
            return thread.Strings("Participants").Any(p => Store.Same(p, userName));
        }

        public static JsonObject Post(Store store, string userName, string body)
        {
            return new JsonObject
            {
                ["Body"] = body,
                ["DatePosted"] = Communities.Now(),
                ["PostedByName"] = Communities.NameOf(store, userName),
                ["PostedByUserId"] = userName
            };
        }
    }
}
