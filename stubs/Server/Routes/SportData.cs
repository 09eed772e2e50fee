// Backend stand-in: shared reads of the sports records (teams, fixtures, competitions) for their routes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Lookups shared by the team, fixture, league, ladder, tournament, table and leaderboard routes.
    /// The app sends ids with or without their collection name ("teams/1" or "1"), so ids compare
    /// by the part after the last slash.
    /// </summary>
    public static class SportData
    {
        public static string Tail(string id)
        {
            return id?.Substring(id.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Two full ids ("teams/1", "leagues/1") must match whole; an id sent without its
        /// collection matches by the part after the slash.
        /// </summary>
        public static bool SameId(string a, string b)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
            {
                return false;
            }
            return a.Contains('/') && b.Contains('/')
                ? string.Equals(a, b, StringComparison.OrdinalIgnoreCase)
                : string.Equals(Tail(a), Tail(b), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the user starred the activity (the favourites UserServices.ManuallyFavorite keeps).
        /// </summary>
        public static bool IsFavourite(Store store, string userName, string activityId)
        {
            return store.Where("Favourites", f => Store.Same(f.Str("UserName"), userName) && SameId(f.Str("ActivityId"), activityId)).Any();
        }

        /// <summary>
        /// A record of the collection by its id's last part, whatever collection name the id
        /// carries (a link gives "PointsTableDocuments/1" for "pointstables/1").
        /// </summary>
        public static JsonObject FindId(Store store, string collection, string key, string id)
        {
            return string.IsNullOrEmpty(id) ? null : store.All(collection).FirstOrDefault(r => Store.Same(Tail(r.Str(key)), Tail(id)));
        }

        public static JsonObject Community(Store store, string id)
        {
            return FindId(store, "Communities", "Id", id);
        }

        public static JsonObject Member(Store store, string memberId)
        {
            return FindId(store, "Members", "MemberId", memberId);
        }

        /// <summary>
        /// The user's membership of the community, or null.
        /// </summary>
        public static JsonObject CurrentMember(Store store, string userName, string communityId)
        {
            return store.Where("Members", m => Store.Same(m.Str("UserName"), userName) && SameId(m.Str("CommunityId"), communityId)).FirstOrDefault();
        }

        public static string MemberName(Store store, string memberId)
        {
            return Member(store, memberId)?.Str("Name");
        }

        public static JsonObject MemberItem(Store store, string memberId)
        {
            var member = Member(store, memberId);
            return new JsonObject
            {
                ["MemberId"] = member?.Str("MemberId") ?? memberId,
                ["Name"] = member?.Str("Name"),
                ["EmailAddress"] = member?.Str("UserName")
            };
        }

        public static JsonArray MemberItems(Store store, IEnumerable<string> memberIds)
        {
            return Array(memberIds.Select(id => (JsonNode)MemberItem(store, id)));
        }

        /// <summary>
        /// An organiser of a league, ladder, tournament or board: named in its Organisers list.
        /// </summary>
        public static bool IsOrganiser(JsonObject activity, JsonObject member)
        {
            return member != null && activity != null && activity.Strings("Organisers").Any(id => SameId(id, member.Str("MemberId")));
        }

        public static JsonArray Array(IEnumerable<JsonNode> nodes)
        {
            var array = new JsonArray();
            foreach (var node in nodes)
            {
                array.Add(node);
            }
            return array;
        }

        public static JsonArray Strings(IEnumerable<string> values)
        {
            return Array(values.Select(v => (JsonNode)JsonValue.Create(v)));
        }

        public static DateTime? Date(JsonNode node, string key)
        {
            var text = node.Str(key);
            return string.IsNullOrEmpty(text) ? (DateTime?)null : DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        public static bool IsFinished(JsonObject activity)
        {
            return Date(activity, "EndDate") < DateTime.Today;
        }

        public static string Iso(DateTime date)
        {
            return date.ToString("s", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses the app's day formats: "dd/MM/yyyy", "dd-MM-yyyy" or ISO.
        /// </summary>
        public static DateTime? ParseDay(string text)
        {
            var formats = new[] { "dd/MM/yyyy", "dd-MM-yyyy", "d/M/yyyy", "d-M-yyyy", "yyyy-MM-dd", "yyyy-M-d", "s" };
            return DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day : (DateTime?)null;
        }

        /// <summary>
        /// The scores a side has, as numbers.
        /// </summary>
        public static List<double> Scores(JsonNode fixture, string key)
        {
            var array = fixture?[key] as JsonArray;
            return array == null ? new List<double>() : array.Where(v => v != null).Select(v => double.Parse(v.ToString(), CultureInfo.InvariantCulture)).ToList();
        }

        public static bool IsPlayed(JsonObject fixture)
        {
            return Scores(fixture, "HomeScores").Count > 0 && Scores(fixture, "AwayScores").Count > 0;
        }

        /// <summary>
        /// 1 when the home side won, -1 the away side, 0 a draw: by units (sets) won when there is
        /// more than one score, else by the score itself.
        /// </summary>
        public static int Outcome(JsonObject fixture)
        {
            var home = Scores(fixture, "HomeScores");
            var away = Scores(fixture, "AwayScores");
            double h, a;
            if (home.Count > 1 && home.Count == away.Count)
            {
                h = home.Zip(away, (x, y) => x > y ? 1 : 0).Sum();
                a = home.Zip(away, (x, y) => y > x ? 1 : 0).Sum();
            }
            else
            {
                h = home.Sum();
                a = away.Sum();
            }
            return h > a ? 1 : h < a ? -1 : 0;
        }

        /// <summary>
        /// The status filter of the app's MatchStatus values: 0 all, 1 and 2 not yet played, 3 played.
        /// </summary>
        public static bool StatusMatches(JsonObject fixture, int matchStatus)
        {
            switch (matchStatus)
            {
                case 1:
                case 2:
                    return !IsPlayed(fixture);
                case 3:
                    return IsPlayed(fixture);
                default:
                    return true;
            }
        }

        /// <summary>
        /// A team, or an event competition's team (CompetitionTeams, by its whole id, as FindId would
        /// take "competitionteams/1" for "teams/1") as one: its squad, captain and applicants in its
        /// competition's community and category.
        /// </summary>
        public static JsonObject Team(Store store, string teamId)
        {
            var entry = store.Find("CompetitionTeams", "Id", teamId);
            var team = entry == null ? FindId(store, "Teams", "TeamId", teamId) : null;
            var competition = entry == null ? null : FindId(store, "Competitions", "Id", entry.Str("CompetitionId"));
            return competition == null ? team : new JsonObject
            {
                ["TeamId"] = entry.Str("Id"),
                ["CommunityId"] = competition.Str("CommunityId"),
                ["TeamName"] = entry.Str("Name"),
                ["CategoryId"] = entry.Str("CategoryId"),
                ["CategoryName"] = competition["Categories"]?.AsArray().FirstOrDefault(c => SameId(c.Str("Id"), entry.Str("CategoryId")))?.Str("Name"),
                ["TeamTypeId"] = entry.Str("TeamTypeId"),
                ["Members"] = entry["SquadIds"]?.DeepClone(),
                ["Captains"] = new JsonArray(entry.Str("CaptainId")),
                ["Supporters"] = new JsonArray(),
                ["Applied"] = entry["AppliedIds"]?.DeepClone()
            };
        }

        public static string TeamName(Store store, string teamId)
        {
            return Team(store, teamId)?.Str("TeamName");
        }

        public static bool InTeam(JsonObject team, string memberId)
        {
            return team != null && memberId != null && team.Strings("Members").Any(id => SameId(id, memberId));
        }

        public static bool IsCaptain(JsonObject team, string memberId)
        {
            return team != null && memberId != null && team.Strings("Captains").Any(id => SameId(id, memberId));
        }

        /// <summary>
        /// The activity (league, tournament or ladder) a fixture belongs to, from its ActivityId.
        /// </summary>
        public static JsonObject Activity(Store store, JsonObject fixture)
        {
            var id = fixture.Str("ActivityId");
            return fixture.Str("ActivityType") == "Tournament" ? FindId(store, "Tournaments", "TournamentId", id) : FindId(store, "Leagues", "LeagueId", id);
        }

        /// <summary>
        /// A member may enter a result or change a fixture when they organise its activity or
        /// captain either side.
        /// </summary>
        public static bool CanManageFixture(Store store, JsonObject fixture, JsonObject member)
        {
            return member != null && (IsOrganiser(Activity(store, fixture), member)
                || IsCaptain(Team(store, fixture.Str("HomeTeamId")), member.Str("MemberId"))
                || IsCaptain(Team(store, fixture.Str("AwayTeamId")), member.Str("MemberId")));
        }

        /// <summary>
        /// The community's naming strings that the screens copy into their labels.
        /// </summary>
        public static JsonObject Settings()
        {
            return new JsonObject
            {
                ["FixtureTitleString"] = "Fixtures",
                ["HelpguidTitleString"] = "Help guide",
                ["TeamSupportTitleString"] = "Supporters",
                ["TeamCategorySingleString"] = "Club",
                ["TeamCategoryPluralString"] = "Clubs",
                ["LicenseCardsString"] = "Licence cards",
                ["TeamCaptainSingleString"] = "Captain",
                ["TeamCaptainPluralString"] = "Captains",
                ["EnableFixtures"] = true,
                ["EnableTeams"] = true
            };
        }

        /// <summary>
        /// Whether the community has the upgraded feature set, as its subscription says.
        /// </summary>
        public static bool HasUpgradedFeature(Store store, string communityId)
        {
            return Communities.Upgraded(Community(store, communityId));
        }

        /// <summary>
        /// The ids (without collection) of the activities the community may open without the
        /// upgrade: those marked IsFreeInstance.
        /// </summary>
        public static JsonArray FreeInstanceIds(IEnumerable<JsonObject> activities, string key)
        {
            return Strings(activities.Where(a => a.Bool("IsFreeInstance")).Select(a => Tail(a.Str(key))));
        }

        /// <summary>
        /// A fixture as the fixture lists show it, seen by the given member (may be null).
        /// </summary>
        public static JsonObject FixtureItem(Store store, JsonObject fixture, JsonObject member)
        {
            var home = Team(store, fixture.Str("HomeTeamId"));
            var away = Team(store, fixture.Str("AwayTeamId"));
            var memberId = member?.Str("MemberId");
            var myTeam = InTeam(home, memberId) ? home : InTeam(away, memberId) ? away : null;
            var canManage = CanManageFixture(store, fixture, member);
            var venue = FindId(store, "Venues", "VenueId", fixture.Str("VenueId"));
            var community = Community(store, fixture.Str("CommunityId"));
            var request = fixture["ChangeRequest"] as JsonObject;
            // The other side's captain answers an open request: the fixture page offers Accept and
            // Decline for state "Accepted" with CanRespond.
            var canRespond = request != null && fixture.Str("FixtureState") == "Pending" && myTeam != null && IsCaptain(myTeam, memberId) && !SameId(request["RequestedByTeam"].Str("Id"), myTeam.Str("TeamId"));
            var item = new JsonObject
            {
                ["MatchId"] = fixture.Str("MatchId"),
                ["ActivityId"] = fixture.Str("ActivityId"),
                ["ActivityType"] = fixture.Str("ActivityType"),
                ["ActivityName"] = fixture.Str("ActivityName"),
                ["TeamType"] = Activity(store, fixture)?.Str("TeamType"),
                ["SportType"] = Activity(store, fixture)?.Str("Sport"),
                ["DivisionId"] = fixture.Str("DivisionId"),
                ["SeasonId"] = fixture.Str("SeasonId"),
                ["RoundIndex"] = fixture.Int("RoundIndex"),
                ["MatchIndex"] = fixture.Int("MatchIndex"),
                ["ParticipantOne"] = home?.Str("TeamName"),
                ["ParticipantTwo"] = away?.Str("TeamName"),
                ["ParticipantOneId"] = fixture.Str("HomeTeamId"),
                ["ParticipantTwoId"] = fixture.Str("AwayTeamId"),
                ["HomeParticipantId"] = fixture.Str("HomeParticipantId") ?? fixture.Str("HomeTeamId"),
                ["HomeTeamID"] = fixture.Str("HomeTeamId"),
                ["AwayTeamID"] = fixture.Str("AwayTeamId"),
                ["PlayedOn"] = fixture.Str("PlayedOn"),
                ["Time"] = fixture.Str("Time"),
                ["Venue"] = fixture.Str("VenueId"),
                ["VenueName"] = venue?.Str("Name"),
                ["VenueAddress"] = venue?.Str("Address"),
                ["Venues"] = PlayerLeagueServicesRoutes.Venues(store, fixture.Str("CommunityId"), fixture.Str("VenueId") ?? home?.Str("VenueId")),
                ["VenueNotes"] = venue?.Str("Notes"),
                ["CommunityId"] = fixture.Str("CommunityId"),
                ["CommunityName"] = community?.Str("Name"),
                ["CommunitySlug"] = community?.Str("Slug"),
                ["CommunityCode"] = community?.Str("CommunityCode"),
                ["Captains1"] = MemberItems(store, home?.Strings("Captains") ?? Enumerable.Empty<string>()),
                ["Captains2"] = MemberItems(store, away?.Strings("Captains") ?? Enumerable.Empty<string>()),
                ["IsCaptain"] = IsCaptain(home, memberId) || IsCaptain(away, memberId),
                ["CanEdit"] = canManage,
                ["CanEditDate"] = canManage,
                ["CanEditVenue"] = canManage,
                ["CanUseChangeRequest"] = canManage,
                ["CanSelectTeamSheet"] = myTeam != null && IsCaptain(myTeam, memberId),
                ["FixtureState"] = canRespond ? "Accepted" : fixture.Str("FixtureState") ?? "None",
                ["ChangeRequest"] = request?.DeepClone(),
                ["CanRespond"] = canRespond,
                ["MyTeam"] = myTeam == null ? null : new JsonObject { ["Id"] = myTeam.Str("TeamId"), ["Name"] = myTeam.Str("TeamName") },
                ["MatchResult"] = fixture["Result"]?.DeepClone() ?? "None",
                ["ShowScores"] = IsPlayed(fixture),
                ["HomeScore"] = IsPlayed(fixture) ? Scores(fixture, "HomeScores").Sum() : (double?)null,
                ["AwayScore"] = IsPlayed(fixture) ? Scores(fixture, "AwayScores").Sum() : (double?)null,
                ["HomeScoresValues"] = fixture["HomeScores"]?.DeepClone(),
                ["AwayScoresValues"] = fixture["AwayScores"]?.DeepClone(),
                ["ResultString"] = IsPlayed(fixture) ? Scores(fixture, "HomeScores").Sum() + " - " + Scores(fixture, "AwayScores").Sum() : null,
                ["CurrentMember"] = member == null ? null : new JsonObject { ["Id"] = member.Str("MemberId"), ["MemberId"] = member.Str("MemberId"), ["Name"] = member.Str("Name"), ["IsAdmin"] = IsOrganiser(Activity(store, fixture), member) }
            };
            JsonObject Play(JsonObject team) => team == null ? null : store.Where("TeamPlays", p => SameId(p.Str("FixtureId"), fixture.Str("MatchId")) && SameId(p.Str("TeamId"), team.Str("TeamId"))).FirstOrDefault();
            var play = Play(myTeam);
            if (play != null)
            {
                item["CalendarMatchId"] = play.Str("Id");
                item["TeamsheetStatus"] = PlayerStatus(play, memberId);
                item["TeamsheetDetails"] = SheetDetails(store, play, memberId);
            }
            else
            {
                item["TeamsheetStatus"] = "Empty";
            }
            // A captain picks the team sheet of the side they captain.
            if (IsCaptain(home, memberId) && Play(home) != null)
            {
                item["HomeTeamsheetDetails"] = SheetDetails(store, Play(home), memberId);
            }
            if (IsCaptain(away, memberId) && Play(away) != null)
            {
                item["AwayTeamsheetDetails"] = SheetDetails(store, Play(away), memberId);
            }
            return item;
        }

        /// <summary>
        /// A team play's sheet as the fixture card shows it: the member's status and the count of
        /// each list; the team's members on no list are pending.
        /// </summary>
        static JsonObject SheetDetails(Store store, JsonObject play, string memberId)
        {
            var members = Team(store, play.Str("TeamId"))?.Strings("Members").ToList() ?? new List<string>();
            var answered = new[] { "Selected", "Reserved", "Available", "NotAvailable" }.SelectMany(l => play.Strings(l)).ToList();
            return new JsonObject
            {
                ["TeamsheetStatus"] = PlayerStatus(play, memberId),
                ["CalendarMatchId"] = play.Str("Id"),
                ["SelectedCount"] = play.Strings("Selected").Count(),
                ["AvailableCount"] = play.Strings("Available").Count(),
                ["NotAvailableCount"] = play.Strings("NotAvailable").Count(),
                ["ReservedCount"] = play.Strings("Reserved").Count(),
                ["PendingCount"] = members.Count(id => !answered.Any(a => SameId(a, id))),
                ["TeamManagerId"] = play.Str("TeamManagerId"),
                ["TeamId"] = play.Str("TeamId")
            };
        }

        /// <summary>
        /// A member's availability in a team play as the fixture card reads it: picked by the
        /// captain (Selected list) "PlayerStatusNone", said they can play (Available list)
        /// "Selected", on no list yet "Available" (both answers offered), else the list's name.
        /// </summary>
        public static string PlayerStatus(JsonObject play, string memberId)
        {
            var statuses = new[] { ("Selected", "PlayerStatusNone"), ("Reserved", "Reserved"), ("Available", "Selected"), ("NotAvailable", "NotAvailable") };
            foreach (var (list, status) in statuses)
            {
                if (play.Strings(list).Any(id => SameId(id, memberId)))
                {
                    return status;
                }
            }
            return "Available";
        }

        /// <summary>
        /// Adds the signup sheet of a ladder or tournament to its view: the sheet, whether the
        /// member may sign up (a community member) and whether they already have.
        /// </summary>
        public static void AddSignupSheet(Store store, JsonObject view, string activityId, JsonObject member)
        {
            var sheet = store.Where("SignupSheets", s => SameId(s.Str("ActivityId"), activityId)).FirstOrDefault();
            var memberId = member?.Str("MemberId");
            view["SignupSheet"] = sheet?.DeepClone();
            view["IsGroupMember"] = member != null;
            view["AlreadySignedUp"] = sheet != null && memberId != null
                && new[] { "SignedUp", "Overflow" }.Any(list => (sheet[list] as JsonArray)?.OfType<JsonObject>().Any(p => SameId(p.Str("Id"), memberId)) == true);
        }

        public static JsonObject Reply(string method, JsonNode value)
        {
            return new JsonObject { [method + "Result"] = value };
        }
    }
}
