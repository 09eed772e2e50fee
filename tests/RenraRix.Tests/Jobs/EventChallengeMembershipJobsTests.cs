using RenraRix.FormsHost;
using RenraRix.Helpers;
using Xunit;

namespace RenraRix.Tests
{
    /// <summary>
    /// Events, challenges and memberships of Riverside Tennis Club, reached from its community home.
    /// </summary>
    [Collection("Host")]
    public class EventChallengeMembershipJobsTests
    {
        static Host SignedIn(string userName, string password)
        {
            return AppHost.Start(() =>
            {
                Settings.IsFirstTime = false;
                Settings.UserName = userName;
                Settings.Password = password;
                Settings.FirstName = userName;
            }, "51.46,-0.21");
        }

        /// <summary>
        /// Signs in and opens the feature tile of Riverside Tennis Club's home.
        /// </summary>
        static Host OpenTile(string tile, string userName = "alex@example.com", string password = "Alex!2024")
        {
            var host = SignedIn(userName, password);
            host.WaitFor("== FeedPostListPage");
            host.Do("tap footer_setting.png");
            host.Do("tap My communities");
            host.WaitFor("Riverside Tennis Club");
            host.Do("tap Riverside Tennis Club");
            host.WaitFor("label: " + tile);
            host.Do("tap " + tile);
            return host;
        }

        [Fact]
        public void J45_BrowseEvents_ShowsTheCompetitionsAndMyEntries()
        {
            using (var host = OpenTile("Events"))
            {
                host.WaitFor("Spring open tournament - 17th Apr 2027");
                host.Do("tap Spring open tournament - 17th Apr 2027");
                var screen = host.WaitFor("label: Mixed doubles cup");
                Assert.Contains("label: Singles plate", screen);
                host.Do("tap My Entries");
                screen = host.WaitFor("label: Open 1");
                Assert.Contains("button: Unpaid", screen);
                Assert.DoesNotContain("label: Mixed doubles cup", screen);
            }
        }
    }
}
