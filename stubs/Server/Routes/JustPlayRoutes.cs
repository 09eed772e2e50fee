// Backend stand-in: the routes of 004's JustPlayServices (arranged casual games, their players and chat).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Just-play games (JustPlayArrangements): a member arranges a game for a date, invites members
    /// (saved as a named invitation list in JustPlayGroups when a name is given), and players sit in
    /// the accepted list (up to NumberOfPeople) or the overflow list, which only the arranger moves
    /// them between.
    /// </summary>
    public class JustPlayRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            string area = RouteTable.ServicePath + "JustPlay/";
            routes.Post(area + "JustPlayList", JustPlayList);
            routes.Post(area + "GetCreateJustPlayDetails", GetCreateJustPlayDetails);
            routes.Post(area + "AddJustPlayArrangement", AddJustPlayArrangement);
            routes.Post(area + "GetJustPlayDetailsById", GetJustPlayDetailsById);
            routes.Post(area + "MoveToAccepted", MoveToAccepted);
            routes.Post(area + "MoveToOverFlow", MoveToOverFlow);
            routes.Post(area + "PostChat", PostChat);
            routes.Post(area + "CommentChat", CommentChat);
        }

        /// <summary>
        /// The community's coming games (and undated ones) for the member.
        /// </summary>
        static JsonNode JustPlayList(RouteRequest request)
        {
            var input = request.Input("JustPlaySearchInputDetail");
            var store = request.Store;
            var member = Communities.MemberRecord(store, input.Str("UserName"), input.Str("CommunityId"));
            if (member == null)
            {
                return null;
            }
            var arrangements = new JsonArray();
            foreach (var game in store.Where("JustPlayArrangements", g => Communities.Same(g.Str("CommunityId"), input.Str("CommunityId")))
                .Where(g => (ActivityData.Date(g.Str("Date")) ?? DateTime.MaxValue) >= DateTime.Today)
                .OrderBy(g => ActivityData.Date(g.Str("Date")) ?? DateTime.MaxValue))
            {
                arrangements.Add(Arrangement(store, game, member));
            }
            return new JsonObject
            {
                ["MemberId"] = member.Str("MemberId"),
                ["MemberName"] = member.Str("Name"),
                ["QuickPlayString"] = Communities.Find(store, input.Str("CommunityId"))?.Str("QuickPlayString") ?? "Just play",
                ["Arrangements"] = arrangements,
                ["AllArrangements"] = arrangements.DeepClone(),
                ["Errors"] = new JsonArray()
            };
        }

        /// <summary>
        /// The arrange form: the member groups to invite from and the member's saved invitation
        /// lists.
        /// </summary>
        static JsonNode GetCreateJustPlayDetails(RouteRequest request)
        {
            var input = request.Input("CreateJustPlayInput");
            var store = request.Store;
            var member = Communities.MemberRecord(store, input.Str("UserName"), input.Str("CommunityId"));
            var view = new JsonObject { ["Errors"] = new JsonArray(), ["Groups"] = new JsonArray() };
            if (member == null)
            {
                view["Errors"].AsArray().Add("You are not a member of this community");
                return new JsonObject { ["CreateJustPlayView"] = view };
            }
            var community = Communities.Find(store, input.Str("CommunityId"));
            var everyone = store.Where("Members", m => Communities.Same(m.Str("CommunityId"), input.Str("CommunityId")) && !Store.Same(m.Str("MemberId"), member.Str("MemberId")));
            view["Groups"].AsArray().Add(Group("All members", everyone));
            var saved = store.Where("JustPlayGroups", g => Communities.Same(g.Str("CommunityId"), input.Str("CommunityId")) && Store.Same(g.Str("OwnerId"), member.Str("MemberId"))).ToList();
            foreach (var group in saved)
            {
                view["Groups"].AsArray().Add(Group(group.Str("Name"), group.Strings("MemberIds").Select(id => ActivityData.Member(store, id)).Where(m => m != null)));
            }
            view["JustPlayGroups"] = ActivityData.Array(saved.Select(g => g.Str("Name")));
            view["DefaultLocation"] = community?.Str("DefaultLocation");
            view["HideDescriptionForQP"] = member.Bool("HideDescriptionForQP");
            return new JsonObject { ["CreateJustPlayView"] = view };
        }

        static JsonObject Group(string name, IEnumerable<JsonObject> members)
        {
            var list = new JsonArray();
            foreach (var m in members)
            {
                list.Add(new JsonObject { ["Name"] = m.Str("Name"), ["MemberId"] = m.Str("MemberId") });
            }
            return new JsonObject { ["Name"] = name, ["Members"] = list };
        }

        /// <summary>
        /// A new game: a coming date, someone invited and a number of players; the arranger plays.
        /// </summary>
        static JsonNode AddJustPlayArrangement(RouteRequest request)
        {
            var input = request.Input("JustPlayArrangementInputDetail");
            var store = request.Store;
            var member = Communities.MemberRecord(store, input.Str("UserName"), input.Str("RavenId"));
            DateTime.TryParseExact(input.Str("Date") ?? string.Empty, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date);
            var invited = input.Strings("invited").Where(id => Communities.Same(ActivityData.Member(store, id)?.Str("CommunityId"), input.Str("RavenId"))).ToList();
            string refusal = member == null ? "You are not a member of this community"
                : date == default ? "Choose the date of the game"
                : date < DateTime.Today ? "The game cannot be in the past"
                : invited.Count == 0 ? "Invite at least one member"
                : input.Int("NumberOfPeople") < 2 ? "A game needs at least two people" : null;
            if (refusal != null)
            {
                return new JsonObject { ["Result"] = refusal };
            }
            var groupName = input.Str("groupName");
            if (!string.IsNullOrWhiteSpace(groupName) && !store.Where("JustPlayGroups", g => Store.Same(g.Str("OwnerId"), member.Str("MemberId")) && Store.Same(g.Str("Name"), groupName)).Any())
            {
                store.Insert("JustPlayGroups", new JsonObject { ["Id"] = store.NewId("justplaygroups"), ["CommunityId"] = member.Str("CommunityId"), ["OwnerId"] = member.Str("MemberId"), ["Name"] = groupName, ["MemberIds"] = ActivityData.Array(invited) });
            }
            store.Insert("JustPlayArrangements", new JsonObject
            {
                ["JustPlayId"] = store.NewId("justplays"),
                ["CommunityId"] = member.Str("CommunityId"),
                ["ArrangerId"] = member.Str("MemberId"),
                ["Group"] = groupName,
                ["Notes"] = input.Str("Notes"),
                ["Date"] = ActivityData.Iso(date),
                ["Time"] = input.Str("Time"),
                ["Location"] = input.Str("Location"),
                ["LocationNonMap"] = input.Str("LocationNonMap"),
                ["NumberOfPeople"] = input.Int("NumberOfPeople"),
                ["WithPreferenceList"] = input.Bool("HasPerferenceLists"),
                ["Invited"] = ActivityData.Array(invited),
                ["InterestedMembers"] = new JsonArray(member.Str("MemberId")),
                ["OverflowMembers"] = new JsonArray(),
                ["Url"] = input.Str("Url")
            });
            return new JsonObject { ["Result"] = "Success" };
        }

        static JsonNode GetJustPlayDetailsById(RouteRequest request)
        {
            var input = request.Input("GetJustPlayInput");
            var store = request.Store;
            var game = store.Find("JustPlayArrangements", "JustPlayId", input.Str("JustPlayId"));
            var member = Communities.MemberRecord(store, input.Str("UserName"), input.Str("CommunityId"));
            if (game == null || member == null || !Communities.Same(game.Str("CommunityId"), member.Str("CommunityId")))
            {
                return new JsonObject { ["Errors"] = new JsonArray(game == null ? "This game could not be found" : "You are not a member of this community") };
            }
            var community = Communities.Find(store, game.Str("CommunityId"));
            return new JsonObject
            {
                ["Id"] = Communities.Bare(game.Str("CommunityId")),
                ["Name"] = community?.Str("Name"),
                ["MemberId"] = member.Str("MemberId"),
                ["MemberName"] = member.Str("Name"),
                ["QuickPlayNoun"] = community?.Str("QuickPlayString") ?? "Just play",
                ["Arrangement"] = Arrangement(store, game, member),
                ["Errors"] = new JsonArray()
            };
        }

        static JsonNode MoveToAccepted(RouteRequest request)
        {
            return Move(request, "OverflowMembers", "InterestedMembers");
        }

        static JsonNode MoveToOverFlow(RouteRequest request)
        {
            return Move(request, "InterestedMembers", "OverflowMembers");
        }

        /// <summary>
        /// The arranger moves players from one list to the other; the accepted list holds at most
        /// NumberOfPeople.
        /// </summary>
        static JsonNode Move(RouteRequest request, string from, string to)
        {
            var input = request.Input("MemberInput");
            var store = request.Store;
            var game = store.Find("JustPlayArrangements", "JustPlayId", input.Str("JustPlayId"));
            var member = Communities.MemberRecord(store, input.Str("UserName"), input.Str("CommunityId"));
            var players = input.Strings("PlayerIds").ToList();
            string refusal = game == null ? "This game could not be found"
                : member == null || !Store.Same(game.Str("ArrangerId"), member.Str("MemberId")) ? "Only the arranger can move players"
                : players.Any(id => !ActivityData.Contains(ActivityData.List(game, from), id)) ? "A chosen player is not in that list"
                : to == "InterestedMembers" && ActivityData.List(game, to).Count + players.Count > game.Int("NumberOfPeople") ? "The game has only " + game.Int("NumberOfPeople") + " places" : null;
            if (refusal != null)
            {
                return new JsonObject { ["Result"] = refusal };
            }
            foreach (var id in players)
            {
                ActivityData.Remove(ActivityData.List(game, from), id);
                ActivityData.List(game, to).Add(id);
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        static JsonNode PostChat(RouteRequest request)
        {
            var input = request.Input("JustPlayChatPostDetail");
            var store = request.Store;
            var game = store.Find("JustPlayArrangements", "JustPlayId", input.Str("JustPlayId"));
            var member = game == null ? null : Communities.MemberRecord(store, input.Str("UserName"), game.Str("CommunityId"));
            if (game == null || member == null || string.IsNullOrWhiteSpace(input.Str("Body")))
            {
                return new JsonObject { ["Result"] = game == null ? "This game could not be found" : member == null ? "You are not a member of this community" : "Write a message first" };
            }
            ActivityData.List(game, "Chats").Add(GroupPlayRoutes.Chat(store, input, member));
            return new JsonObject { ["Result"] = "Success" };
        }

        static JsonNode CommentChat(RouteRequest request)
        {
            var input = request.Input("JustPlayCommentPostDetail");
            var store = request.Store;
            var game = store.Find("JustPlayArrangements", "JustPlayId", input.Str("JustPlayId"));
            var chat = game == null ? null : ActivityData.List(game, "Chats").OfType<JsonObject>().FirstOrDefault(c => Store.Same(c.Str("ChatId"), input.Str("ChatId")));
            var member = game == null ? null : Communities.MemberRecord(store, input.Str("UserName"), game.Str("CommunityId"));
            if (chat == null || member == null || string.IsNullOrWhiteSpace(input.Str("Body")))
            {
                return new JsonObject { ["Result"] = chat == null ? "This chat could not be found" : member == null ? "You are not a member of this community" : "Write a message first" };
            }
            ActivityData.List(chat, "Comments").Add(GroupPlayRoutes.Chat(store, input, member));
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// A game as the app's JustPlayArrangement.
        /// </summary>
        static JsonObject Arrangement(Store store, JsonObject game, JsonObject viewer)
        {
            JsonArray Players(string list)
            {
                var players = new JsonArray();
                foreach (var m in ActivityData.List(game, list).Select(v => ActivityData.Member(store, v.GetValue<string>())).Where(m => m != null))
                {
                    players.Add(new JsonObject { ["Id"] = m.Str("MemberId"), ["Name"] = m.Str("Name"), ["Username"] = m.Str("UserName"), ["CommunityId"] = m.Str("CommunityId") });
                }
                return players;
            }
            var preference = new JsonArray();
            int order = 1;
            foreach (var id in ActivityData.List(game, "Invited").Select(v => v.GetValue<string>()))
            {
                preference.Add(new JsonObject
                {
                    ["Order"] = order++,
                    ["MemberId"] = id,
                    ["Name"] = ActivityData.Name(store, id),
                    ["Attending"] = ActivityData.Contains(ActivityData.List(game, "InterestedMembers"), id) ? true : null,
                    ["Notified"] = !game.Bool("WithPreferenceList") || order - 1 < game.Int("NumberOfPeople")
                });
            }
            var arranger = ActivityData.Member(store, game.Str("ArrangerId"));
            var involved = ActivityData.List(game, "Invited").Concat(ActivityData.List(game, "InterestedMembers")).Concat(ActivityData.List(game, "OverflowMembers"))
                .Any(v => Store.Same(v.GetValue<string>(), viewer.Str("MemberId")));
            return new JsonObject
            {
                ["JustPlayId"] = game.Str("JustPlayId"),
                ["Arranger"] = new JsonObject { ["Id"] = arranger?.Str("MemberId"), ["Name"] = arranger?.Str("Name") },
                ["Group"] = game.Str("Group"),
                ["Notes"] = game.Str("Notes"),
                ["InterestedMembers"] = Players("InterestedMembers"),
                ["OverflowMembers"] = Players("OverflowMembers"),
                ["Date"] = game.Str("Date"),
                ["Time"] = game.Str("Time"),
                ["Location"] = game.Str("Location"),
                ["LocationNonMap"] = game.Str("LocationNonMap"),
                ["NumberOfPeople"] = game.Int("NumberOfPeople"),
                ["WithPreferenceList"] = game.Bool("WithPreferenceList"),
                ["PreferenceList"] = preference,
                ["ChatPosts"] = ActivityData.List(game, "Chats").DeepClone(),
                ["IsViewer"] = !involved && !Store.Same(game.Str("ArrangerId"), viewer.Str("MemberId")),
                ["Url"] = game.Str("Url")
            };
        }
    }
}
