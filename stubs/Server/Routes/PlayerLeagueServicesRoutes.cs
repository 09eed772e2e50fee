// Backend stand-in: the routes of 004's PlayerLeagueServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Leagues ("Leagues": seasons, divisions of teams, points rules, organisers). The table of a
    /// division is computed from its played fixtures; results, match cards, team sheet approvals,
    /// play-offs and the cricket D/L target are worked out here from what the app sends.
    /// </summary>
    public class PlayerLeagueServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            var area = RouteTable.ServicePath + "League/";
            routes.Post(area + "GetLeagueList", GetLeagueList);
            routes.Post(area + "GetDetails", r => Reply("GetDetails", Details(r.Store, r.Input("DisplayLeagueDetail"))));
            routes.Post(area + "LeagueDetailWithFixture", LeagueDetailWithFixture);
            routes.Post(area + "StartPlayOff", StartPlayOff);
            routes.Post(area + "GetFixtureDetails", GetFixtureDetails);
            routes.Post(area + "GetVenueList", GetVenueList);
            routes.Post(area + "GetVenueNote", GetVenueNote);
            routes.Post(area + "SaveMatchWithMatchCard", r => Reply("SaveMatchWithMatchCard", SaveResult(r.Store, r.Input("MatchResultView")) ?? "Match saved"));
            routes.Post(area + "DLCalculation", DLCalculation);
            routes.Post(area + "SaveMatchStateDetails", SaveMatchStateDetails);
            routes.Post(area + "GetFCRPermissionList", GetFCRPermissionList);
        }

        static JsonObject League(Store store, string id)
        {
            return FindId(store, "Leagues", "LeagueId", id);
        }

        static JsonNode GetLeagueList(RouteRequest request)
        {
            var body = request.Body;
            var leagues = request.Store.Where("Leagues", l => SameId(l.Str("CommunityId"), body.Str("CommunityId"))).ToList();
            JsonNode Item(JsonObject l) => new JsonObject
            {
                ["LeagueId"] = l.Str("LeagueId"),
                ["Name"] = l.Str("Name"),
                ["LeagueState"] = l.Str("State"),
                ["IsFavourite"] = IsFavourite(request.Store, body.Str("Username"), l.Str("LeagueId"))
            };
            return Reply("GetLeagueList", new JsonObject
            {
                ["ActiveLeagues"] = Array(leagues.Where(l => !IsFinished(l)).Select(Item)),
                ["FinishedLeagues"] = Array(leagues.Where(IsFinished).Select(Item)),
                ["HasUpgradedFeature"] = HasUpgradedFeature(request.Store, body.Str("CommunityId")),
                ["FreeInstanceIds"] = FreeInstanceIds(leagues, "LeagueId")
            });
        }

        /// <summary>
        /// The played fixtures of a league division in a season.
        /// </summary>
        static IEnumerable<JsonObject> DivisionFixtures(Store store, JsonObject league, string seasonId, int division)
        {
            return store.Where("Fixtures", f => SameId(f.Str("ActivityId"), league.Str("LeagueId"))
                && SameId(f.Str("SeasonId"), seasonId) && f.Int("DivisionNumber") == division);
        }

        /// <summary>
        /// A division's table: won, drawn, lost, scores for and against and points (win, draw and
        /// playing points of the league), ordered by points, score difference, then scores for.
        /// </summary>
        public static List<JsonObject> Table(Store store, JsonObject league, JsonObject division, string seasonId)
        {
            var rows = division.Strings("Teams").Select(id => new JsonObject
            {
                ["ParticipantId"] = id,
                ["LeagueTeam"] = new JsonArray(new JsonObject { ["PlayerId"] = id, ["PlayerName"] = TeamName(store, id) }),
                ["Team"] = new JsonArray(new JsonObject { ["Id"] = id, ["Name"] = TeamName(store, id) }),
                ["PlayerNames"] = new JsonArray(TeamName(store, id)),
                ["Won"] = 0, ["Lost"] = 0, ["Drawn"] = 0, ["MatchesPlayed"] = 0,
                ["ScoreMRUForTally"] = 0.0, ["ScoreMRUAgainstTally"] = 0.0
            }).ToList();
            foreach (var fixture in DivisionFixtures(store, league, seasonId, division.Int("DivisionNumber")).Where(IsPlayed))
            {
                var outcome = Outcome(fixture);
                foreach (var (side, sign) in new[] { ("Home", 1), ("Away", -1) })
                {
                    var row = rows.FirstOrDefault(r => SameId(r.Str("ParticipantId"), fixture.Str(side + "TeamId")));
                    if (row == null)
                    {
                        continue;
                    }
                    var key = outcome == 0 ? "Drawn" : outcome == sign ? "Won" : "Lost";
                    row[key] = row.Int(key) + 1;
                    row["MatchesPlayed"] = row.Int("MatchesPlayed") + 1;
                    row["ScoreMRUForTally"] = row.Num("ScoreMRUForTally") + Scores(fixture, side + "Scores").Sum();
                    row["ScoreMRUAgainstTally"] = row.Num("ScoreMRUAgainstTally") + Scores(fixture, (side == "Home" ? "Away" : "Home") + "Scores").Sum();
                }
            }
            foreach (var row in rows)
            {
                row["ScoreMRUDifference"] = row.Num("ScoreMRUForTally") - row.Num("ScoreMRUAgainstTally");
                row["Points"] = row.Int("Won") * league.Int("PointsForWin") + row.Int("Drawn") * league.Int("PointsForDraw") + row.Int("MatchesPlayed") * league.Int("PointsForPlaying");
                row["HasMatchBeenPlayed"] = row.Int("MatchesPlayed") > 0;
            }
            rows = rows.OrderByDescending(r => r.Num("Points")).ThenByDescending(r => r.Num("ScoreMRUDifference")).ThenByDescending(r => r.Num("ScoreMRUForTally")).ToList();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i]["Position"] = i + 1;
                rows[i]["IsPlayOffPlace"] = i < league.Int("NumPlayOffPlaces");
            }
            return rows;
        }

        static JsonObject DivisionView(Store store, JsonObject league, JsonObject division, string seasonId)
        {
            return new JsonObject
            {
                ["DivisionNumber"] = division.Int("DivisionNumber"),
                ["DivisionName"] = division.Str("Name"),
                ["PlayOffPromoteBoundary"] = league.Int("NumPlayOffPlaces"),
                ["League"] = Array(Table(store, league, division, seasonId))
            };
        }

        /// <summary>
        /// The league view of one season (the latest when none is given) and division.
        /// </summary>
        static JsonObject Details(Store store, JsonNode input)
        {
            var league = League(store, input.Str("InnerId"));
            if (league == null)
            {
                return null;
            }
            var member = CurrentMember(store, input.Str("Username"), league.Str("CommunityId"));
            var seasons = league["Seasons"].AsArray().OfType<JsonObject>().ToList();
            var season = seasons.FirstOrDefault(s => SameId(s.Str("Id"), input["displayLeagueInput"].Str("SeasonId"))) ?? seasons.Last();
            var divisions = league["Divisions"].AsArray().OfType<JsonObject>().ToList();
            var number = Math.Max(input["displayLeagueInput"].Int("DivisionNumber"), 1);
            var division = divisions.FirstOrDefault(d => d.Int("DivisionNumber") == number) ?? divisions.First();
            var community = Community(store, league.Str("CommunityId"));
            var view = DivisionView(store, league, division, season.Str("Id"));
            return new JsonObject
            {
                ["Id"] = Tail(league.Str("CommunityId")),
                ["Name"] = community?.Str("Name"),
                ["Slug"] = community?.Str("Slug"),
                ["LeagueId"] = league.Str("LeagueId"),
                ["LeagueName"] = league.Str("Name"),
                ["LeagueDescription"] = league.Str("Description"),
                ["LeagueState"] = league.Str("State"),
                ["IsLeagueFinished"] = IsFinished(league),
                ["StartDate"] = league.Str("StartDate"),
                ["EndDate"] = league.Str("EndDate"),
                ["SeasonId"] = season.Str("Id"),
                ["Season"] = season.Int("Number"),
                ["SeasonNumber"] = season.Int("Number"),
                ["Seasons"] = Array(seasons.Select(s => (JsonNode)new JsonObject { ["Text"] = s.Int("Number").ToString(CultureInfo.InvariantCulture), ["Value"] = s.Str("Id"), ["Selected"] = s == season })),
                ["TeamType"] = league.Str("TeamType"),
                ["LeagueType"] = league.Str("LeagueType"),
                ["NumberOfMRU"] = league.Int("NumberOfMRU"),
                ["MRU"] = league.Str("MRU"),
                ["MRUPlural"] = league.Str("MRUPlural"),
                ["IsSingleMRUSport"] = league.Int("NumberOfMRU") == 1,
                ["PointsForWin"] = league.Int("PointsForWin"),
                ["PointsForDraw"] = league.Int("PointsForDraw"),
                ["PointsForPlaying"] = league.Int("PointsForPlaying"),
                ["HasDraws"] = true,
                ["DisplayMRUColumn"] = true,
                ["NumPlayOffPlaces"] = league.Int("NumPlayOffPlaces"),
                ["HasPlayOffPromotion"] = league.Int("NumPlayOffPlaces") > 1,
                ["IsKnockOutStage"] = (league["KnockoutTournaments"] as JsonArray)?.Count > 0,
                ["KnockoutTournaments"] = league["KnockoutTournaments"]?.DeepClone() ?? new JsonArray(),
                ["DivisionCount"] = divisions.Count,
                ["Divisions"] = new JsonArray(view),
                ["Division"] = view.DeepClone(),
                ["IsUserMember"] = member != null,
                ["IsUserAdministrator"] = IsOrganiser(league, member),
                ["MemberId"] = member?.Str("MemberId"),
                ["IsFavourite"] = IsFavourite(store, input.Str("Username"), league.Str("LeagueId")),
                ["Settings"] = Settings(),
                ["Errors"] = new JsonArray()
            };
        }

        /// <summary>
        /// The league view with its first page of fixtures still to play.
        /// </summary>
        static JsonNode LeagueDetailWithFixture(RouteRequest request)
        {
            var input = request.Input("DisplayLeagueDetail");
            var details = Details(request.Store, input);
            if (details == null)
            {
                return Reply("LeagueDetailWithFixture", null);
            }
            var member = CurrentMember(request.Store, input.Str("Username"), input.Str("Id"));
            var fixtures = request.Store.Where("Fixtures", f => SameId(f.Str("ActivityId"), details.Str("LeagueId")) && SameId(f.Str("SeasonId"), details.Str("SeasonId")) && !IsPlayed(f))
                .OrderBy(f => Date(f, "PlayedOn") ?? DateTime.MaxValue).ToList();
            return Reply("LeagueDetailWithFixture", new JsonObject
            {
                ["Matches"] = Array(fixtures.Take(10).Select(f => (JsonNode)FixtureItem(request.Store, f, member))),
                ["TotalFixtures"] = fixtures.Count,
                ["PageNumber"] = 1,
                ["IsUserAdministrator"] = details.Bool("IsUserAdministrator"),
                ["CommunityName"] = details.Str("Name"),
                ["DisplayLeagueData"] = details,
                ["DivisionsForMobile"] = details["Divisions"].DeepClone(),
                ["Errors"] = new JsonArray()
            });
        }

        /// <summary>
        /// An organiser starts the play-offs: for each division a knockout tournament of its
        /// play-off places, seeded 1 v N, 2 v N-1, ... in the first round.
        /// </summary>
        static JsonNode StartPlayOff(RouteRequest request)
        {
            var body = request.Body;
            var store = request.Store;
            var league = League(store, body.Str("LeagueId"));
            var member = league == null ? null : CurrentMember(store, body.Str("Username"), league.Str("CommunityId"));
            if (league == null)
            {
                return Reply("StartPlayOff", "League not found");
            }
            if (!IsOrganiser(league, member))
            {
                return Reply("StartPlayOff", "Only an organiser can start the play-offs");
            }
            var places = league.Int("NumPlayOffPlaces");
            if (places < 2)
            {
                return Reply("StartPlayOff", "This league has no play-off places");
            }
            if ((league["KnockoutTournaments"] as JsonArray)?.Count > 0)
            {
                return Reply("StartPlayOff", "The play-offs have already started");
            }
            var season = league["Seasons"].AsArray().Last().Str("Id");
            var knockouts = new JsonArray();
            foreach (var division in league["Divisions"].AsArray().OfType<JsonObject>())
            {
                var seeds = Table(store, league, division, season).Take(places).Select(r => r.Str("ParticipantId")).ToList();
                var name = league.Str("Name") + " " + division.Str("Name") + " Play-offs";
                var tournamentId = TournamentServicesRoutes.CreateKnockout(store, league.Str("CommunityId"), name, league["Organisers"], seeds);
                knockouts.Add(new JsonObject { ["TournamentId"] = tournamentId, ["TournamentName"] = name, ["FromPosition"] = 1, ["ToPosition"] = seeds.Count });
            }
            league["KnockoutTournaments"] = knockouts;
            return Reply("StartPlayOff", "Success");
        }

        static JsonObject Side(Store store, JsonObject fixture, string side)
        {
            var team = Team(store, fixture.Str(side + "TeamId"));
            return new JsonObject
            {
                ["ParticipantId"] = fixture.Str(side + "TeamId"),
                ["Members"] = Strings(team?.Strings("Members") ?? Enumerable.Empty<string>()),
                ["Scores"] = fixture[side + "Scores"]?.DeepClone() ?? new JsonArray()
            };
        }

        /// <summary>
        /// Whether a side has paid the fixture fee: a paid (not outstanding) charge for the fixture
        /// from one of its members.
        /// </summary>
        static bool HasPaid(Store store, JsonObject fixture, JsonObject team)
        {
            return store.Where("PaymentLogs", l => SameId(l.Str("FixtureId"), fixture.Str("MatchId")) && !l.Bool("IsOutstanding") && !l.Bool("IsCancelled") && InTeam(team, l.Str("MemberId"))).Any();
        }

        /// <summary>
        /// The result screen of a fixture, with the member's rights and the fixture fee state.
        /// </summary>
        static JsonNode GetFixtureDetails(RouteRequest request)
        {
            var input = request.Input("DisplayLeagueDetail");
            var store = request.Store;
            var fixture = FindId(store, "Fixtures", "MatchId", input.Str("MatchId"));
            if (fixture == null)
            {
                return Reply("GetFixtureDetails", new JsonObject { ["ErrorMessage"] = "Fixture not found" });
            }
            var activity = Activity(store, fixture);
            var member = CurrentMember(store, input.Str("Username"), fixture.Str("CommunityId"));
            var home = Team(store, fixture.Str("HomeTeamId"));
            var away = Team(store, fixture.Str("AwayTeamId"));
            var canEdit = CanManageFixture(store, fixture, member);
            var payments = activity?["MatchPayments"]?.DeepClone() as JsonObject ?? new JsonObject { ["EnablePayGateForFixtures"] = false };
            var homePaid = HasPaid(store, fixture, home);
            var awayPaid = HasPaid(store, fixture, away);
            var gate = payments.Bool("EnablePayGateForFixtures");
            var isTournament = fixture.Str("ActivityType") == "Tournament";
            return Reply("GetFixtureDetails", new JsonObject
            {
                ["Id"] = Tail(fixture.Str("CommunityId")),
                ["MatchId"] = fixture.Str("MatchId"),
                ["ActivityId"] = fixture.Str("ActivityId"),
                // The result screens save by this name: a team league's scorecard as "league", its
                // plain result screen as "ladder".
                ["ActivityType"] = isTournament ? "tournament" : activity.Str("LeagueType") == "Singles" ? "playerleague" : activity.Bool("IncludeScorecard") ? "league" : "ladder",
                ["ActivityName"] = fixture.Str("ActivityName"),
                ["HomeName"] = home?.Str("TeamName"),
                ["AwayName"] = away?.Str("TeamName"),
                ["HomeTeam"] = new JsonObject { ["Id"] = home?.Str("TeamId"), ["Name"] = home?.Str("TeamName"), ["Members"] = Strings(home?.Strings("Members") ?? Enumerable.Empty<string>()) },
                ["AwayTeam"] = new JsonObject { ["Id"] = away?.Str("TeamId"), ["Name"] = away?.Str("TeamName"), ["Members"] = Strings(away?.Strings("Members") ?? Enumerable.Empty<string>()) },
                ["ParticipantList"] = new JsonArray(
                    new JsonObject { ["Text"] = home?.Str("TeamName"), ["Value"] = home?.Str("TeamId") },
                    new JsonObject { ["Text"] = away?.Str("TeamName"), ["Value"] = away?.Str("TeamId") }),
                ["AllHomeTeamMembers"] = Array((home?.Strings("Members") ?? Enumerable.Empty<string>()).Select(id => (JsonNode)new JsonObject { ["Text"] = MemberName(store, id), ["Value"] = id })),
                ["AllAwayTeamMembers"] = Array((away?.Strings("Members") ?? Enumerable.Empty<string>()).Select(id => (JsonNode)new JsonObject { ["Text"] = MemberName(store, id), ["Value"] = id })),
                ["Match"] = new JsonObject
                {
                    ["Id"] = fixture.Str("MatchId"),
                    ["Result"] = fixture["Result"]?.DeepClone() ?? "None",
                    ["HomeParticipantId"] = fixture.Str("HomeParticipantId") ?? fixture.Str("HomeTeamId"),
                    ["PlayedOn"] = fixture.Str("PlayedOn"),
                    ["Time"] = fixture.Str("Time"),
                    ["VenueId"] = fixture.Str("VenueId"),
                    ["Notes"] = fixture.Str("Notes"),
                    ["WalkoverReason"] = fixture.Str("WalkoverReason"),
                    ["FixtureState"] = fixture.Str("FixtureState") ?? "None",
                    ["Home"] = Side(store, fixture, "Home"),
                    ["Away"] = Side(store, fixture, "Away"),
                    ["HomeApproval"] = fixture["HomeApproval"]?.DeepClone(),
                    ["AwayApproval"] = fixture["AwayApproval"]?.DeepClone(),
                    ["FixturePayment"] = new JsonObject
                    {
                        ["HomePayment"] = new JsonObject { ["IsPaymentReceived"] = homePaid },
                        ["AwayPayment"] = new JsonObject { ["IsPaymentReceived"] = awayPaid }
                    },
                    ["MatchCardAttachment"] = fixture.Str("MatchCardUrl") == null ? null : new JsonObject { ["Url"] = fixture.Str("MatchCardUrl") }
                },
                ["SportsConfig"] = activity.Str("Sport") == null ? null : new JsonObject { ["Name"] = activity.Str("Sport") },
                ["ActivitySettings"] = new JsonObject
                {
                    ["TeamType"] = activity.Str("TeamType"),
                    ["NumberOfMRU"] = activity.Int("NumberOfMRU"),
                    ["IncludeMatchElementsInMatchScreen"] = activity.Str("MatchElements") ?? "MRU",
                    ["HasDraws"] = !isTournament,
                    ["HasWalkovers"] = (activity["WalkoverReasons"] as JsonArray)?.Count > 0,
                    ["IncludeScorecard"] = activity.Bool("IncludeScorecard")
                },
                ["League"] = isTournament ? null : new JsonObject { ["LeagueType"] = activity.Str("LeagueType"), ["IncludeScorecard"] = activity.Bool("IncludeScorecard") },
                ["Tournament"] = isTournament ? new JsonObject { ["TeamType"] = activity.Str("TeamType"), ["IncludeScoreCard"] = activity.Bool("IncludeScorecard") } : null,
                ["MRU"] = activity.Str("MRU"),
                ["MRUPlural"] = activity.Str("MRUPlural"),
                ["IsSingleMRUSport"] = activity.Int("NumberOfMRU") <= 1,
                ["CanEdit"] = canEdit,
                ["CurrentUserCanEditResult"] = canEdit,
                ["CurrentUserCanEditDate"] = canEdit,
                ["CurrentUserCanEditVenuesAndTime"] = canEdit,
                ["IsHomeCaptainOrTm"] = IsCaptain(home, member?.Str("MemberId")),
                ["IsAwayCaptainOrTm"] = IsCaptain(away, member?.Str("MemberId")),
                ["IsUserAdministrator"] = IsOrganiser(activity, member),
                ["IsOrganiser"] = IsOrganiser(activity, member),
                ["ReadOnly"] = !canEdit,
                ["CurrentMemberId"] = member?.Str("MemberId"),
                ["Username"] = input.Str("Username"),
                ["VenueList"] = Venues(store, fixture.Str("CommunityId"), fixture.Str("VenueId") ?? home?.Str("VenueId")),
                ["VenueNotes"] = FindId(store, "Venues", "VenueId", fixture.Str("VenueId"))?.Str("Notes"),
                ["WalkoverReasons"] = Array((activity?.Strings("WalkoverReasons") ?? Enumerable.Empty<string>()).Select(w => (JsonNode)new JsonObject { ["Text"] = w, ["Value"] = w })),
                ["DLDocument"] = fixture["DLDocument"]?.DeepClone(),
                ["MatchPayments"] = payments,
                ["IsPaymentRuleSatisfiedForEachParticipant"] = !gate || (homePaid && awayPaid),
                ["IsPaymentRuleSatisfiedForEitherParticipant"] = !gate || homePaid || awayPaid,
                ["PaymentMessage"] = gate && !(homePaid && awayPaid) ? "The fixture fee must be paid before the result can be entered" : null,
                ["ErrorMessage"] = null
            });
        }

        public static JsonArray Venues(Store store, string communityId, string selectedId)
        {
            return Array(store.Where("Venues", v => SameId(v.Str("CommunityId"), communityId))
                .Select(v => (JsonNode)new JsonObject { ["Text"] = v.Str("Name"), ["Value"] = v.Str("VenueId"), ["Selected"] = SameId(v.Str("VenueId"), selectedId) }));
        }

        /// <summary>
        /// The community's venues; the fixture's venue, else the home team's, is selected.
        /// </summary>
        static JsonNode GetVenueList(RouteRequest request)
        {
            var input = request.Input("GetVenuesInput");
            var fixture = FindId(request.Store, "Fixtures", "MatchId", input.Str("MatchId"));
            var selected = fixture?.Str("VenueId") ?? Team(request.Store, input.Str("ParticipantId"))?.Str("VenueId");
            return Reply("GetVenueList", Venues(request.Store, input.Str("Id"), selected));
        }

        static JsonNode GetVenueNote(RouteRequest request)
        {
            var input = request.Input("GetVenuesInput");
            return Reply("GetVenueNote", FindId(request.Store, "Venues", "VenueId", input.Str("VenueId"))?.Str("Notes") ?? string.Empty);
        }

        /// <summary>
        /// Saves a result sent as a MatchResultView: the scores, result, notes, players and match
        /// card. Returns the reason when refused, else null. Refused: no such fixture, a member who
        /// neither organises nor captains a side, a fixture fee not paid by both sides.
        /// </summary>
        public static string SaveResult(Store store, JsonNode view)
        {
            var fixture = FindId(store, "Fixtures", "MatchId", view.Str("MatchId") ?? view["Match"].Str("Id"));
            if (fixture == null)
            {
                return "Fixture not found";
            }
            var member = CurrentMember(store, view.Str("Username"), fixture.Str("CommunityId"));
            if (!CanManageFixture(store, fixture, member))
            {
                return "Only an organiser or a captain can enter this result";
            }
            if (Activity(store, fixture)?["MatchPayments"].Bool("EnablePayGateForFixtures") == true
                && !(HasPaid(store, fixture, Team(store, fixture.Str("HomeTeamId"))) && HasPaid(store, fixture, Team(store, fixture.Str("AwayTeamId")))))
            {
                return "The fixture fee must be paid before the result can be entered";
            }
            var match = view["Match"];
            // A side's scores, or its single score (MRU) from a one-score result screen.
            JsonArray SideScores(string side) => match?[side]?["Scores"] as JsonArray ?? (match?[side]?["MRU"] == null ? null : new JsonArray(match[side]["MRU"].DeepClone()));
            var homeScores = SideScores("Home");
            var awayScores = SideScores("Away");
            if (view.Bool("Reset"))
            {
                fixture["HomeScores"] = new JsonArray();
                fixture["AwayScores"] = new JsonArray();
                fixture["Result"] = "None";
                return null;
            }
            if (homeScores != null && awayScores != null && homeScores.Count != awayScores.Count)
            {
                return "Both sides need a score for each " + (Activity(store, fixture).Str("MRU") ?? "game");
            }
            fixture["HomeScores"] = homeScores?.DeepClone() ?? new JsonArray();
            fixture["AwayScores"] = awayScores?.DeepClone() ?? new JsonArray();
            fixture["Result"] = match?["Result"]?.DeepClone();
            fixture["Notes"] = match.Str("Notes");
            fixture["WalkoverReason"] = match.Str("WalkoverReason");
            fixture["HomePlayers"] = view["HomePlayers"]?.DeepClone();
            fixture["AwayPlayers"] = view["AwayPlayers"]?.DeepClone();
            if (view["DLDocument"] is JsonObject dl)
            {
                fixture["DLDocument"] = dl.DeepClone();
            }
            if (!string.IsNullOrEmpty(view.Str("MatchCardFormApp")))
            {
                Convert.FromBase64String(view.Str("MatchCardFormApp"));
                fixture["MatchCardUrl"] = "data:image/jpeg;base64," + view.Str("MatchCardFormApp");
            }
            else if (view.Bool("HasMatchCardDeleted"))
            {
                fixture["MatchCardUrl"] = null;
            }
            return null;
        }

        /// <summary>
        /// The remaining resources (as a share of a full 50-over innings) of a side with overs left
        /// and wickets lost: the standard edition's exponential form Z = F(w)(1 - exp(-b u / F(w))),
        /// with b set so 25 overs with no wicket lost keep 66.5% and F(w) set so a full innings with
        /// w wickets lost keeps the share in FullInnings.
        /// </summary>
        static double Resource(double oversLeft, int wicketsLost)
        {
            double[] fullInnings = { 1.0, 0.934, 0.851, 0.749, 0.627, 0.49, 0.349, 0.22, 0.119, 0.047 };
            const double b = 0.02742;
            var total = 1 - Math.Exp(-50 * b);
            if (wicketsLost >= 10 || oversLeft <= 0)
            {
                return 0;
            }
            // F(w) solves F (1 - exp(-50 b / F)) = fullInnings[w] * total by bisection.
            double low = 0.0001, high = 1.0;
            for (int i = 0; i < 60; i++)
            {
                var f = (low + high) / 2;
                if (f * (1 - Math.Exp(-50 * b / f)) < fullInnings[wicketsLost] * total)
                {
                    low = f;
                }
                else
                {
                    high = f;
                }
            }
            var scale = (low + high) / 2;
            return scale * (1 - Math.Exp(-b * Math.Min(oversLeft, 50) / scale)) / total;
        }

        /// <summary>
        /// A side's resources in a 50-over match: the full innings less what each interruption
        /// (a Stop entry, then its Start entry, with the overs left at each) took away.
        /// </summary>
        static double Resources(JsonArray suspensions)
        {
            var used = 1.0;
            var entries = suspensions?.OfType<JsonObject>().ToList() ?? new List<JsonObject>();
            for (int i = 0; i + 1 < entries.Count; i += 2)
            {
                // The screen's "WicketsLeft" takes 0 to 9: the wickets down at the stoppage.
                var lost = int.Parse(entries[i].Str("WicketsLeft"), CultureInfo.InvariantCulture);
                var stop = double.Parse(entries[i].Str("OversLeft"), CultureInfo.InvariantCulture);
                var start = double.Parse(entries[i + 1].Str("OversLeft"), CultureInfo.InvariantCulture);
                used -= Resource(stop, lost) - Resource(start, lost);
            }
            return used;
        }

        /// <summary>
        /// The D/L target of the side batting second from both sides' interruptions and the first
        /// side's score: fewer resources scale the score down; more add the surplus at the 245
        /// runs of an average 50-over score. "error" when the input cannot be read.
        /// </summary>
        static JsonNode DLCalculation(RouteRequest request)
        {
            var input = request.Input("DLCalculation");
            try
            {
                var score = double.Parse(input.Str("team1Score"), CultureInfo.InvariantCulture);
                var first = Resources(JsonNode.Parse(input.Str("team1Data") ?? "[]") as JsonArray);
                var second = Resources(JsonNode.Parse(input.Str("team2Data") ?? "[]") as JsonArray);
                var par = second <= first ? score * second / first : score + 245 * (second - first);
                return Reply("DLCalculation", ((int)Math.Floor(par) + 1).ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentNullException || ex is System.Text.Json.JsonException || ex is IndexOutOfRangeException)
            {
                return Reply("DLCalculation", "error");
            }
        }

        /// <summary>
        /// A member of one side approves ("Approved") or disputes ("Rejected") the other side's
        /// team sheet; only that side's captain may.
        /// </summary>
        static JsonNode SaveMatchStateDetails(RouteRequest request)
        {
            var input = request.Input("SaveMatchStateDetailInput");
            var store = request.Store;
            var fixture = FindId(store, "Fixtures", "MatchId", input.Str("MatchId"));
            var member = fixture == null ? null : CurrentMember(store, input.Str("Username"), fixture.Str("CommunityId"));
            var own = fixture == null ? null : input.Bool("IsHomeTeamMember") ? "Home" : input.Bool("IsAwayTeamMember") ? "Away" : null;
            var state = input.Str("OpposingTS");
            if (fixture == null)
            {
                return Reply("SaveMatchStateDetails", "Fixture not found");
            }
            if (own == null || !IsCaptain(Team(store, fixture.Str(own + "TeamId")), member?.Str("MemberId")))
            {
                return Reply("SaveMatchStateDetails", "Only a captain of either team can approve the other team sheet");
            }
            if (state != "Approved" && state != "Rejected")
            {
                return Reply("SaveMatchStateDetails", "Please approve or dispute the team sheet");
            }
            var other = own == "Home" ? "Away" : "Home";
            fixture[other + "Approval"] = new JsonObject { ["Status"] = state, ["Note"] = member.Str("Name") + ", " + Iso(DateTime.Now) };
            return Reply("SaveMatchStateDetails", state == "Approved" ? "Team sheet approved" : "Team sheet disputed");
        }

        /// <summary>
        /// Who a fixture change request can be sent to in the community.
        /// </summary>
        static JsonNode GetFCRPermissionList(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            if (CurrentMember(request.Store, input.Str("Username"), input.Str("Id")) == null)
            {
                return Reply("GetFCRPermissionList", new JsonArray());
            }
            return Reply("GetFCRPermissionList", new JsonArray(
                new JsonObject { ["Text"] = "Opposition captains", ["Value"] = "Captains", ["Selected"] = true },
                new JsonObject { ["Text"] = "Competition organisers", ["Value"] = "Organisers" }));
        }
    }
}
