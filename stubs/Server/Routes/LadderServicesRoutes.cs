// Backend stand-in: the routes of 004's LadderServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Ladders ("Ladders": the starting order of participants, the matches played, the challenge
    /// span and free challenges). The current order is the starting order replayed through the
    /// matches, so deleting a match undoes its moves.
    /// </summary>
    public class LadderServicesRoutes : IRoutes
    {
        const int MatchPageSize = 10;

        public void Add(RouteTable routes)
        {
            var area = RouteTable.ServicePath + "Ladder/";
            routes.Post(area + "GetLadderList", GetLadderList);
            routes.Post(area + "GetLadderDetails", GetLadderDetails);
            routes.Post(area + "SaveMatch", SaveMatch);
            routes.Post(area + "DeleteMatch", DeleteMatch);
        }

        /// <summary>
        /// A challenge reaches at most ChallengeSpan places up; further up it spends one of the
        /// challenger's free challenges. A challenger who wins takes the loser's place and the
        /// participants between move down one. Returns the reason when a match breaks the rules.
        /// </summary>
        static string Play(List<string> order, JsonObject ladder, JsonObject match, Dictionary<string, int> freeUsed)
        {
            var one = order.FindIndex(p => SameId(p, match.Str("ParticipantOne")));
            var two = order.FindIndex(p => SameId(p, match.Str("ParticipantTwo")));
            if (one < 0 || two < 0 || one == two)
            {
                return "Both participants must be on the ladder";
            }
            var higher = Math.Min(one, two);
            var challenger = order[Math.Max(one, two)];
            if (Math.Abs(one - two) > ladder.Int("ChallengeSpan"))
            {
                freeUsed.TryGetValue(challenger, out var used);
                if (used >= ladder.Int("FreeChallenges"))
                {
                    return "Sorry, the participant at position " + (Math.Max(one, two) + 1) + " does not have enough free challenges to challenge this participant";
                }
                freeUsed[challenger] = used + 1;
            }
            if (SameId(match.Str("Winner"), challenger))
            {
                order.Remove(challenger);
                order.Insert(higher, challenger);
            }
            return null;
        }

        static List<string> Order(JsonObject ladder, out Dictionary<string, int> freeUsed)
        {
            var order = ladder.Strings("StartingOrder").ToList();
            freeUsed = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (var match in ladder["Matches"].AsArray().OfType<JsonObject>())
            {
                Play(order, ladder, match, freeUsed);
            }
            return order;
        }

        static JsonNode GetLadderList(RouteRequest request)
        {
            var body = request.Body;
            var store = request.Store;
            var ladders = store.Where("Ladders", l => SameId(l.Str("CommunityId"), body.Str("CommunityId"))).ToList();
            var member = CurrentMember(store, body.Str("Username"), body.Str("CommunityId"));
            JsonNode Item(JsonObject ladder)
            {
                var order = Order(ladder, out _);
                var rank = order.FindIndex(p => SameId(p, member?.Str("MemberId"))) + 1;
                return new JsonObject
                {
                    ["LadderId"] = ladder.Str("LadderId"),
                    ["Name"] = ladder.Str("Name"),
                    ["TeamType"] = ladder.Str("TeamType"),
                    ["CurrentLeader"] = order.Count > 0 ? MemberName(store, order[0]) : null,
                    ["NumberOfParticipants"] = order.Count,
                    ["LadderRank"] = rank,
                    ["IAmParticipant"] = rank > 0 ? "true" : "false",
                    ["Participants"] = Strings(order.Select(p => MemberName(store, p))),
                    ["LadderState"] = ladder.Str("State"),
                    ["IsFavorite"] = IsFavourite(store, body.Str("Username"), ladder.Str("LadderId"))
                };
            }
            return Reply("GetLadderList", new JsonObject
            {
                ["CurrentLadders"] = Array(ladders.Where(l => !IsFinished(l)).Select(Item)),
                ["PastLadders"] = Array(ladders.Where(IsFinished).Select(Item)),
                ["HasUpgradedFeature"] = HasUpgradedFeature(store, body.Str("CommunityId")),
                ["FreeInstanceIds"] = FreeInstanceIds(ladders, "LadderId")
            });
        }

        static string Score(JsonObject match)
        {
            var one = Scores(match, "ParticipantOneSet");
            var two = Scores(match, "ParticipantTwoSet");
            return string.Join(", ", one.Zip(two, (a, b) => a.ToString(CultureInfo.InvariantCulture) + "-" + b.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// One ladder: the positions with each participant's free challenges left and a page of
        /// the matches, latest first.
        /// </summary>
        static JsonNode GetLadderDetails(RouteRequest request)
        {
            var input = request.Input("DisplayLadderDetail");
            var store = request.Store;
            var ladder = FindId(store, "Ladders", "LadderId", input.Str("Id"));
            if (ladder == null)
            {
                return Reply("GetLadderDetails", new JsonObject { ["Errors"] = new JsonArray("Ladder not found") });
            }
            var member = CurrentMember(store, input.Str("CurrentUser"), ladder.Str("CommunityId"));
            var memberId = member?.Str("MemberId");
            var order = Order(ladder, out var freeUsed);
            var matches = ladder["Matches"].AsArray().OfType<JsonObject>().ToList();
            var pageNumber = Math.Max(input.Int("PageNum"), 1);
            var rows = order.Select((p, i) =>
            {
                freeUsed.TryGetValue(p, out var used);
                var last = matches.Where(m => SameId(m.Str("ParticipantOne"), p) || SameId(m.Str("ParticipantTwo"), p)).Select(m => Date(m, "PlayedOn")).Max();
                return (JsonNode)new JsonObject
                {
                    ["ParticipantId"] = p,
                    ["Position"] = i + 1,
                    ["TeamString"] = MemberName(store, p),
                    ["Team"] = new JsonArray(new JsonObject { ["Id"] = p, ["Name"] = MemberName(store, p) }),
                    ["ContainsCurrentUser"] = SameId(p, memberId),
                    ["ChallengesRemaining"] = Math.Max(ladder.Int("FreeChallenges") - used, 0),
                    ["LastPlayed"] = last.HasValue ? Iso(last.Value) : null
                };
            });
            var page = matches.AsEnumerable().Reverse().Skip((pageNumber - 1) * MatchPageSize).Take(MatchPageSize);
            var view = new JsonObject
            {
                ["Id"] = Tail(ladder.Str("CommunityId")),
                ["Name"] = Community(store, ladder.Str("CommunityId"))?.Str("Name"),
                ["LadderId"] = ladder.Str("LadderId"),
                ["LadderName"] = ladder.Str("Name"),
                ["LadderDescription"] = ladder.Str("Description"),
                ["StartDate"] = ladder.Str("StartDate"),
                ["EndDate"] = ladder.Str("EndDate"),
                ["LadderState"] = ladder.Str("State"),
                ["TeamType"] = ladder.Str("TeamType"),
                ["NumberOfMRU"] = ladder.Int("NumberOfMRU"),
                ["IsSingleMRUSport"] = ladder.Int("NumberOfMRU") == 1,
                ["MRU"] = ladder.Str("MRU"),
                ["MRUPlural"] = ladder.Str("MRUPlural"),
                ["PlayerTerm"] = "Player",
                ["PlayerTermPlural"] = "Players",
                ["WinningHasMorePoints"] = true,
                ["ChallengeSpan"] = ladder.Int("ChallengeSpan"),
                ["FreeChallenges"] = ladder.Int("FreeChallenges"),
                ["Ladder"] = Array(rows),
                ["Matches"] = Array(page.Select(m => (JsonNode)new JsonObject
                {
                    ["MatchId"] = m.Str("MatchId"),
                    ["ParticipantOne"] = MemberName(store, m.Str("ParticipantOne")),
                    ["ParticipantTwo"] = MemberName(store, m.Str("ParticipantTwo")),
                    ["IsParticipantOneWinner"] = SameId(m.Str("Winner"), m.Str("ParticipantOne")),
                    ["IsParticipantTwoWinner"] = SameId(m.Str("Winner"), m.Str("ParticipantTwo")),
                    ["PlayedOn"] = m.Str("PlayedOn"),
                    ["Score"] = Score(m),
                    ["Notes"] = m.Str("Notes")
                })),
                ["MatchCount"] = matches.Count,
                ["PageNumber"] = pageNumber,
                ["IsUserMember"] = member != null,
                ["IsUserAdministrator"] = IsOrganiser(ladder, member),
                ["CurrentUserCanEditMatch"] = IsOrganiser(ladder, member) || order.Any(p => SameId(p, memberId)),
                ["IsFavourite"] = IsFavourite(store, input.Str("CurrentUser"), ladder.Str("LadderId")),
                ["Settings"] = Settings(),
                ["Errors"] = new JsonArray()
            };
            AddSignupSheet(store, view, ladder.Str("LadderId"), member);
            return Reply("GetLadderDetails", view);
        }

        /// <summary>
        /// A participant (or an organiser) enters a match between two ladder participants; the
        /// winner is the side that took more sets. The challenge rules then move the positions.
        /// </summary>
        static JsonNode SaveMatch(RouteRequest request)
        {
            var input = request.Input("LadderMatchInput");
            var store = request.Store;
            var ladder = FindId(store, "Ladders", "LadderId", input.Str("LadderId"));
            if (ladder == null)
            {
                return Reply("SaveMatch", "Ladder not found");
            }
            var member = CurrentMember(store, input.Str("CurrentUser"), ladder.Str("CommunityId"));
            var one = input.Str("ParticipantOne");
            var two = input.Str("ParticipantTwo");
            if (!IsOrganiser(ladder, member) && !SameId(one, member?.Str("MemberId")) && !SameId(two, member?.Str("MemberId")))
            {
                return Reply("SaveMatch", "Only the players or an organiser can enter this match");
            }
            var sets = Scores(input, "ParticipantOneSet").Zip(Scores(input, "ParticipantTwoSet"), (a, b) => Math.Sign(a - b)).ToList();
            if (sets.Count == 0 || sets.Sum() == 0)
            {
                return Reply("SaveMatch", "Please enter the scores of a match with a winner");
            }
            var day = ParseDay(input.Str("PlayedOn"));
            var match = new JsonObject
            {
                ["MatchId"] = store.NewId("laddermatches"),
                ["ParticipantOne"] = one,
                ["ParticipantTwo"] = two,
                ["ParticipantOneSet"] = input["ParticipantOneSet"]?.DeepClone(),
                ["ParticipantTwoSet"] = input["ParticipantTwoSet"]?.DeepClone(),
                ["Winner"] = sets.Sum() > 0 ? one : two,
                ["PlayedOn"] = day.HasValue ? Iso(day.Value) : Iso(DateTime.Today),
                ["Notes"] = input.Str("Notes")
            };
            var order = Order(ladder, out var freeUsed);
            var refused = Play(order, ladder, match, freeUsed);
            if (refused != null)
            {
                return Reply("SaveMatch", refused);
            }
            ladder["Matches"].AsArray().Add(match);
            return Reply("SaveMatch", "Success");
        }

        /// <summary>
        /// An organiser or a player of the match deletes it; the positions are replayed without it.
        /// </summary>
        static JsonNode DeleteMatch(RouteRequest request)
        {
            var input = request.Input("DeleteLadderMatchInputModel");
            var ladder = FindId(request.Store, "Ladders", "LadderId", input.Str("LadderId"));
            var matches = ladder?["Matches"].AsArray();
            var match = matches?.OfType<JsonObject>().FirstOrDefault(m => SameId(m.Str("MatchId"), input.Str("LadderMatchId")));
            if (match == null)
            {
                return Reply("DeleteMatch", "Match not found");
            }
            var member = CurrentMember(request.Store, input.Str("CurrentUser"), ladder.Str("CommunityId"));
            if (!IsOrganiser(ladder, member) && !SameId(match.Str("ParticipantOne"), member?.Str("MemberId")) && !SameId(match.Str("ParticipantTwo"), member?.Str("MemberId")))
            {
                return Reply("DeleteMatch", "Only the players or an organiser can delete this match");
            }
            matches.Remove(match);
            return Reply("DeleteMatch", "Success");
        }
    }
}
