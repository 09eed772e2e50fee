using System.Linq;
using System.Text.Json.Nodes;
using RenraRix.FormsHost;
using RenraRix.Helpers;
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
        static Host SignedIn(string userName, string password)
        {
            var host = AppHost.Start(() =>
            {
                Settings.IsFirstTime = false;
                Settings.UserName = userName;
                Settings.Password = password;
                Settings.FirstName = userName;
            }, "51.46,-0.21");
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
            host.Do("tap footer_setting.png");
            host.Do("tap My communities");
            host.WaitFor("Riverside Tennis Club");
            host.Do("tap Riverside Tennis Club");
            host.WaitFor("label: " + tile);
            host.Do("tap " + tile);
            return host;
        }

        static JsonObject Record(Host host, string collection, string key, string id)
        {
            return host.Server.Store.Where(collection, r => r.Str(key) == id).Single();
        }

        [Fact]
        public void J35_MyTeams_OpensTheTeamHubWithItsSquad()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024"))
            {
                host.Do("tap footer_setting.png");
                host.Do("tap My teams");
                host.WaitFor("label: Riverside Reds");
                host.Do("tap Riverside Reds");
                var screen = host.WaitFor("label: Welcome To Riverside Reds Team Hub");
                Assert.Contains("label: Captain", screen);
                screen = host.Do("tap Squad");
                Assert.Contains("label: Sam Jones", screen);
                Assert.Contains("label: Alex Smith", screen);
            }
        }

        [Fact]
        public void J36_Fixtures_SetMyAvailability()
        {
            using (var host = OpenTile("Fixtures"))
            {
                host.WaitFor("label: Sat 1st Jun 10:00 AM");
                var screen = host.Do("tap I'm not available");
                Assert.Contains("[toast] Changes saved", host.Output);
                Assert.Contains("members/1", Record(host, "TeamPlays", "Id", "teamplays/2").Strings("NotAvailable"));
                Assert.DoesNotContain("label: I'm available", screen);
            }
        }

        [Fact]
        public void J37_Fixture_CaptainSendsAChangeRequest()
        {
            using (var host = OpenTile("Fixtures"))
            {
                host.WaitFor("label: Sat 18th May 2:00 PM");
                host.Do("tap Sat 18th May 2:00 PM");
                host.WaitFor("== FixtureInfoPage");
                host.Do("tap Fixture change request");
                host.WaitFor("label: 18/05/2030");
                host.Do("tap 18/05/2030");
                host.Do("pick date = 2030-05-25");
                host.Do("tap Done");
                host.Do("type Add message = Pitch is booked");
                var screen = host.Do("tap Send Fixture Change Request");
                Assert.Contains("Your change request was submitted", screen);
                var fixture = Record(host, "Fixtures", "MatchId", "fixtures/3");
                Assert.Equal("Pending", fixture.Str("FixtureState"));
                Assert.Equal("25/05/2030", fixture["ChangeRequest"].Str("ProposedDateForMobile"));
            }
        }

        [Fact]
        public void J38_EnterAResult_SavesTheScores()
        {
            using (var host = OpenTile("Fixtures", "sam@example.com", "Sam!2024"))
            {
                host.WaitFor("label: Sat 18th May 2:00 PM");
                host.Do("tap Sat 18th May 2:00 PM");
                host.WaitFor("== FixtureInfoPage");
                host.Do("tap Scorecard");
                host.WaitFor("label: Select result");
                host.Do("tap Select result");
                host.Do("tap Harbour Hawks - Winner");
                host.Do("type Goals = 2");
                host.Do("type  = 1");
                host.Do("tap Save");
                Assert.Contains("[toast] Match saved", host.Output);
                var fixture = Record(host, "Fixtures", "MatchId", "fixtures/3");
                Assert.Equal(2, fixture["HomeScores"][0].GetValue<double>());
                Assert.Equal(1, fixture["AwayScores"][0].GetValue<double>());
            }
        }
    }
}
