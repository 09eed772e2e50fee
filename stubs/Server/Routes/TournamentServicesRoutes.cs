// Backend stand-in: the routes of 004's TournamentServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Knockout tournaments ("Tournaments": rounds of fixture ids). Each round's match m feeds match
    /// m / 2 of the next round, the even match the home side; a saved result moves the winner on.
    /// </summary>
    public class TournamentServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            var area = RouteTable.ServicePath + "Tournament/";
            routes.Post(area + "GetTournamentList", GetTournamentList);
            routes.Post(area + "GetTournamentDetails", r => Reply("GetTournamentDetails", Details(r.Store, r.Input("DisplayTournamentDetail"))));
            routes.Post(area + "GetTournamentDetailsWithFixtures", r => Reply("GetTournamentDetailsWithFixtures", new JsonObject { ["DisplayTournamentData"] = Details(r.Store, r.Input("DisplayTournamentDetail")) }));
            routes.Post(area + "SetRoundDate", SetRoundDate);
            routes.Post(area + "SaveMatchWithMatchCard", SaveMatchWithMatchCard);
        }

        static IEnumerable<JsonObject> Rounds(JsonObject tournament)
        {
            return tournament["Rounds"].AsArray().OfType<JsonObject>();
        }

        static IEnumerable<string> Participants(Store store, JsonObject tournament)
        {
            return Rounds(tournament).Take(1).SelectMany(r => r.Strings("Matches"))
                .Select(id => FindId(store, "Fixtures", "MatchId", id))
                .SelectMany(f => new[] { f?.Str("HomeTeamId"), f?.Str("AwayTeamId") }).Where(id => id != null);
        }

        static JsonNode GetTournamentList(RouteRequest request)
        {
            var body = request.Body;
            var store = request.Store;
            var tournaments = store.Where("Tournaments", t => SameId(t.Str("CommunityId"), body.Str("CommunityId"))).ToList();
            var member = CurrentMember(store, body.Str("Username"), body.Str("CommunityId"));
            return Reply("GetTournamentList", new JsonObject
            {
                ["CurrentTournaments"] = Array(tournaments.Select(t => (JsonNode)new JsonObject
                {
                    ["Id"] = t.Str("TournamentId"),
                    ["Name"] = t.Str("Name"),
                    ["TeamType"] = t.Str("TeamType"),
                    ["TournamentState"] = t.Str("State"),
                    ["StartDate"] = t.Str("StartDate"),
                    ["ParticipantCount"] = Participants(store, t).Count(),
                    ["CurrentMemberIsParticipant"] = Participants(store, t).Any(id => InTeam(Team(store, id), member?.Str("MemberId"))),
                    ["IsFavorite"] = IsFavourite(store, body.Str("Username"), t.Str("TournamentId"))
                })),
                ["HasUpgradedFeature"] = HasUpgradedFeature(store, body.Str("CommunityId")),
                ["FreeInstanceIds"] = FreeInstanceIds(tournaments, "TournamentId")
            });
        }

        static JsonArray Side(Store store, string teamId)
        {
            return teamId == null ? new JsonArray() : new JsonArray(new JsonObject { ["Id"] = teamId, ["Name"] = TeamName(store, teamId) });
        }

        /// <summary>
        /// A tournament with its draw, seen by the member of the user.
        /// </summary>
        static JsonObject Details(Store store, JsonNode input)
        {
            var tournament = FindId(store, "Tournaments", "TournamentId", input.Str("Id"));
            if (tournament == null)
            {
                return null;
            }
            var member = CurrentMember(store, input.Str("CurrentUser"), tournament.Str("CommunityId"));
            var memberId = member?.Str("MemberId");
            var community = Community(store, tournament.Str("CommunityId"));
            var rounds = Rounds(tournament).Select(r => (JsonNode)new JsonObject
            {
                ["Number"] = r.Int("Number"),
                ["Name"] = r.Str("Name"),
                ["PlayBy"] = r.Str("PlayBy"),
                ["Matches"] = Array(r.Strings("Matches").Select(id => FindId(store, "Fixtures", "MatchId", id)).Where(f => f != null).Select(f => (JsonNode)new JsonObject
                {
                    ["Id"] = f.Str("MatchId"),
                    ["Result"] = f["Result"]?.DeepClone() ?? "None",
                    ["PlayedOn"] = f.Str("PlayedOn"),
                    ["Time"] = f.Str("Time"),
                    ["VenueId"] = f.Str("VenueId"),
                    ["HomeParticipantId"] = f.Str("HomeTeamId"),
                    ["WinningSide"] = IsPlayed(f) ? (Outcome(f) > 0 ? "Home" : Outcome(f) < 0 ? "Away" : null) : null,
                    ["Home"] = new JsonObject { ["Members"] = Side(store, f.Str("HomeTeamId")), ["Scores"] = f["HomeScores"]?.DeepClone() ?? new JsonArray() },
                    ["Away"] = new JsonObject { ["Members"] = Side(store, f.Str("AwayTeamId")), ["Scores"] = f["AwayScores"]?.DeepClone() ?? new JsonArray() },
                    ["IsMatchCaptain"] = IsCaptain(Team(store, f.Str("HomeTeamId")), memberId) || IsCaptain(Team(store, f.Str("AwayTeamId")), memberId),
                    ["IsMatchMember"] = InTeam(Team(store, f.Str("HomeTeamId")), memberId) || InTeam(Team(store, f.Str("AwayTeamId")), memberId)
                }))
            });
            var winner = Side(store, tournament.Str("WinnerTeamId"));
            var view = new JsonObject
            {
                ["Id"] = Tail(tournament.Str("CommunityId")),
                ["Name"] = community?.Str("Name"),
                ["Slug"] = community?.Str("Slug"),
                ["TournamentId"] = tournament.Str("TournamentId"),
                ["TournamentName"] = tournament.Str("Name"),
                ["TournamentDescription"] = tournament.Str("Description"),
                ["TeamType"] = tournament.Str("TeamType"),
                ["TournamentState"] = tournament.Str("State"),
                ["StartDate"] = tournament.Str("StartDate"),
                ["NumberOfMRU"] = tournament.Int("NumberOfMRU"),
                ["MRU"] = tournament.Str("MRU"),
                ["MRUPlural"] = tournament.Str("MRUPlural"),
                ["IsSingleMRUSport"] = tournament.Int("NumberOfMRU") <= 1,
                ["WinningHasMorePoints"] = true,
                ["PlayerTerm"] = "Team",
                ["PlayerTermPlural"] = "Teams",
                ["CurrentMemberId"] = memberId,
                ["FirstPlace"] = winner,
                ["Tournament"] = new JsonObject
                {
                    ["Id"] = tournament.Str("TournamentId"),
                    ["Name"] = tournament.Str("Name"),
                    ["Description"] = tournament.Str("Description"),
                    ["TeamType"] = tournament.Str("TeamType"),
                    ["NumberOfMRU"] = tournament.Int("NumberOfMRU"),
                    ["TournamentState"] = tournament.Str("State"),
                    ["StartDate"] = tournament.Str("StartDate"),
                    ["Rounds"] = Array(rounds),
                    ["Winner"] = winner.DeepClone()
                },
                ["IsUserMember"] = member != null,
                ["IsUserAdministrator"] = IsOrganiser(tournament, member),
                ["IsFavourite"] = IsFavourite(store, input.Str("CurrentUser"), tournament.Str("TournamentId")),
                ["Settings"] = Settings(),
                ["Errors"] = new JsonArray()
            };
            AddSignupSheet(store, view, tournament.Str("TournamentId"), member);
            return view;
        }

        /// <summary>
        /// An organiser sets a round's play-by date ("dd/MM/yyyy"); RoundIndex counts from 0.
        /// </summary>
        static JsonNode SetRoundDate(RouteRequest request)
        {
            var input = request.Input("SetRoundDetail");
            var tournament = FindId(request.Store, "Tournaments", "TournamentId", input.Str("Id"));
            if (tournament == null)
            {
                return Reply("SetRoundDate", "Tournament not found");
            }
            var member = CurrentMember(request.Store, input.Str("CurrentUser"), tournament.Str("CommunityId"));
            if (!IsOrganiser(tournament, member))
            {
                return Reply("SetRoundDate", "Only an organiser can set round dates");
            }
            var rounds = Rounds(tournament).ToList();
            var day = ParseDay(input.Str("PlayBy"));
            if (!int.TryParse(input.Str("RoundIndex"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var index) || index < 0 || index >= rounds.Count)
            {
                return Reply("SetRoundDate", "Round not found");
            }
            if (!day.HasValue)
            {
                return Reply("SetRoundDate", "Please choose a date");
            }
            if (index > 0 && Date(rounds[index - 1], "PlayBy") > day || index + 1 < rounds.Count && Date(rounds[index + 1], "PlayBy") < day)
            {
                return Reply("SetRoundDate", "A round must be played between the rounds before and after it");
            }
            rounds[index]["PlayBy"] = Iso(day.Value);
            return Reply("SetRoundDate", "Success");
        }

        /// <summary>
        /// Saves a tournament result as a league result is saved, then moves the winner on: into the
        /// next round's match, or to the tournament's winner after the final. A draw moves no one.
        /// </summary>
        static JsonNode SaveMatchWithMatchCard(RouteRequest request)
        {
            var view = request.Input("MatchResultView");
            var store = request.Store;
            var refused = PlayerLeagueServicesRoutes.SaveResult(store, view);
            if (refused != null)
            {
                return Reply("SaveMatchWithMatchCard", refused);
            }
            var fixture = FindId(store, "Fixtures", "MatchId", view.Str("MatchId") ?? view["Match"].Str("Id"));
            var tournament = FindId(store, "Tournaments", "TournamentId", fixture.Str("ActivityId"));
            if (tournament != null && IsPlayed(fixture) && Outcome(fixture) != 0)
            {
                Advance(store, tournament, fixture, Outcome(fixture) > 0 ? fixture.Str("HomeTeamId") : fixture.Str("AwayTeamId"));
            }
            return Reply("SaveMatchWithMatchCard", "success");
        }

        static void Advance(Store store, JsonObject tournament, JsonObject fixture, string winner)
        {
            var rounds = Rounds(tournament).ToList();
            var round = rounds.FindIndex(r => r.Strings("Matches").Any(id => SameId(id, fixture.Str("MatchId"))));
            var match = rounds[round].Strings("Matches").ToList().FindIndex(id => SameId(id, fixture.Str("MatchId")));
            if (round + 1 >= rounds.Count)
            {
                tournament["WinnerTeamId"] = winner;
                return;
            }
            var next = FindId(store, "Fixtures", "MatchId", rounds[round + 1].Strings("Matches").ElementAt(match / 2));
            next[match % 2 == 0 ? "HomeTeamId" : "AwayTeamId"] = winner;
        }

        /// <summary>
        /// Creates a knockout tournament of the seeded teams (best first): the first round pairs
        /// 1 v N, 2 v N-1, ...; a seed without an opponent goes straight into the second round.
        /// Returns the tournament's id.
        /// </summary>
        public static string CreateKnockout(Store store, string communityId, string name, JsonNode organisers, List<string> seeds)
        {
            var size = 1;
            while (size < seeds.Count)
            {
                size *= 2;
            }
            var roundCount = (int)Math.Round(Math.Log(size, 2));
            var id = store.NewId("tournaments");
            var tournament = new JsonObject
            {
                ["TournamentId"] = id,
                ["CommunityId"] = communityId,
                ["Name"] = name,
                ["TeamType"] = "Team",
                ["State"] = "Active",
                ["StartDate"] = Iso(DateTime.Today),
                ["NumberOfMRU"] = 1,
                ["Organisers"] = organisers?.DeepClone() ?? new JsonArray(),
                ["Rounds"] = new JsonArray()
            };
            for (int round = 0; round < roundCount; round++)
            {
                var left = roundCount - round;
                var ids = new JsonArray();
                for (int match = 0; match < size >> (round + 1); match++)
                {
                    var fixture = store.Insert("Fixtures", new JsonObject
                    {
                        ["MatchId"] = store.NewId("fixtures"),
                        ["CommunityId"] = communityId,
                        ["ActivityType"] = "Tournament",
                        ["ActivityId"] = id,
                        ["ActivityName"] = name,
                        ["RoundIndex"] = round,
                        ["MatchIndex"] = match,
                        ["HomeTeamId"] = round == 0 ? seeds[match] : null,
                        ["AwayTeamId"] = round == 0 && size - 1 - match < seeds.Count ? seeds[size - 1 - match] : null,
                        ["HomeScores"] = new JsonArray(),
                        ["AwayScores"] = new JsonArray(),
                        ["FixtureState"] = "None"
                    });
                    ids.Add(fixture.Str("MatchId"));
                }
                tournament["Rounds"].AsArray().Add(new JsonObject
                {
                    ["Number"] = round + 1,
                    ["Name"] = left == 1 ? "Final" : left == 2 ? "Semi-finals" : left == 3 ? "Quarter-finals" : "Round " + (round + 1),
                    ["Matches"] = ids
                });
            }
            store.Insert("Tournaments", tournament);
            foreach (var bye in Rounds(tournament).First().Strings("Matches").Select(m => FindId(store, "Fixtures", "MatchId", m)).Where(f => f.Str("AwayTeamId") == null).ToList())
            {
                Advance(store, tournament, bye, bye.Str("HomeTeamId"));
            }
            return id;
        }
    }
}
