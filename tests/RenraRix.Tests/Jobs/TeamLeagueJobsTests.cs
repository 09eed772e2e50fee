/*
 * Drives the app through the club's team, fixture, league, ladder, tournament, points-table and
 * leaderboard screens, and checks both the returned screen text and the records in the server
 * store the host exposes. Each test gets a Host from SignedIn or OpenTile, or opens a tile later
 * with OpenRiversideTile. It sends text commands through Do, blocks on WaitFor until a line
 * appears, and disposes the host when its using block ends. Some tests edit store records before
 * opening a page to set up a state, and Record fetches the one record to assert on. The class
 * shares the "Host" xUnit collection with the start-up tests, so xUnit does not run them in
 * parallel with each other.
 */
using System.Linq;
using System.Text.Json.Nodes;
using RenraRix.FormsHost;
using RenraRix.Server;
using Xunit;

namespace RenraRix.Tests
{
    /// <summary>
    /// Teams, fixtures, results, leagues, ladders, tournaments, points tables and leaderboards of
    /// Riverside Tennis Club.
    /// </summary>
    [Collection("Host")]
    public class TeamLeagueJobsTests
    {
        /// <summary>
        /// Starts the app with a saved login for the given account and a fixed location argument,
        /// then waits for the feed page. Agree is tapped only when that screen shows it, so callers
        /// get the feed whether or not the prompt appeared. The account name also fills the third
        /// SavedLogin argument.
        /// </summary>
        static Host SignedIn(string userName, string password)
        {
            var host = AppHost.Start(() => AppHost.SavedLogin(userName, password, userName), "51.46,-0.21");
            var screen = host.WaitFor("== FeedPostListPage");
            if (screen.Contains("button: Agree"))
            {
                host.Do("tap Agree");
            }
            return host;
        }

        /// <summary>
        /// Signs in and opens a feature tile of Riverside Tennis Club's home.
        /// </summary>
        static Host OpenTile(string tile, string userName = "alex@example.com", string password = "Alex!2024")
        {
            var host = SignedIn(userName, password);
            AppHost.OpenRiversideTile(host, tile);
            return host;
        }

        /// <summary>
        /// Returns the single record in the collection whose key field equals id; Single throws
        /// when none or several match, which fails the test. Tests read the returned object again
        /// after later screen steps and edit it before opening pages, so they rely on it following
        /// the stored record.
        /// </summary>
        static JsonObject Record(Host host, string collection, string key, string id)
        {
            return host.Server.Store.Where(collection, r => r.Str(key) == id).Single();
        }

        /// <summary>
        /// Opening another team and tapping Join team must hand off to the web join page for
        /// teamId=2, and two backs return to the team list. On the member's own team hub the
        /// captain's name must appear once, and adding a player from Not in the team must put
        /// members/5 into teams/1.
        /// </summary>
        [Fact]
        public void Teams_JoinAnotherTeamAndAddToMySquad()
        {
            using (var host = OpenTile("Teams"))
            {
                host.WaitFor("label: Riverside Blues");
                host.Do("tap Riverside Blues");
                host.WaitFor("button: Join team");
                var screen = host.Do("tap Join team");
                Assert.Contains("web: " + host.ServerUrl + "riverside-tennis-club/1/team-join?teamId=2", screen);
                host.Do("back");
                host.Do("back");
                host.Do("tap Riverside Reds");
                host.WaitFor("label: Welcome To Riverside Reds Team Hub");
                screen = host.WaitFor("label: Alex Smith\nlabel: Captain");
                Assert.Contains("label: Edit Captain or", screen);
                // Counting exact lines rather than using Contains catches the name being listed
                // twice on the hub.
                Assert.Single(screen.Split('\n'), l => l == "label: Alex Smith");
                screen = host.Do("tap Squad");
                Assert.Contains("label: Sam Jones", screen);
                Assert.Contains("label: Alex Smith", screen);
                host.Do("tap Not in the team");
                host.WaitFor("label: Chris Taylor");
                // Ticks the first unchecked radio image in the non-member list; the store check
                // below expects that player to be members/5.
                host.Do("tap radio_uncheck.png");
                host.Do("tap Add to squad");
                Assert.Contains("[toast] Success", host.Output);
                Assert.Contains("members/5", Record(host, "Teams", "TeamId", "teams/1").Strings("Members"));
            }
        }

        [Fact]
        public void Fixtures_SetMyAvailability()
        {
            using (var host = OpenTile("Fixtures"))
            {
                host.WaitFor("label: " + AppHost.SeedDay(host, 2030, 6, 1, "ddd o MMM") + " 10:00 AM");
                var screen = host.Do("tap I'm not available");
                Assert.Contains("[toast] Changes saved", host.Output);
                Assert.Contains("members/1", Record(host, "TeamPlays", "Id", "teamplays/2").Strings("NotAvailable"));
                Assert.DoesNotContain("label: I'm available", screen);
            }
        }

        /// <summary>
        /// Sets the filter to Competition Fixtures, leaves for Results and comes back. Reopening
        /// the filter and applying it must still list the seeded fixture at its kick-off time.
        /// </summary>
        [Fact]
        public void Fixtures_FixtureTypeFilterSurvivesATabSwitch()
        {
            using (var host = OpenTile("Fixtures"))
            {
                var kickOff = "label: " + AppHost.SeedDay(host, 2030, 6, 1, "ddd o MMM") + " 10:00 AM";
                host.WaitFor(kickOff);
                host.Do("tap Filter");
                host.Do("tap All Fixtures");
                host.Do("tap Competition Fixtures");
                host.Do("tap SEE FIXTURES");
                host.Do("tap Results");
                host.Do("tap Upcoming fixtures");
                host.Do("tap Filter");
                Assert.Contains(kickOff, host.Do("tap SEE FIXTURES"));
            }
        }

        /// <summary>
        /// One captain moves the venue and files a change request for a later date, then signs out.
        /// The other captain signs in, opens the same fixture and accepts. fixtures/4 must end with
        /// venues/2, state ChangeRequestAccepted and a PlayedOn that starts with the proposed date.
        /// </summary>
        [Fact]
        public void Fixture_CaptainMovesTheVenueAndTheOtherCaptainAcceptsAChangeRequest()
        {
            using (var host = OpenTile("Fixtures"))
            {
                var kickOff = AppHost.SeedDay(host, 2030, 6, 1, "ddd o MMM") + " 10:00 AM";
                host.WaitFor("label: " + kickOff);
                host.Do("tap " + kickOff);
                host.WaitFor("label: Changing rooms open an hour before kick-off");
                // The third edit button on the fixture page is the one that opens the venue list
                // tapped next.
                host.Do("tap edit_button.png #3");
                host.Do("tap Harbour Ground");
                Assert.Contains("[toast] Fixture saved", host.Output);
                // Fetched once here and read again after the acceptance, so the later asserts see
                // the state that the other captain's action left.
                var fixture = Record(host, "Fixtures", "MatchId", "fixtures/4");
                Assert.Equal("venues/2", fixture.Str("VenueId"));
                host.Do("tap Fixture change request");
                // The request form shows the current date in day/month/year form, and tapping it
                // opens the picker that takes the ISO date.
                host.WaitFor("label: " + AppHost.SeedDay(host, 2030, 6, 1, "dd/MM/yyyy"));
                host.Do("tap " + AppHost.SeedDay(host, 2030, 6, 1, "dd/MM/yyyy"));
                host.Do("pick date = " + AppHost.SeedDay(host, 2030, 6, 15, "yyyy-MM-dd"));
                host.Do("tap Done");
                host.Do("type Add message = Pitch is booked");
                Assert.Contains("Your change request was submitted", host.Do("tap Send Fixture Change Request"));
                host.Do("answer OK");
                // Signs out through the settings footer and signs in as the other team's account
                // on the login screen that follows.
                host.Do("tap footer_setting.png");
                host.Do("tap Logout");
                host.Do("type EMAIL ADDRESS = sam@example.com");
                host.Do("type PASSWORD = Sam!2024");
                host.Do("tap Login");
                host.WaitFor("== FeedPostListPage");
                AppHost.OpenRiversideTile(host, "Fixtures");
                host.WaitFor("label: " + kickOff);
                host.Do("tap " + kickOff);
                host.WaitFor("== FixtureInfoPage");
                host.Do("tap Fixture change request");
                host.Do("type Notes = Fine by us");
                Assert.Contains("the fixture date/time was changed", host.Do("tap Accept"));
                Assert.Equal("ChangeRequestAccepted", fixture.Str("FixtureState"));
                Assert.StartsWith(AppHost.SeedDay(host, 2030, 6, 15, "yyyy-MM-dd"), fixture.Str("PlayedOn"));
            }
        }

        /// <summary>
        /// Seeds a Pending change request from teams/1, for the SeedDay June 15 date, directly on
        /// fixtures/4, then accepts it without typing a note. The stored request's Message must
        /// stay null or empty.
        /// </summary>
        [Fact]
        public void AcceptingAChangeRequestWithoutANote_SendsNoNote()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024"))
            {
                var fixture = Record(host, "Fixtures", "MatchId", "fixtures/4");
                fixture["FixtureState"] = "Pending";
                fixture["ChangeRequest"] = new JsonObject { ["Id"] = "changerequests/1", ["RequestedByTeam"] = new JsonObject { ["Id"] = "teams/1" }, ["ProposedDateForMobile"] = AppHost.SeedDay(host, 2030, 6, 15, "dd/MM/yyyy"), ["ProposedTime"] = "10:00" };
                AppHost.OpenRiversideTile(host, "Fixtures");
                var kickOff = AppHost.SeedDay(host, 2030, 6, 1, "ddd o MMM") + " 10:00 AM";
                host.WaitFor("label: " + kickOff);
                host.Do("tap " + kickOff);
                host.WaitFor("== FixtureInfoPage");
                host.Do("tap Fixture change request");
                Assert.Contains("the fixture date/time was changed", host.Do("tap Accept"));
                Assert.True(string.IsNullOrEmpty(fixture["ChangeRequest"].Str("Message")));
            }
        }

        /// <summary>
        /// After upgrading the account, picks the winner and types 2 and 1 on the scorecard.
        /// fixtures/3 must store them as the first entries of HomeScores and AwayScores, and the
        /// JSON numbers are read back as double.
        /// </summary>
        [Fact]
        public void EnterAResult_SavesTheScores()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024"))
            {
                AppHost.Upgrade(host, "sam@example.com");
                AppHost.OpenRiversideTile(host, "Fixtures");
                var kickOff = AppHost.SeedDay(host, 2030, 5, 18, "ddd o MMM") + " 2:00 PM";
                host.WaitFor("label: " + kickOff);
                host.Do("tap " + kickOff);
                host.WaitFor("== FixtureInfoPage");
                host.Do("tap Scorecard");
                host.WaitFor("label: Select result");
                host.Do("tap Select result");
                host.Do("tap Harbour Hawks - Winner");
                host.Do("type Goals = 2");
                // The second score box has no label text, so it is addressed by an empty name; its
                // value is the away score asserted below.
                host.Do("type  = 1");
                host.Do("tap Save");
                Assert.Contains("[toast] Match saved", host.Output);
                var fixture = Record(host, "Fixtures", "MatchId", "fixtures/3");
                Assert.Equal(2, fixture["HomeScores"][0].GetValue<double>());
                Assert.Equal(1, fixture["AwayScores"][0].GetValue<double>());
            }
        }

        /// <summary>
        /// Fills the runs and two interruption rows and asks for the Duckworth-Lewis target. With
        /// no side marked as batting first, the app must refuse with an alert. Once the box is
        /// ticked, the label directly under the button must read 248.
        /// </summary>
        [Fact]
        public void CricketResult_DuckworthLewisTargetNeedsTheSideBattingFirst()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024"))
            {
                AppHost.Upgrade(host, "sam@example.com");
                AppHost.OpenRiversideTile(host, "Fixtures");
                var start = AppHost.SeedDay(host, 2030, 7, 7, "ddd o MMM") + " 1:00 PM";
                host.WaitFor("label: " + start);
                host.Do("tap " + start);
                host.WaitFor("== FixtureInfoPage");
                host.Do("tap Scorecard");
                host.WaitFor("button: Calculate DL>>>");
                host.Do("type Runs = 200");
                // Each add tap opens one more row; the bare #n targets below then address further
                // entry fields by position.
                host.Do("tap add_button.png");
                host.Do("tap add_button.png");
                host.Do("type Stop = 20");
                host.Do("type #2 = 100");
                host.Do("type #3 = 3");
                host.Do("type Start = 10");
                host.Do("type #4 = 100");
                host.Do("type #5 = 3");
                Assert.Contains("You must set which team batted first", host.Do("tap Calculate DL>>>"));
                host.Do("answer OK");
                host.Do("tap uncheck_blank.png");
                var screen = host.Do("tap Calculate DL>>>");
                Assert.Contains("button: Calculate DL>>>\nlabel: 248", screen);
            }
        }

        /// <summary>
        /// Opening the league must show Riverside Reds in row 1 of Division 1 with 1 and 3 after
        /// it. Following from the dots menu must create exactly one Follows record for leagues/1.
        /// Assert.Matches treats the expected text as a regular expression.
        /// </summary>
        [Fact]
        public void League_ShowsTheTableAndFollows()
        {
            using (var host = OpenTile("Leagues"))
            {
                host.WaitFor("label: Summer League");
                host.Do("tap Summer League");
                var screen = host.WaitFor("label: Division 1");
                Assert.Matches("button: 1\nlabel: Riverside Reds\nlabel: 1\nlabel: 3", screen);
                host.Do("tap graydots.png");
                screen = host.Do("tap Follow");
                Assert.Contains("You are now following Summer League", screen);
                Assert.Single(host.Server.Store.Where("Follows", f => f.Str("ActivityId") == "leagues/1"));
            }
        }

        /// <summary>
        /// Choosing the season that is already shown must leave one web view and one Assists label
        /// on the returned screen, so the season's content is not added a second time.
        /// </summary>
        [Fact]
        public void League_ChoosingTheSeasonAgainShowsItOnce()
        {
            using (var host = OpenTile("Leagues"))
            {
                host.WaitFor("label: Summer League");
                host.Do("tap Summer League");
                host.WaitFor("label: Assists");
                host.Do("tap 1");
                // #3 is the season in the picker's list, after the picker and the table's button 1.
                var lines = host.Do("tap 1 #3").Split('\n');
                Assert.Single(lines, l => l == "web: (html)");
                Assert.Single(lines, l => l == "- label: Assists");
            }
        }

        /// <summary>
        /// With an upgraded account, Add result with nobody selected must show the select-two
        /// alert. After ticking two participants, the winner and set scores are saved, the winner
        /// takes row 1, and the ladder's Matches grows to two. Deleting from the Matches tab and
        /// confirming must leave one.
        /// </summary>
        [Fact]
        public void Ladder_EnterAMatchThenDeleteIt()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024"))
            {
                AppHost.Upgrade(host, "sam@example.com");
                AppHost.OpenRiversideTile(host, "Ladders");
                host.WaitFor("label: Singles Ladder");
                host.Do("tap Singles Ladder");
                host.WaitFor("label: Alex Smith");
                Assert.Contains("Please select two participants", host.Do("tap Add result"));
                host.Do("answer Cancel");
                // Two taps on the unchecked box image select the two participants that the result
                // needs.
                host.Do("tap uncheck_blank.png");
                host.Do("tap uncheck_blank.png");
                host.Do("tap Add result");
                host.WaitFor("== LadderMatchResult");
                host.Do("tap Select result");
                host.Do("tap Sam Jones - Winner");
                host.Do("type Result = 4");
                host.Do("type #1 = 6");
                host.Do("type #2 = 3");
                host.Do("type #3 = 6");
                var screen = host.Do("tap Save");
                Assert.Matches("button: 1\nlabel: Sam Jones", screen);
                // Read before the deletion and checked again after it, relying on the object
                // following the stored ladder.
                var ladder = Record(host, "Ladders", "LadderId", "ladders/1");
                Assert.Equal(2, ladder["Matches"].AsArray().Count);
                host.Do("tap Matches");
                host.Do("tap redsquareminus.png");
                host.Do("answer Yes");
                Assert.Single(ladder["Matches"].AsArray());
            }
        }

        /// <summary>
        /// Without an upgrade, ticking a participant and tapping Add result must show the Upgrade
        /// required label and never open the result page.
        /// </summary>
        [Fact]
        public void LadderResult_NeedsASubscription()
        {
            using (var host = OpenTile("Ladders"))
            {
                host.WaitFor("label: Singles Ladder");
                host.Do("tap Singles Ladder");
                host.WaitFor("button: Add result");
                host.Do("tap uncheck_blank.png");
                var screen = host.Do("tap Add result");
                Assert.Contains("label: Upgrade required", screen);
                Assert.DoesNotContain("== LadderMatchResult", screen);
            }
        }

        /// <summary>
        /// The cup page must show its semi-finals draw. Sign-up must switch the button to Leave and
        /// put members/1 first in the SignedUp list of signupsheets/2.
        /// </summary>
        [Fact]
        public void Tournament_ShowsTheDrawAndSignsUp()
        {
            using (var host = OpenTile("Tournaments"))
            {
                host.WaitFor("label: Club Cup");
                host.Do("tap Club Cup");
                var screen = host.WaitFor("button: Sign-up");
                Assert.Contains("label: Semi-finals", screen);
                Assert.Contains("label: Valley Vikings", screen);
                screen = host.Do("tap Sign-up");
                Assert.Contains("button: Leave", screen);
                var sheet = Record(host, "SignupSheets", "Id", "signupsheets/2");
                Assert.Equal("members/1", sheet["SignedUp"][0].Str("Id"));
            }
        }

        /// <summary>
        /// Eleven upcoming fixtures of the cup: the first page shows ten, Load More adds the last.
        /// </summary>
        [Fact]
        public void Tournament_LoadMoreShowsTheNextFixtures()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024"))
            {
                var store = host.Server.Store;
                // Inserts eight extra cup fixtures, fixtures/101 to fixtures/108, on July 1 to 8
                // at 11:00 between teams/1 and teams/4, with empty scores and no result.
                for (int i = 1; i <= 8; i++)
                {
                    // The asserted labels are built with SeedDay, so the inserted dates also add
                    // the store's DateShiftDays offset.
                    var day = new System.DateTime(2030, 7, i, 11, 0, 0).AddDays(store.DateShiftDays);
                    store.Insert("Fixtures", new JsonObject
                    {
                        ["MatchId"] = "fixtures/" + (100 + i), ["CommunityId"] = "CommunityDocuments/1", ["ActivityType"] = "Tournament",
                        ["ActivityId"] = "tournaments/1", ["ActivityName"] = "Club Cup", ["HomeTeamId"] = "teams/1", ["AwayTeamId"] = "teams/4",
                        ["PlayedOn"] = day.ToString("s"), ["Time"] = "11:00", ["VenueId"] = "venues/1",
                        ["HomeScores"] = new JsonArray(), ["AwayScores"] = new JsonArray(), ["Result"] = "None", ["FixtureState"] = "None"
                    });
                }
                AppHost.OpenRiversideTile(host, "Tournaments");
                host.WaitFor("label: Club Cup");
                host.Do("tap Club Cup");
                // The favourite toolbar item may read "Fixtures" too (a title another page set).
                host.Do(host.WaitFor("button: Sign-up").Contains("toolbar: Fixtures") ? "tap Fixtures #2" : "tap Fixtures");
                host.WaitFor("Load More...");
                var screen = host.Do("tap Load More...");
                // After Load More, the last inserted fixture must appear, and the June 8 fixture
                // must appear exactly once, so the next page does not repeat rows.
                Assert.Contains("label: " + AppHost.SeedDay(host, 2030, 7, 8, "ddd o MMM") + " 11:00 AM", screen);
                Assert.Single(screen.Split('\n'), l => l == "label: " + AppHost.SeedDay(host, 2030, 6, 8, "ddd o MMM") + " 11:00 AM");
            }
        }

        /// <summary>
        /// Tapping the table must open the point-table web report for pointstables/1. Following the
        /// institution-table link must then render a table whose row 1 is Riverside with 20.
        /// </summary>
        [Fact]
        public void PointsTable_OpensItsReport()
        {
            using (var host = OpenTile("Points tables"))
            {
                host.WaitFor("label: Inter-club Points");
                var screen = host.Do("tap Inter-club Points");
                Assert.Contains("web: " + host.ServerUrl + "riverside-tennis-club/1/report-displaypointtable?innerId=pointstables/1", screen);
                host.Do("follow https://synorex.example/riverside-tennis-club/1/report-displayinstitutiontable/1/Inter-club%20Points");
                screen = host.WaitFor("label: Harbour");
                Assert.Matches("label: 1\n  label: Riverside\n  label: 20", screen);
            }
        }

        /// <summary>
        /// Opens the signed-in member's row, types 19 minutes and 45 seconds into the second MM and
        /// SS fields, and saves. The value lands on members/1's row as "00:19:45:00", and
        /// members/2's InputValue2 must stay null, so saving touches only the edited row.
        /// </summary>
        [Fact]
        public void Leaderboard_SavesMyTime()
        {
            using (var host = OpenTile("Leaderboards"))
            {
                host.WaitFor("label: Club 5k");
                host.Do("tap Club 5k");
                host.WaitFor("label: Alex Smith");
                host.Do("tap Alex Smith");
                host.Do("type MM #2 = 19");
                host.Do("type SS #2 = 45");
                var screen = host.Do("tap Save results");
                Assert.Contains("Your Leaderboard has been saved", screen);
                var rows = Record(host, "Leaderboards", "LeaderboardId", "leaderboards/1")["Rows"].AsArray();
                Assert.Equal("00:19:45:00", rows.Single(r => r.Str("ParticipantId") == "members/1").Str("InputValue2"));
                Assert.Null(rows.Single(r => r.Str("ParticipantId") == "members/2").Str("InputValue2"));
            }
        }

        /// <summary>
        /// Same entry and check as the test above, but first taps the up arrow and waits for the
        /// down arrow image, so the save must still reach members/1's row after that reload.
        /// </summary>
        [Fact]
        public void Leaderboard_SavesMyTimeAfterAReload()
        {
            using (var host = OpenTile("Leaderboards"))
            {
                host.WaitFor("label: Club 5k");
                host.Do("tap Club 5k");
                host.WaitFor("label: Alex Smith");
                host.Do("tap uparrow.png");
                host.WaitFor("image: downarrow.png");
                host.Do("type MM #2 = 19");
                host.Do("type SS #2 = 45");
                var screen = host.Do("tap Save results");
                Assert.Contains("Your Leaderboard has been saved", screen);
                var rows = Record(host, "Leaderboards", "LeaderboardId", "leaderboards/1")["Rows"].AsArray();
                Assert.Equal("00:19:45:00", rows.Single(r => r.Str("ParticipantId") == "members/1").Str("InputValue2"));
            }
        }

        /// <summary>
        /// Prepares leaderboards/2 in the store: marks it free, sets the first row Played, inserts
        /// rows-3b for members/1 with target 1.60 at index 1, and marks the next row Next. Choosing
        /// the green check on the member's row and saving must store "Y" in InputValue1 of rows-4.
        /// </summary>
        [Fact]
        public void MultiTargetLeaderboard_SavesAPassToItsParticipant()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024"))
            {
                var board = Record(host, "Leaderboards", "LeaderboardId", "leaderboards/2");
                board["IsFreeInstance"] = true;
                var rows = board["Rows"].AsArray();
                rows[0]["RowState"] = "Played";
                rows.Insert(1, new JsonObject { ["Id"] = "rows-3b", ["ParticipantId"] = "members/1", ["TargetValueForRow"] = "1.60", ["RowState"] = "Next" });
                // After the insert, index 2 holds the row that was at index 1 before it.
                rows[2]["RowState"] = "Next";
                AppHost.OpenRiversideTile(host, "Leaderboards");
                host.WaitFor("label: High Jump");
                host.Do("tap High Jump");
                host.WaitFor("label: Sam Jones");
                host.Do("tap Sam Jones");
                host.Do("tap drpBlueArrow.png");
                host.Do("tap greencheck");
                host.Do("tap Save results");
                Assert.Equal("Y", rows.Single(r => r.Str("Id") == "rows-4").Str("InputValue1"));
            }
        }
    }
}
