// Backend stand-in: the routes of 004's TeamServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Teams ("Teams": members, captains, supporters, kits) and their fixtures ("Fixtures": home and
    /// away team, date, venue, scores, change request).
    /// </summary>
    public class TeamServicesRoutes : IRoutes
    {
        const int TeamPageSize = 10;

        public void Add(RouteTable routes)
        {
            var area = RouteTable.ServicePath + "Team/";
            routes.Post(area + "GetFixtureFilter", GetFixtureFilter);
            routes.Post(area + "GetTeamByCategory", GetTeamByCategory);
            routes.Post(area + "GetTeamFixturesDate", GetTeamFixturesDate);
            routes.Post(area + "GetAllFixtures", GetAllFixtures);
            routes.Post(area + "GetTeamDetailWithFixtureDates", GetTeamDetailWithFixtureDates);
            routes.Post(area + "GetMyTeamList", GetMyTeamList);
            routes.Post(area + "GetTeamListwithShortDetail", GetTeamListwithShortDetail);
            routes.Post(area + "GetEligibleOrNonEligibleMembers", GetEligibleOrNonEligibleMembers);
            routes.Post(area + "AddCaptains", r => SetRole(r, "MultipleCaptainInput", "Captains", "AddCaptains"));
            routes.Post(area + "AddSupporters", r => SetRole(r, "SupportersInput", "Supporters", "AddSupporters"));
            routes.Post(area + "UpdateTeamLogo", UpdateTeamLogo);
            routes.Post(area + "VerifyTeam", VerifyTeam);
            routes.Post(area + "CreateTeam", CreateTeam);
            routes.Post(area + "GetTeamNameList", GetTeamNameList);
            routes.Post(area + "GetTeamSheetSelectedPlayerList", GetTeamSheetSelectedPlayerList);
            routes.Post(area + "SaveTeamFixture", SaveTeamFixture);
            routes.Post(area + "SwitchKit", SwitchKit);
            routes.Post(area + "DisableWarning", DisableWarning);
            routes.Post(area + "RaiseNewRequest", r => ChangeRequest(r, "RaiseNewRequest"));
            routes.Post(area + "SaveChangeRequest", r => ChangeRequest(r, "SaveChangeRequest"));
            routes.Post(area + "AcceptChangeRequest", r => ChangeRequest(r, "AcceptChangeRequest"));
            routes.Post(area + "RejectChangeRequest", r => ChangeRequest(r, "RejectChangeRequest"));
        }

        static IEnumerable<JsonObject> CommunityTeams(Store store, string communityId)
        {
            return store.Where("Teams", t => SameId(t.Str("CommunityId"), communityId));
        }

        static JsonObject Option(string text, string value, bool selected = false)
        {
            return new JsonObject { ["Text"] = text, ["Value"] = value, ["Selected"] = selected };
        }

        /// <summary>
        /// The team picker (the user's first team selected) and the category list of the community.
        /// </summary>
        static JsonNode GetFixtureFilter(RouteRequest request)
        {
            var input = request.Input("GetTeamFixtureInputModel");
            var member = CurrentMember(request.Store, input.Str("UserName"), input.Str("CommunityId"));
            var teams = CommunityTeams(request.Store, input.Str("CommunityId")).ToList();
            var mine = teams.FirstOrDefault(t => InTeam(t, member?.Str("MemberId")));
            var settings = Settings();
            return Reply("GetFixtureFilter", new JsonObject
            {
                ["ParticipantQueryList"] = Array(teams.Select(t => (JsonNode)Option(t.Str("TeamName"), t.Str("TeamId"), t == mine))),
                ["CategoryList"] = Array(teams.GroupBy(t => t.Str("CategoryId")).Select(g => (JsonNode)Option(g.First().Str("CategoryName"), g.Key))),
                ["TeamCategorySingleString"] = settings.Str("TeamCategorySingleString"),
                ["TeamCategoryPluralString"] = settings.Str("TeamCategoryPluralString"),
                ["TeamCategoryPlaceHolderString"] = "Select " + settings.Str("TeamCategoryPluralString")
            });
        }

        /// <summary>
        /// The community's teams in the given categories (all teams when none are given).
        /// </summary>
        static JsonNode GetTeamByCategory(RouteRequest request)
        {
            var input = request.Input("GetTeamFixtureInputModel");
            var categories = input.Strings("TeamCategories").ToList();
            var teams = CommunityTeams(request.Store, input.Str("CommunityId"))
                .Where(t => categories.Count == 0 || categories.Any(c => SameId(c, t.Str("CategoryId"))));
            return Reply("GetTeamByCategory", new JsonObject
            {
                ["CommunityId"] = input.Str("CommunityId"),
                ["TeamCategories"] = Strings(categories),
                ["TeamList"] = Array(teams.Select(t => (JsonNode)Option(t.Str("TeamName"), t.Str("TeamId"))))
            });
        }

        /// <summary>
        /// The fixtures of a community narrowed by team, competition, categories and status.
        /// </summary>
        static IEnumerable<JsonObject> Fixtures(Store store, string communityId, string teamId, string activityId, IList<string> categoryIds, int matchStatus)
        {
            return store.Where("Fixtures", f => SameId(f.Str("CommunityId"), communityId)
                && (string.IsNullOrEmpty(teamId) || SameId(f.Str("HomeTeamId"), teamId) || SameId(f.Str("AwayTeamId"), teamId))
                && (string.IsNullOrEmpty(activityId) || SameId(f.Str("ActivityId"), activityId))
                && (categoryIds.Count == 0 || categoryIds.Any(c => SameId(Team(store, f.Str("HomeTeamId"))?.Str("CategoryId"), c) || SameId(Team(store, f.Str("AwayTeamId"))?.Str("CategoryId"), c)))
                && StatusMatches(f, matchStatus));
        }

        /// <summary>
        /// The days of the month that have fixtures, as "dd/MM/yyyy".
        /// </summary>
        static JsonNode GetTeamFixturesDate(RouteRequest request)
        {
            var input = request.Input("TeamFixturesDateInput");
            int.TryParse(input.Str("Month"), out var month);
            int.TryParse(input.Str("Year"), out var year);
            var days = Fixtures(request.Store, input.Str("CommunityId"), input.Str("TeamId"), input.Str("ActivityId"), input.Strings("CategoryIdList").ToList(), input.Int("MatchStatus"))
                .Select(f => Date(f, "PlayedOn"))
                .Where(d => d.HasValue && d.Value.Month == month && d.Value.Year == year)
                .Select(d => d.Value.Date).Distinct().OrderBy(d => d);
            return Reply("GetTeamFixturesDate", Array(days.Select(d => (JsonNode)new JsonObject
            {
                ["Key"] = Iso(d),
                ["Value"] = d.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)
            })));
        }

        /// <summary>
        /// One page of fixtures: played ones latest first, others soonest first. A single day, a
        /// from-date or one fixture (MatchId) narrow the list.
        /// </summary>
        static JsonNode GetAllFixtures(RouteRequest request)
        {
            var input = request.Input("FixtureFilterInput");
            var store = request.Store;
            var member = CurrentMember(store, input.Str("Username"), input.Str("Id"));
            IEnumerable<JsonObject> fixtures;
            if (!string.IsNullOrEmpty(input.Str("MatchId")))
            {
                fixtures = store.Where("Fixtures", f => SameId(f.Str("MatchId"), input.Str("MatchId")));
                member = member ?? fixtures.Select(f => CurrentMember(store, input.Str("Username"), f.Str("CommunityId"))).FirstOrDefault();
            }
            else
            {
                var status = input.Int("MatchStatus");
                fixtures = Fixtures(store, input.Str("Id"), input.Str("TeamId"), input.Str("InnerId"), input.Strings("CategoryIdList").ToList(), status)
                    .Where(f => string.IsNullOrEmpty(input.Str("SeasonId")) || SameId(f.Str("SeasonId"), input.Str("SeasonId")));
                var day = ParseDay(input.Str("Date"));
                if (day.HasValue)
                {
                    fixtures = input.Bool("IsSingleDate")
                        ? fixtures.Where(f => Date(f, "PlayedOn")?.Date == day.Value.Date)
                        : fixtures.Where(f => Date(f, "PlayedOn") >= day.Value.Date);
                }
                fixtures = status == 3
                    ? fixtures.OrderByDescending(f => Date(f, "PlayedOn"))
                    : fixtures.OrderBy(f => Date(f, "PlayedOn") ?? DateTime.MaxValue);
            }
            var all = fixtures.ToList();
            var pageSize = input.Int("PageSize") > 0 ? input.Int("PageSize") : 10;
            var pageNumber = Math.Max(input.Int("PageNumber"), 1);
            var page = all.Skip((pageNumber - 1) * pageSize).Take(pageSize);
            return Reply("GetAllFixtures", new JsonObject
            {
                ["Matches"] = Array(page.Select(f => (JsonNode)FixtureItem(store, f, member ?? CurrentMember(store, input.Str("Username"), f.Str("CommunityId"))))),
                ["TotalFixtures"] = all.Count,
                ["PageNumber"] = pageNumber,
                ["CommunityName"] = Community(store, input.Str("Id"))?.Str("Name"),
                ["Errors"] = new JsonArray()
            });
        }

        /// <summary>
        /// A team as the team hub shows it, seen by the given member.
        /// </summary>
        static JsonObject TeamItem(Store store, JsonObject team, JsonObject member)
        {
            var memberId = member?.Str("MemberId");
            var logo = team.Str("LogoUrl");
            return new JsonObject
            {
                ["TeamId"] = team.Str("TeamId"),
                ["TeamName"] = team.Str("TeamName"),
                ["CategoryId"] = team.Str("CategoryId"),
                ["CategoryName"] = team.Str("CategoryName"),
                ["TeamCategoryId"] = team.Str("CategoryId"),
                ["TeamTypeId"] = team.Str("TeamTypeId"),
                ["GroupId"] = team.Str("TeamId"),
                ["MemberCount"] = team.Strings("Members").Count(),
                ["Captains"] = MemberItems(store, team.Strings("Captains")),
                ["TeamSupporters"] = MemberItems(store, team.Strings("Supporters")),
                ["TeamAdmins"] = MemberItems(store, team.Strings("Admins")),
                ["IsCaptain"] = IsCaptain(team, memberId),
                ["UserCanEdit"] = IsCaptain(team, memberId),
                ["HomeUniform"] = team["HomeUniform"]?.DeepClone(),
                ["AwayUniform"] = team["AwayUniform"]?.DeepClone(),
                ["Image"] = logo == null ? null : new JsonObject { ["Url"] = logo },
                ["IsTeamVerified"] = team.Bool("IsTeamVerified")
            };
        }

        /// <summary>
        /// The team hub: the team, the member's rights over it and this month's fixture dates.
        /// </summary>
        static JsonNode GetTeamDetailWithFixtureDates(RouteRequest request)
        {
            var input = request.Input("FilterTeamListInputForSingleTeam");
            var store = request.Store;
            var team = Team(store, input.Str("TeamId"));
            if (team == null || (!string.IsNullOrEmpty(input.Str("Id")) && !SameId(team.Str("CommunityId"), input.Str("Id"))))
            {
                return Reply("GetTeamDetailWithFixtureDates", new JsonObject { ["Errors"] = new JsonArray("Team not found") });
            }
            var community = Community(store, team.Str("CommunityId"));
            var member = CurrentMember(store, input.Str("Username"), team.Str("CommunityId"));
            var captain = IsCaptain(team, member?.Str("MemberId"));
            var now = DateTime.Now;
            var dates = Fixtures(store, team.Str("CommunityId"), team.Str("TeamId"), null, new List<string>(), 0)
                .Select(f => Date(f, "PlayedOn")).Where(d => d.HasValue && d.Value.Month == now.Month && d.Value.Year == now.Year)
                .Select(d => d.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)).Distinct();
            return Reply("GetTeamDetailWithFixtureDates", new JsonObject
            {
                ["Id"] = Tail(team.Str("CommunityId")),
                ["Name"] = community?.Str("Name"),
                ["Slug"] = community?.Str("Slug"),
                ["CommunityCode"] = community?.Str("CommunityCode"),
                ["MemberId"] = member?.Str("MemberId"),
                ["IsUserMember"] = InTeam(team, member?.Str("MemberId")),
                ["IsUserAdministrator"] = captain,
                ["CanEditSquad"] = captain,
                ["CanAddMembers"] = captain,
                ["CanSendMessage"] = member != null,
                ["ShowKit"] = true,
                ["ShowVerifyTeamButton"] = captain && !team.Bool("IsTeamVerified"),
                ["ShowJoin"] = member != null && !InTeam(team, member.Str("MemberId")),
                ["BookingUrl"] = request.BaseUrl + community?.Str("Slug") + "/" + Tail(team.Str("CommunityId")) + "/team-join?teamId=" + Tail(team.Str("TeamId")),
                ["Team"] = TeamItem(store, team, member),
                ["TeamFixturesDates"] = Array(dates.Select(d => (JsonNode)new JsonObject { ["Key"] = d, ["Value"] = d })),
                ["TeamCaptainSingleString"] = "Captain",
                ["TeamCaptainPluralString"] = "Captains",
                ["TeamSupportString"] = "Supporters",
                ["Settings"] = Settings(),
                ["Errors"] = new JsonArray()
            });
        }

        static JsonObject ShortDetails(Store store, JsonObject team)
        {
            return new JsonObject
            {
                ["Id"] = team.Str("TeamId"),
                ["Name"] = team.Str("TeamName"),
                ["LogoUrl"] = team.Str("LogoUrl"),
                ["CommunityName"] = Community(store, team.Str("CommunityId"))?.Str("Name"),
                ["IsTeamVerified"] = team.Bool("IsTeamVerified"),
                ["ActivityType"] = "Team"
            };
        }

        static JsonObject TeamPage(Store store, IEnumerable<JsonObject> teams, string search, int pageNumber)
        {
            var found = teams.Where(t => string.IsNullOrEmpty(search) || t.Str("TeamName").IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(t => t.Str("TeamName"), StringComparer.OrdinalIgnoreCase).ToList();
            var page = found.Skip((Math.Max(pageNumber, 1) - 1) * TeamPageSize).Take(TeamPageSize);
            return new JsonObject
            {
                ["Teams"] = Array(page.Select(t => (JsonNode)ShortDetails(store, t))),
                ["TeamsCount"] = found.Count,
                ["PageSize"] = TeamPageSize
            };
        }

        /// <summary>
        /// The teams the user plays in, across their communities.
        /// </summary>
        static JsonNode GetMyTeamList(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var memberIds = request.Store.Where("Members", m => Store.Same(m.Str("UserName"), input.Str("Username"))).Select(m => m.Str("MemberId")).ToList();
            var teams = request.Store.Where("Teams", t => memberIds.Any(id => InTeam(t, id)));
            return Reply("GetMyTeamList", TeamPage(request.Store, teams, input.Str("SearchTerm"), input.Int("PageNumber")));
        }

        static JsonNode GetTeamListwithShortDetail(RouteRequest request)
        {
            var input = request.Input("TeamListWithShortDetailsInput");
            return Reply("GetTeamListwithShortDetail", TeamPage(request.Store, CommunityTeams(request.Store, input.Str("CommunityId")), input.Str("SearchKeyword"), input.Int("PageNo")));
        }

        /// <summary>
        /// The squad tabs: the team's members (Selected), members who applied (Applied), community
        /// members outside the team (NotInTeam, Eligible), with captains and supporters.
        /// </summary>
        static JsonNode GetEligibleOrNonEligibleMembers(RouteRequest request)
        {
            var input = request.Input("FilterTeamListInput");
            var store = request.Store;
            var team = Team(store, input.Str("TeamId"));
            if (team == null)
            {
                return Reply("GetEligibleOrNonEligibleMembers", null);
            }
            var member = CurrentMember(store, input.Str("Username"), team.Str("CommunityId"));
            var search = input.Str("SearchTerm");
            bool Found(string id) => string.IsNullOrEmpty(search) || (MemberName(store, id) ?? string.Empty).IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
            var members = team.Strings("Members").Where(Found).ToList();
            var applied = team.Strings("Applied").Where(Found).ToList();
            var others = store.Where("Members", m => SameId(m.Str("CommunityId"), team.Str("CommunityId")) && !InTeam(team, m.Str("MemberId")))
                .Select(m => m.Str("MemberId")).Where(Found).ToList();
            var list = input.Str("flag") == "Applied" ? applied : input.Str("flag") == "NotInTeam" || input.Str("flag") == "Eligible" ? others : members;
            return Reply("GetEligibleOrNonEligibleMembers", new JsonObject
            {
                ["TeamId"] = team.Str("TeamId"),
                ["TeamCategoryId"] = team.Str("CategoryId"),
                ["TeamTypeId"] = team.Str("TeamTypeId"),
                ["CanEditSquad"] = IsCaptain(team, member?.Str("MemberId")),
                ["IsUserMember"] = InTeam(team, member?.Str("MemberId")),
                ["Members"] = MemberItems(store, list),
                ["Captains"] = MemberItems(store, team.Strings("Captains")),
                ["TeamSupporters"] = MemberItems(store, team.Strings("Supporters")),
                ["AppliedMembers"] = MemberItems(store, applied),
                ["EligibleMembers"] = MemberItems(store, others),
                ["NonTeamMembers"] = MemberItems(store, others),
                ["NotEligibleMembers"] = new JsonArray(),
                ["TotalAppliedMembersCount"] = applied.Count,
                ["TotalEligibleMembersCount"] = others.Count,
                ["TotalNonTeamMembersCount"] = others.Count,
                ["Pagination"] = new JsonObject { ["TotalItems"] = list.Count, ["PageNumber"] = input.Int("PageNumber"), ["ItemsPerPage"] = input.Int("PageSize") }
            });
        }

        /// <summary>
        /// A captain replaces the team's captains or supporters; each must be a community member.
        /// </summary>
        static JsonNode SetRole(RouteRequest request, string wrapper, string role, string method)
        {
            var input = request.Input(wrapper);
            var store = request.Store;
            var team = Team(store, input.Str("TeamId"));
            var member = team == null ? null : CurrentMember(store, input.Str("Username"), team.Str("CommunityId"));
            var ids = input.Strings(role == "Captains" ? "CaptainsId" : "SupportersId").ToList();
            if (team == null || !IsCaptain(team, member?.Str("MemberId")) || ids.Any(id => Member(store, id) == null))
            {
                return Reply(method, false);
            }
            team[role] = Strings(ids.Select(id => Member(store, id).Str("MemberId")));
            return Reply(method, true);
        }

        /// <summary>
        /// A captain sets the logo from the base64 image the app sends.
        /// </summary>
        static JsonNode UpdateTeamLogo(RouteRequest request)
        {
            var input = request.Input("EditTeamDetail");
            var team = Team(request.Store, input.Str("Id"));
            var member = team == null ? null : CurrentMember(request.Store, input.Str("CurrentUser"), team.Str("CommunityId"));
            if (team == null)
            {
                return Reply("UpdateTeamLogo", "Team not found");
            }
            if (!IsCaptain(team, member?.Str("MemberId")))
            {
                return Reply("UpdateTeamLogo", "Only a captain can change the team logo");
            }
            try
            {
                Convert.FromBase64String(input.Str("AttachFile") ?? string.Empty);
            }
            catch (FormatException)
            {
                return Reply("UpdateTeamLogo", "The logo is not an image");
            }
            team["LogoUrl"] = "data:image/png;base64," + input.Str("AttachFile");
            return Reply("UpdateTeamLogo", "Success");
        }

        static JsonNode VerifyTeam(RouteRequest request)
        {
            var team = Team(request.Store, request.Body.Str("TeamId"));
            string message;
            var success = false;
            if (team == null)
            {
                message = "Team not found";
            }
            else if (team.Bool("IsTeamVerified"))
            {
                message = "The team is already verified";
            }
            else
            {
                team["IsTeamVerified"] = true;
                success = true;
                message = "Team verified";
            }
            return Reply("VerifyTeam", new JsonObject { ["Success"] = success, ["Message"] = message });
        }

        /// <summary>
        /// A community member creates a team; its captains are the chosen members, else the creator.
        /// </summary>
        static JsonNode CreateTeam(RouteRequest request)
        {
            var input = request.Input("CreateTeamDetail");
            var store = request.Store;
            var member = CurrentMember(store, input.Str("CurrentUser"), input.Str("CommunityId"));
            var name = input.Str("Name")?.Trim();
            if (member == null)
            {
                return Reply("CreateTeam", "You are not a member of this community");
            }
            if (string.IsNullOrEmpty(name))
            {
                return Reply("CreateTeam", "Please enter a team name");
            }
            if (CommunityTeams(store, input.Str("CommunityId")).Any(t => Store.Same(t.Str("TeamName"), name)))
            {
                return Reply("CreateTeam", "A team with this name already exists");
            }
            var captains = input.Strings("Captains").Select(id => Member(store, id)?.Str("MemberId")).Where(id => id != null).ToList();
            if (captains.Count == 0)
            {
                captains.Add(member.Str("MemberId"));
            }
            var category = input.Str("TeamCategory");
            store.Insert("Teams", new JsonObject
            {
                ["TeamId"] = store.NewId("teams"),
                ["CommunityId"] = member.Str("CommunityId"),
                ["TeamName"] = name,
                ["CategoryId"] = category,
                ["CategoryName"] = CommunityTeams(store, input.Str("CommunityId")).FirstOrDefault(t => SameId(t.Str("CategoryId"), category))?.Str("CategoryName"),
                ["Members"] = Strings(captains),
                ["Captains"] = Strings(captains),
                ["Supporters"] = new JsonArray(),
                ["LogoUrl"] = string.IsNullOrEmpty(input.Str("AttachFile")) ? null : "data:image/png;base64," + input.Str("AttachFile"),
                ["IsTeamVerified"] = false
            });
            return Reply("CreateTeam", "Success");
        }

        /// <summary>
        /// The names of the user's teams in the community.
        /// </summary>
        static JsonNode GetTeamNameList(RouteRequest request)
        {
            var member = CurrentMember(request.Store, request.Body.Str("Username"), request.Body.Str("CommunityId"));
            var names = CommunityTeams(request.Store, request.Body.Str("CommunityId")).Where(t => InTeam(t, member?.Str("MemberId"))).Select(t => t.Str("TeamName"));
            return Reply("GetTeamNameList", Strings(names));
        }

        /// <summary>
        /// The kit a side wears in a fixture: its away kit when the fixture says so, else its home kit.
        /// </summary>
        static JsonNode Kit(JsonObject fixture, JsonObject team, string side)
        {
            var choice = fixture.Str(side + "Kit") ?? "Home";
            return team?[choice + "Uniform"]?.DeepClone();
        }

        /// <summary>
        /// Both team sheets (the selected players of each side's team play) with their approval.
        /// </summary>
        static JsonNode GetTeamSheetSelectedPlayerList(RouteRequest request)
        {
            var body = request.Body;
            var store = request.Store;
            var fixture = FindId(store, "Fixtures", "MatchId", body.Str("MatchId"));
            if (fixture == null)
            {
                return Reply("GetTeamSheetSelectedPlayerList", null);
            }
            var home = Team(store, fixture.Str("HomeTeamId"));
            var away = Team(store, fixture.Str("AwayTeamId"));
            var member = CurrentMember(store, body.Str("Username"), fixture.Str("CommunityId"));
            var memberId = member?.Str("MemberId");
            IEnumerable<string> Sheet(JsonObject team) => store.Where("TeamPlays", p => SameId(p.Str("FixtureId"), fixture.Str("MatchId")) && SameId(p.Str("TeamId"), team?.Str("TeamId")))
                .SelectMany(p => p.Strings("Selected"));
            var locked = Date(fixture, "PlayedOn") < DateTime.Now;
            var canManage = CanManageFixture(store, fixture, member);
            return Reply("GetTeamSheetSelectedPlayerList", new JsonObject
            {
                ["HomeTeamSheetPlayers"] = MemberItems(store, Sheet(home)),
                ["AwayTeamSheetPlayers"] = MemberItems(store, Sheet(away)),
                ["HomeParticipantId"] = fixture.Str("HomeParticipantId") ?? fixture.Str("HomeTeamId"),
                ["AwayParticipantId"] = fixture.Str("AwayTeamId"),
                ["IsHomeCaptainOrTm"] = IsCaptain(home, memberId),
                ["IsAwayCaptainOrTm"] = IsCaptain(away, memberId),
                ["TeamSheetLocked"] = locked,
                ["TeamSheetLockString"] = locked ? "Team sheets are locked: the fixture has been played" : null,
                ["LicenceCardsString"] = Settings().Str("LicenseCardsString"),
                ["HomeUniform"] = Kit(fixture, home, "Home"),
                ["AwayUniform"] = Kit(fixture, away, "Away"),
                ["CanEditKit"] = canManage,
                ["IsTeamSheetApprovedDismissed"] = store.Where("WarningDismissals", w => SameId(w.Str("UserId"), memberId) && w.Int("DismissType") == 0).Any(),
                ["MatchResultStateDetails"] = new JsonObject
                {
                    ["MatchId"] = fixture.Str("MatchId"),
                    ["EnableApproveTeamSheet"] = InTeam(home, memberId) || InTeam(away, memberId),
                    ["IsHomeTeamMember"] = InTeam(home, memberId),
                    ["IsAwayTeamMember"] = InTeam(away, memberId),
                    ["OppositionTeamid"] = InTeam(home, memberId) ? fixture.Str("AwayTeamId") : InTeam(away, memberId) ? fixture.Str("HomeTeamId") : null,
                    ["ApproveOpposingTeamSheet"] = InTeam(home, memberId) ? fixture["AwayApproval"].Str("Status") : fixture["HomeApproval"].Str("Status"),
                    ["IsUserAdministrator"] = IsOrganiser(Activity(store, fixture), member)
                }
            });
        }

        /// <summary>
        /// An organiser or captain sets the fixture's date ("dd-MM-yyyy"), time, venue and which side
        /// plays at home.
        /// </summary>
        static JsonNode SaveTeamFixture(RouteRequest request)
        {
            var input = request.Input("LeagueMatchInput");
            var store = request.Store;
            var fixture = FindId(store, "Fixtures", "MatchId", input.Str("MatchId"));
            var member = fixture == null ? null : CurrentMember(store, input.Str("Username"), fixture.Str("CommunityId"));
            var day = ParseDay(input.Str("PlayedOnForMobile"));
            if (fixture == null)
            {
                return Reply("SaveTeamFixture", "Fixture not found");
            }
            if (!CanManageFixture(store, fixture, member))
            {
                return Reply("SaveTeamFixture", "Only an organiser or a captain can change this fixture");
            }
            if (!day.HasValue)
            {
                return Reply("SaveTeamFixture", "Please choose a date");
            }
            if (!string.IsNullOrEmpty(input.Str("Venue")) && FindId(store, "Venues", "VenueId", input.Str("Venue")) == null)
            {
                return Reply("SaveTeamFixture", "Venue not found");
            }
            var time = input.Str("Time");
            if (TimeSpan.TryParse(time, CultureInfo.InvariantCulture, out var at))
            {
                day = day.Value.Add(at);
                time = at.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
            }
            fixture["PlayedOn"] = Iso(day.Value);
            fixture["Time"] = time;
            fixture["VenueId"] = string.IsNullOrEmpty(input.Str("Venue")) ? null : input.Str("Venue");
            if (SameId(input.Str("HomeParticipantId"), fixture.Str("HomeTeamId")) || SameId(input.Str("HomeParticipantId"), fixture.Str("AwayTeamId")))
            {
                fixture["HomeParticipantId"] = input.Str("HomeParticipantId");
            }
            return Reply("SaveTeamFixture", "Success");
        }

        /// <summary>
        /// Swaps a side's kit for the fixture between its home and away kit.
        /// </summary>
        static JsonNode SwitchKit(RouteRequest request)
        {
            var input = request.Input("SwitchKitInput");
            var store = request.Store;
            var fixture = FindId(store, "Fixtures", "MatchId", input.Str("MatchId"));
            var member = fixture == null ? null : CurrentMember(store, input.Str("Username"), fixture.Str("CommunityId"));
            var side = fixture == null ? null : SameId(fixture.Str("HomeTeamId"), input.Str("ParticipantId")) ? "Home" : SameId(fixture.Str("AwayTeamId"), input.Str("ParticipantId")) ? "Away" : null;
            if (side == null || !CanManageFixture(store, fixture, member))
            {
                return Reply("SwitchKit", new JsonObject { ["Details"] = new JsonObject { ["Success"] = false, ["Message"] = "The kit cannot be changed" } });
            }
            fixture[side + "Kit"] = (fixture.Str(side + "Kit") ?? "Home") == "Home" ? "Away" : "Home";
            return Reply("SwitchKit", new JsonObject
            {
                ["Details"] = new JsonObject { ["Success"] = true, ["Message"] = "Kit changed" },
                ["Kit"] = Kit(fixture, Team(store, input.Str("ParticipantId")), side)
            });
        }

        static JsonNode DisableWarning(RouteRequest request)
        {
            var input = request.Input("WarningDismissModel");
            if (Member(request.Store, input.Str("UserId")) == null)
            {
                return Reply("DisableWarning", new JsonObject { ["Success"] = false, ["Message"] = "Member not found" });
            }
            request.Store.Insert("WarningDismissals", new JsonObject { ["UserId"] = input.Str("UserId"), ["DismissType"] = input.Int("DismissType") });
            return Reply("DisableWarning", new JsonObject { ["Success"] = true });
        }

        /// <summary>
        /// Change requests: a captain of one side proposes a new date and time ("dd/MM/yyyy"); a
        /// captain of the other side accepts (the fixture moves) or rejects it.
        /// </summary>
        static JsonNode ChangeRequest(RouteRequest request, string method)
        {
            var input = request.Input("FixtureListItem");
            var store = request.Store;
            var fixture = FindId(store, "Fixtures", "MatchId", input.Str("MatchId"));
            var member = fixture == null ? null : CurrentMember(store, input.Str("UserName"), fixture.Str("CommunityId"));
            var teamId = input["MyTeam"].Str("Id");
            var team = fixture != null && (SameId(fixture.Str("HomeTeamId"), teamId) || SameId(fixture.Str("AwayTeamId"), teamId)) ? Team(store, teamId) : null;
            var open = fixture?["ChangeRequest"] as JsonObject;
            var pending = fixture.Str("FixtureState") == "Pending" && open != null;
            if (fixture == null)
            {
                return Reply(method, "Fixture not found");
            }
            if (team == null || !(IsCaptain(team, member?.Str("MemberId")) || IsOrganiser(Activity(store, fixture), member)))
            {
                return Reply(method, "Only a captain of either team can handle change requests");
            }
            if (method == "AcceptChangeRequest" || method == "RejectChangeRequest")
            {
                if (!pending)
                {
                    return Reply(method, "There is no open change request");
                }
                if (SameId(open["RequestedByTeam"].Str("Id"), team.Str("TeamId")))
                {
                    return Reply(method, "The other team must answer this change request");
                }
                if (method == "AcceptChangeRequest")
                {
                    var day = ParseDay(open.Str("ProposedDateForMobile")).Value;
                    if (TimeSpan.TryParse(open.Str("ProposedTime"), CultureInfo.InvariantCulture, out var at))
                    {
                        day = day.Add(at);
                        fixture["Time"] = at.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                    }
                    fixture["PlayedOn"] = Iso(day);
                }
                open["RespondedByUser"] = new JsonObject { ["Id"] = member?.Str("MemberId"), ["Name"] = member?.Str("Name") };
                open["Message"] = input["ChangeRequest"].Str("Message");
                fixture["FixtureState"] = method == "AcceptChangeRequest" ? "ChangeRequestAccepted" : "ChangeRequestRejected";
                return Reply(method, "Success");
            }
            // The first request is saved from the fixture's form; "Raise New Request" on an open
            // or answered one replaces it.
            if (method == "SaveChangeRequest" && pending)
            {
                return Reply(method, "This fixture already has an open change request");
            }
            var proposed = input["ChangeRequest"];
            var date = ParseDay(proposed.Str("ProposedDateForMobile"));
            if (!date.HasValue || string.IsNullOrEmpty(proposed.Str("ProposedTime")))
            {
                return Reply(method, "Please choose the proposed date and time");
            }
            if (date.Value.Date < DateTime.Today)
            {
                return Reply(method, "The proposed date is in the past");
            }
            fixture["ChangeRequest"] = new JsonObject
            {
                ["Id"] = open?.Str("Id") ?? store.NewId("changerequests"),
                ["RequestedByTeam"] = new JsonObject { ["Id"] = team.Str("TeamId"), ["Name"] = team.Str("TeamName") },
                ["RequestedByUser"] = new JsonObject { ["Id"] = member?.Str("MemberId"), ["Name"] = member?.Str("Name") },
                ["ProposedDate"] = proposed.Str("ProposedDate"),
                ["ProposedTime"] = proposed.Str("ProposedTime"),
                ["ProposedDateForMobile"] = date.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                ["Message"] = proposed.Str("Message"),
                ["SendTo"] = input.Str("SendChangeRequestTo")
            };
            fixture["FixtureState"] = "Pending";
            return Reply(method, "Success");
        }
    }
}
