// Backend stand-in: the routes of 004's TeamPlayServices.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Team play: a team manager ("TeamManagers") runs its team's matches ("TeamPlays", one per
    /// fixture and team) with the players' availability lists and the match chat.
    /// </summary>
    public class TeamPlayServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            var area = RouteTable.ServicePath + "TeamPlay/";
            routes.Post(area + "GetEditTeamPlayManagerDetails", GetEditTeamPlayManagerDetails);
            routes.Post(area + "GetTeamPlayDetailsForDate_V1", GetTeamPlayDetailsForDate);
            routes.Post(area + "UpdateTeamPlayPlayerAvailable", UpdateTeamPlayPlayerAvailable);
            routes.Post(area + "PostChat", PostChat);
            routes.Post(area + "CommentChat", CommentChat);
        }

        static readonly string[] Lists = { "Selected", "Reserved", "Available", "NotAvailable" };

        static JsonNode GetEditTeamPlayManagerDetails(RouteRequest request)
        {
            var body = request.Body;
            var manager = FindId(request.Store, "TeamManagers", "Id", body.Str("TeamManagerId"));
            if (manager == null || !SameId(manager.Str("CommunityId"), body.Str("CommunityId")))
            {
                return Reply("GetEditTeamPlayManagerDetails", new JsonObject { ["Errors"] = new JsonArray("Team manager not found") });
            }
            var member = CurrentMember(request.Store, body.Str("Username"), manager.Str("CommunityId"));
            var captain = IsCaptain(Team(request.Store, manager.Str("TeamId")), member?.Str("MemberId"));
            return Reply("GetEditTeamPlayManagerDetails", new JsonObject
            {
                ["Id"] = Tail(manager.Str("CommunityId")),
                ["Name"] = Community(request.Store, manager.Str("CommunityId"))?.Str("Name"),
                ["IsUserAdministrator"] = captain,
                ["CanEdit"] = captain,
                ["Input"] = new JsonObject
                {
                    ["TeamManagerId"] = manager.Str("Id"),
                    ["Name"] = manager.Str("Name"),
                    ["Description"] = manager.Str("Description"),
                    ["IsActive"] = true
                },
                ["Errors"] = new JsonArray()
            });
        }

        static JsonArray Pictures(Store store, JsonObject play, string list)
        {
            var ids = list == null ? Team(store, play.Str("TeamId"))?.Strings("Members") ?? Enumerable.Empty<string>() : play.Strings(list);
            return Array(ids.Select(id => (JsonNode)new JsonObject { ["Id"] = id, ["Name"] = MemberName(store, id) }));
        }

        /// <summary>
        /// One team play (MatchId is its id): the squad by availability, the opponent and the chat.
        /// </summary>
        static JsonNode GetTeamPlayDetailsForDate(RouteRequest request)
        {
            var body = request.Body;
            var store = request.Store;
            var play = FindId(store, "TeamPlays", "Id", body.Str("MatchId"));
            var fixture = play == null ? null : FindId(store, "Fixtures", "MatchId", play.Str("FixtureId"));
            if (play == null || fixture == null)
            {
                return Reply("GetTeamPlayDetailsForDate_V1", null);
            }
            var team = Team(store, play.Str("TeamId"));
            var isAway = SameId(fixture.Str("AwayTeamId"), play.Str("TeamId"));
            var member = CurrentMember(store, body.Str("Username"), fixture.Str("CommunityId"));
            var manager = FindId(store, "TeamManagers", "Id", play.Str("TeamManagerId"));
            return Reply("GetTeamPlayDetailsForDate_V1", new JsonObject
            {
                ["Id"] = play.Str("Id"),
                ["teamPlayId"] = play.Str("TeamManagerId"),
                ["TeamManagerName"] = manager?.Str("Name"),
                ["MatchDate"] = fixture.Str("PlayedOn"),
                ["IsAway"] = isAway,
                ["Against"] = TeamName(store, isAway ? fixture.Str("HomeTeamId") : fixture.Str("AwayTeamId")),
                ["MatchDescription"] = fixture.Str("ActivityName"),
                ["MaxPlayers"] = play.Int("MaxPlayers"),
                ["CanEdit"] = IsCaptain(team, member?.Str("MemberId")),
                ["MembersWithProfilePic"] = Pictures(store, play, null),
                ["availableMembersWithProfilePic"] = Pictures(store, play, "Available"),
                ["notAvailableMembersWithProfilePic"] = Pictures(store, play, "NotAvailable"),
                ["selectedMembersWithProfilePic"] = Pictures(store, play, "Selected"),
                ["reservedMembersWithProfilePic"] = Pictures(store, play, "Reserved"),
                ["chatPosts"] = play["Chat"]?.DeepClone() ?? new JsonArray()
            });
        }

        /// <summary>
        /// Moves the players between the availability lists. A player changes their own
        /// availability; selecting and reserving players is for the team's captains.
        /// </summary>
        static JsonNode UpdateTeamPlayPlayerAvailable(RouteRequest request)
        {
            var input = request.Input("MovePlayers");
            var store = request.Store;
            var play = FindId(store, "TeamPlays", "Id", input.Str("GroupPlayId"));
            var team = play == null ? null : Team(store, play.Str("TeamId"));
            if (team == null)
            {
                return Reply("UpdateTeamPlayPlayerAvailable", "Match not found");
            }
            var member = CurrentMember(store, input.Str("Username"), team.Str("CommunityId"));
            var players = input.Strings("AvailablePlayers").ToList();
            string target;
            switch ((input.Str("ActionType") ?? string.Empty).ToLowerInvariant())
            {
                case "makeavailable":
                case "makeavailablefromunavailable":
                case "unselectplayers":
                    target = "Available";
                    break;
                case "notavailable":
                    target = "NotAvailable";
                    break;
                case "selectplayers":
                    target = "Selected";
                    break;
                case "reserveplayers":
                    target = "Reserved";
                    break;
                case "makeunavailable":
                case "removefromreserve":
                    target = null;
                    break;
                default:
                    return Reply("UpdateTeamPlayPlayerAvailable", "Unknown action");
            }
            var captain = IsCaptain(team, member?.Str("MemberId"));
            var ownOnly = players.All(id => SameId(id, member?.Str("MemberId")));
            if (players.Count == 0 || players.Any(id => !InTeam(team, id)))
            {
                return Reply("UpdateTeamPlayPlayerAvailable", "Players must be members of the team");
            }
            if (!captain && (!ownOnly || target == "Selected" || target == "Reserved"))
            {
                return Reply("UpdateTeamPlayPlayerAvailable", "Only a captain can change other players");
            }
            foreach (var list in Lists)
            {
                play[list] = Strings(play.Strings(list).Where(id => !players.Any(p => SameId(p, id))).ToList());
            }
            if (target != null)
            {
                play[target] = Strings(play.Strings(target).Concat(players).ToList());
            }
            return Reply("UpdateTeamPlayPlayerAvailable", "Success");
        }

        static JsonObject PlayFor(RouteRequest request, JsonNode input, out JsonObject member)
        {
            var play = FindId(request.Store, "TeamPlays", "Id", input.Str("MatchId"));
            var team = play == null ? null : Team(request.Store, play.Str("TeamId"));
            member = team == null ? null : CurrentMember(request.Store, input.Str("UserName"), team.Str("CommunityId"));
            return member != null && InTeam(team, member.Str("MemberId")) ? play : null;
        }

        /// <summary>
        /// A team member posts to the match chat.
        /// </summary>
        static JsonNode PostChat(RouteRequest request)
        {
            var input = request.Input("TeamPlayChatPostDetail");
            var play = PlayFor(request, input, out var member);
            if (play == null)
            {
                return Reply("PostChat", "Only the team's players can post to this match");
            }
            if (string.IsNullOrWhiteSpace(input.Str("Body")))
            {
                return Reply("PostChat", "Please enter a message");
            }
            if (!(play["Chat"] is JsonArray chat))
            {
                chat = new JsonArray();
                play["Chat"] = chat;
            }
            chat.Add(new JsonObject
            {
                ["ChatId"] = request.Store.NewId("chats"),
                ["DatePosted"] = Iso(DateTime.Now),
                ["Body"] = input.Str("Body"),
                ["PostedBy"] = member.Str("Name"),
                ["Recipients"] = Strings(input.Strings("NameList")),
                ["Comments"] = new JsonArray()
            });
            return Reply("PostChat", "Success");
        }

        /// <summary>
        /// A team member comments on a chat post (ChatId).
        /// </summary>
        static JsonNode CommentChat(RouteRequest request)
        {
            var input = request.Input("TeamPlayCommentPostDetail");
            var play = PlayFor(request, input, out var member);
            var post = (play?["Chat"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(c => Store.Same(c.Str("ChatId"), input.Str("ChatId")));
            if (post == null)
            {
                return Reply("CommentChat", "Message not found");
            }
            if (string.IsNullOrWhiteSpace(input.Str("Body")))
            {
                return Reply("CommentChat", "Please enter a comment");
            }
            post["Comments"].AsArray().Add(new JsonObject
            {
                ["Body"] = input.Str("Body"),
                ["PostedBy"] = member.Str("Name"),
                ["DatePosted"] = Iso(DateTime.Now)
            });
            return Reply("CommentChat", "Success");
        }
    }
}
