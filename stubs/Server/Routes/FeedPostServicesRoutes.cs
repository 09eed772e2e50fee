// Backend stand-in: the routes of 001's FeedPostServices (the home feed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The home feed: the posts ("FeedPosts") of the communities the user is a member of, and
    /// app-wide posts (no CommunityId), newest first, ten a page; read marks in "FeedReads".
    /// </summary>
    public class FeedPostServicesRoutes : IRoutes
    {
        const int PageSize = 10;

        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "FeedPost/GetPostByUser", GetPostByUser);
            routes.Post(RouteTable.ServicePath + "FeedPost/UpdateUsersUnReadFeedCount", UpdateUsersUnReadFeedCount);
            routes.Post(RouteTable.ServicePath + "FeedPost/UsersFeedSubscriptionUpdate", UsersFeedSubscriptionUpdate);
        }

        static JsonNode GetPostByUser(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var user = UserServicesRoutes.User(request.Store, input.Str("Username"));
            if (user == null)
            {
                return Result(new JsonObject { ["Errors"] = new JsonArray("User not found") });
            }
            var memberships = Memberships(request.Store, user);
            var posts = Feed(request.Store, user, memberships);
            var pageSize = input.Int("PageSize") > 0 ? input.Int("PageSize") : PageSize;
            var page = new JsonArray();
            foreach (var post in posts.Skip(Math.Max(input.Int("PageNumber") - 1, 0) * pageSize).Take(pageSize))
            {
                var view = post.DeepClone().AsObject();
                view["IsRead"] = IsRead(request.Store, user, post);
                page.Add(view);
            }
            return Result(new JsonObject
            {
                ["Posts"] = page,
                ["FeedUnreadCount"] = posts.Count(p => !IsRead(request.Store, user, p)),
                ["hasCommunities"] = memberships.Count > 0,
                ["UserId"] = user.Str("UserId"),
                ["MemberId"] = memberships.FirstOrDefault()?.Str("MemberId"),
                ["IsAppleHealthTrackerConnected"] = user.Bool("IsAppleHealthTrackerConnected"),
                ["TrackerActivities"] = new JsonArray(),
                ["Errors"] = new JsonArray()
            });
        }

        /// <summary>
        /// Keeps the user's unread count (the login result reports it).
        /// </summary>
        static JsonNode UpdateUsersUnReadFeedCount(RouteRequest request)
        {
            var input = request.Input("DisplayFeedInput");
            var user = UserServicesRoutes.User(request.Store, input.Str("UserName"));
            if (user == null)
            {
                return Result("User not found");
            }
            // Kept as a double: the store's readers (Num, Int) read numbers as doubles.
            user["UnreadNotification"] = (double)Feed(request.Store, user, Memberships(request.Store, user)).Count(p => !IsRead(request.Store, user, p));
            return Result("Success");
        }

        static JsonNode UsersFeedSubscriptionUpdate(RouteRequest request)
        {
            var input = request.Input("DisplayFeedInput");
            var user = UserServicesRoutes.User(request.Store, input.Str("UserName"));
            if (user == null)
            {
                return Result("User not found");
            }
            foreach (var feedId in input.Strings("FeedIds").Where(id => !string.IsNullOrEmpty(id)).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (request.Store.Where("FeedPosts", p => Store.Same(p.Str("FeedId") ?? p.Str("Id"), feedId)).Any() && !request.Store.Where("FeedReads", r => Store.Same(r.Str("UserName"), user.Str("UserName")) && Store.Same(r.Str("FeedId"), feedId)).Any())
                {
                    request.Store.Insert("FeedReads", new JsonObject { ["UserName"] = user.Str("UserName"), ["FeedId"] = feedId });
                }
            }
            return Result("Success");
        }

        static List<JsonObject> Memberships(Store store, JsonObject user)
        {
            return store.Where("Members", m => Store.Same(m.Str("UserName"), user.Str("UserName"))).ToList();
        }

        static List<JsonObject> Feed(Store store, JsonObject user, List<JsonObject> memberships)
        {
            return store.Where("FeedPosts", p => string.IsNullOrEmpty(p.Str("CommunityId")) || memberships.Any(m => Communities.Same(m.Str("CommunityId"), p.Str("CommunityId"))))
                .OrderByDescending(p => p.Str("CreatedDate"), StringComparer.Ordinal)
                .ToList();
        }

        static bool IsRead(Store store, JsonObject user, JsonObject post)
        {
            var feedId = post.Str("FeedId") ?? post.Str("Id");
            return store.Where("FeedReads", r => Store.Same(r.Str("UserName"), user.Str("UserName")) && Store.Same(r.Str("FeedId"), feedId)).Any();
        }

        static JsonObject Result(JsonNode value)
        {
            return new JsonObject { ["Result"] = value };
        }
    }
}
