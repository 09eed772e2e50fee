using RenraRix.FormsHost;
using RenraRix.Server;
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
            using (var host = OpenEvent())
            {
                var screen = host.Screen;
                Assert.Contains("label: Singles plate", screen);
                host.Do("tap My Entries");
                screen = host.WaitFor("label: Open 1");
                Assert.Contains("button: Unpaid", screen);
                Assert.DoesNotContain("label: Mixed doubles cup", screen);
            }
        }

        [Fact]
        public void J46_EnterACompetition_OpensTheBackendsBookingPage()
        {
            using (var host = OpenEvent())
            {
                host.Do("tap Enter");
                host.WaitFor("label: Recommended");
                host.Do("tap Open");
                var screen = host.Do("tap Enter");
                Assert.Contains("== SynorexFinderAutoLoginWebViewPage", screen);
                Assert.Matches("web: " + host.ServerUrl + "BookCompetitionTeam/1/1/1/1\\?", screen);
            }
        }

        [Fact]
        public void J46_PayTheEntryFee_CardDeclined_ThenPaidFromTheBalance()
        {
            using (var host = OpenEvent())
            {
                host.Do("tap My Entries");
                host.WaitFor("button: Unpaid");
                host.Do("tap Unpaid");
                host.WaitFor("label: Mixed doubles cup entry fee");
                host.Do("type Card Number = 4000000000000002");
                host.Do("type MM = 12");
                host.Do("type YY = 30");
                host.Do("type CVC = 123");
                host.Do("tap Confirm Payment");
                host.WaitFor("alert: Your card was declined.");
                host.Do("answer Close");
                Assert.Equal("Unpaid", host.Server.Store.Find("CompetitionPayments", "Id", "competitionpayments/1").Str("PaymentStatus"));
                host.Do("tap Pay from your balance (£14)");
                var screen = host.WaitFor("button: Paid");
                Assert.Contains("== EventsDisplayPage", screen);
                Assert.Equal("Paid", host.Server.Store.Find("CompetitionPayments", "Id", "competitionpayments/1").Str("PaymentStatus"));
            }
        }

        static Host OpenEvent()
        {
            var host = OpenTile("Events");
            host.WaitFor("Spring open tournament - 17th Apr 2027");
            host.Do("tap Spring open tournament - 17th Apr 2027");
            host.WaitFor("label: Mixed doubles cup");
            return host;
        }
    }
}
