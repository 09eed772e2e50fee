/*
 * Drives the app on a headless host through payments, credits, rewards, fitness-tracker
 * connections, help and maintenance links, and the subscription check on adding news. Each test
 * checks both the screen text and the backend store. SignedIn starts each host with a saved login
 * and phone content sizes, then waits for the feed and accepts the terms prompt when it shows.
 * OpenCommunity and OpenPayments walk from the footer menu into a community. Several tests change
 * the store before navigating, such as crediting an account, clearing tracker connections or
 * switching on maintenance. The last two tests each run two hosts one after another, and the
 * maintenance test starts its own backend server for the second one.
 */
using System.Linq;
using System.Text.Json.Nodes;
using RenraRix.FormsHost;
using RenraRix.Helpers;
using RenraRix.Server;
using Xunit;

namespace RenraRix.Tests.Jobs
{
    /// <summary>
    /// Payments, rewards, fitness trackers, help links and the subscription check, run through the
    /// app on the headless phone as a signed-in user.
    /// </summary>
    [Collection("Host")]
    public class PaymentRewardTrackerJobsTests
    {
        /// <summary>
        /// The same fixed location as the other job tests, passed to AppHost.Start by SignedIn.
        /// </summary>
        const string Riverside = "51.46,-0.21";

        static Host SignedIn(string userName, string password, string firstName)
        {
            // The sizes are written through Settings on every start, so no test depends on values
            // left by an earlier one.
            var host = AppHost.Start(() =>
            {
                AppHost.SavedLogin(userName, password, firstName);
                // The sizes the login page keeps on a phone (this host lays out no page).
                Settings.ContentWidth = "392";
                Settings.ContentHeight = "850";
            }, Riverside);
            host.WaitFor("== FeedPostListPage");
            // The terms prompt is accepted only when it appears, so each test reaches the same
            // feed either way.
            if (host.Screen.Contains("button: Agree"))
            {
                host.Do("tap Agree");
            }
            return host;
        }

        /// <summary>
        /// Menu, My communities, then a tap on the community (its home page, or a promotion over it).
        /// </summary>
        static void OpenCommunity(Host host, string name)
        {
            host.Do("tap footer_setting.png");
            host.WaitFor("== MenuListPage");
            host.Do("tap My communities");
            // The bare name is both the wait text and the tap target, so the community list must
            // show it before the tap.
            host.WaitFor(name);
            host.Do("tap " + name);
        }

        static void OpenPayments(Host host)
        {
            OpenCommunity(host, "Riverside Tennis Club");
            host.WaitFor("label: Payments");
            host.Do("tap Payments");
            host.WaitFor("== PaymentHomePage");
        }

        [Fact]
        public void Payments_ShowMyBalanceAndTransactions()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                // The 20 is credited before Payments opens; with the 6 debit listed under
                // Transactions, 20 − 6 gives the £14.00 balance that the first wait looks for.
                AppHost.Credit(host, "members/1", "merchants/1", 20);
                OpenPayments(host);
                var screen = host.WaitFor("£14.00");
                // The payments home also lists another member of the community.
                Assert.Contains("label: Sam Jones", screen);

                host.Do("tap Transactions");
                screen = host.WaitFor("-£6.00");
                Assert.Contains("£20.00", screen);
                // The transaction date is printed as day, full month name and year, followed by
                // the time.
                Assert.Contains(AppHost.SeedDay(host, 2024, 4, 9, "dd MMMM yyyy") + ", 19:30", screen);
            }
        }

        /// <summary>Opens Make Payment and fills it in as Alex paying Sam 5 by card, up to the CVV.</summary>
        static void FillMakePayment(Host host, string cardNumber, string expiryMonth)
        {
            // The fields are filled in form order; the caller adds a description if needed and
            // taps Confirm Payment itself.
            OpenPayments(host);
            host.Do("tap Make Payment");
            host.WaitFor("== MakePaymentPage");
            host.Do("tap drpBlueArrow.png");
            host.Do("tap Sam Jones");
            host.Do("type Enter Amount = 5");
            host.Do("type 16-Digit Card Number = " + cardNumber);
            host.Do("type Expiry Month = " + expiryMonth);
            host.Do("type Expiry Year = 30");
            host.Do("type CVV Code = 123");
        }

        [Fact]
        public void MakePayment_CardDeclined_ShowsTheDeclineAndRecordsNothing()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                // The test expects this card number to be declined; the rest of the form is valid.
                FillMakePayment(host, "4000000000000002", "12");
                host.Do("type Description = Court fee");
                host.Do("tap Confirm Payment");

                host.WaitFor("alert: Your card was declined.");
                host.Do("answer Close");
                Assert.Contains("== MakePaymentPage", host.Screen);
                // The store keeps its one existing payment log, so the declined attempt added no
                // entry.
                Assert.Single(host.Server.Store.All("PaymentLogs"));
            }
        }

        [Fact]
        public void MakePayment_AMistypedExpiryMonth_LeavesNoLoadingOverThePage()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                // "1." cannot be read as a month, and Do returns the screen right after the
                // Confirm Payment tap.
                FillMakePayment(host, "4242424242424242", "1.");
                var screen = host.Do("tap Confirm Payment");

                // The month can't be read, so nothing is paid; the page stays usable.
                Assert.Contains("== MakePaymentPage", screen);
                Assert.DoesNotContain("label: Loading", screen);
            }
        }

        [Fact]
        public void CreditPayment_AdminCreditsAMember()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam"))
            {
                OpenPayments(host);
                host.Do("tap Credit Payment");
                host.WaitFor("== PaymentRequestPage");
                host.Do("tap drpBlueArrow.png");
                // The member picker is searched by first name, and return submits the search
                // before the result is tapped.
                host.Do("type Search = Alex");
                host.Do("return Search");
                host.WaitFor("label: Alex Smith");
                host.Do("tap Alex Smith");
                host.Do("tap Done");
                host.Do("type £ = 10");
                host.Do("type Description = Rained off");
                host.Do("tap Make Credit");

                host.WaitFor("alert: Users successfully credited");
                // Exactly one log carries this description, and it must be a TopUp of 10 against
                // the picked member's id.
                var credit = host.Server.Store.All("PaymentLogs").Single(l => l.Str("Description") == "Rained off");
                Assert.Equal("members/1", credit.Str("MemberId"));
                Assert.Equal("TopUp", credit.Str("Type"));
                Assert.Equal(10, credit.Num("Amount"));
            }
        }

        [Fact]
        public void Rewards_ShowBalanceAndRedeemAReward()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                OpenCommunity(host, "Riverside Tennis Club");
                host.WaitFor("label: Rewards");
                host.Do("tap Rewards");
                var screen = host.WaitFor("label: Free court hour");
                // The list shows the current points balance and the threshold at which each reward
                // unlocks.
                Assert.Contains("label: 80 points", screen);
                Assert.Contains("label: Reward unlocked at 120 points", screen);

                host.Do("tap Go to reward");
                host.WaitFor("== RewardDetailPage");
                host.Do("tap Redeem for 50 pts");
                // Redeeming asks for confirmation, then opens the reward's web page and stores a
                // REDEEM points entry for this user and reward.
                host.Do("answer Redeem");
                host.WaitFor("web: https://riverside.example/rewards/court");
                var redeemed = host.Server.Store.All("RewardPoints").Single(p => p.Str("Action") == "REDEEM");
                Assert.Equal("alex@example.com", redeemed.Str("UserName"));
                Assert.Equal("rewards/1", redeemed.Str("RewardId"));

                host.Do("back");
                // Back on the list, the balance drops by the cost: 80 − 50 = 30.
                host.WaitFor("label: 30 points");
            }
        }

        [Fact]
        public void Rewards_ARewardWithoutDescription_Opens()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                // Nulling the stored description checks that the detail page still opens with that
                // field missing.
                host.Server.Store.Find("Rewards", "RewardId", "rewards/1")["Description"] = null;
                OpenCommunity(host, "Riverside Tennis Club");
                host.WaitFor("label: Rewards");
                host.Do("tap Rewards");
                host.WaitFor("label: Free court hour");
                host.Do("tap Go to reward");
                host.WaitFor("button: Redeem for 50 pts");
            }
        }

        [Fact]
        public void FitnessTrackers_DisconnectStrava_ConnectIsCancelledBySignIn()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                host.Do("tap footer_setting.png");
                host.Do("tap Fitness trackers");
                host.WaitFor("== FitnessTrackersPage");
                // Disconnect asks for confirmation; once confirmed, the row flips to Connect and
                // the user has no connection rows left in the store.
                host.Do("tap Disconnect");
                host.Do("answer Disconnect");
                host.WaitFor("label: Strava\nbutton: Connect");
                Assert.Empty(host.Server.Store.Where("TrackerConnections", c => c.Str("UserName") == "alex@example.com"));

                host.Do("tap Connect");
                // The sign-in line for the OAuth authorize page ends in cancelled, and the store
                // must stay without a connection for the user.
                Assert.Contains(host.Output, line => line.StartsWith("[sign-in] https://www.strava.com/oauth/authorize") && line.EndsWith("cancelled"));
                Assert.Empty(host.Server.Store.Where("TrackerConnections", c => c.Str("UserName") == "alex@example.com"));
            }
        }

        [Fact]
        public void FitnessTrackers_GarminSignInOpens_AndARefusedTokenExchangeLeavesIt()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                host.Do("tap footer_setting.png");
                host.Do("tap Fitness trackers");
                host.WaitFor("label: Garmin Connect");
                // The second Connect button opens the second tracker's sign-in page in the app.
                host.Do("tap Connect #2");
                host.WaitFor("web: https://connect.garmin.com/oauthConfirm?oauth_token=");
                // Following the callback with a token and verifier returns to the trackers page,
                // and the store must hold no Garmin connection afterwards.
                host.Do("follow https://renrarix.example/garmin/callback?oauth_token=t1&oauth_verifier=v1");
                host.WaitFor("== FitnessTrackersPage");
                Assert.DoesNotContain(host.Server.Store.All("TrackerConnections"), c => c.Str("TrackerType") == "Garmin");
            }
        }

        /// <summary>
        /// Choosing a tracker for a challenge: one connected on the way (here its sign-in is
        /// completed on the backend) comes back selected, and Continue can be tapped.
        /// </summary>
        [Fact]
        public void FitnessTrackers_ATrackerConnectedWhileChoosing_StaysSelected()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                // Clearing every connection means the only connected tracker later is the one
                // inserted below.
                host.Server.Store.All("TrackerConnections").Clear();
                // The challenge is switched to the TeeParticipant type before its tile is opened.
                host.Server.Store.Find("Challenges", "Id", "challenges/1")["ChallengeType"] = "TeeParticipant";
                AppHost.OpenRiversideTile(host, "Challenges");
                host.WaitFor("label: Club 5k");
                host.Do("tap Club 5k");
                host.WaitFor("label: Alex Smith");
                host.Do("tap Enter result");
                // The third tracker of the seed, whose sign-in opens a page in the app.
                var tracker = host.Server.Store.All("Trackers")[2];
                host.WaitFor("label: " + tracker.Str("DisplayName"));
                host.Do("tap Connect #3");
                // Any web page counts as the opened sign-in.
                host.WaitFor("web: ");
                host.Server.Store.Insert("TrackerConnections", new JsonObject { ["UserName"] = "alex@example.com", ["TrackerType"] = tracker.Str("TrackerName") });
                // Back returns to the chooser, which must mark the newly connected tracker as
                // Selected and show Continue.
                host.Do("back");
                var screen = host.WaitFor("button: Continue\n");
                // The row is matched as consecutive lines: the tracker's info, its sports list,
                // then the Selected button.
                Assert.Contains("label: " + tracker.Str("Info") + "\nlabel: Running, Cycling, Swimming, Walking\nbutton: Selected\n", screen);
            }
        }

        /// <summary>
        /// The menu's Help row opens the help page that the app configuration names; while the
        /// backend is down for maintenance, the maintenance page's status link opens in the browser.
        /// </summary>
        [Fact]
        public void HelpRowAndMaintenanceStatusLink_OpenTheirPages()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                host.Do("tap footer_setting.png");
                host.Do("tap Help & support");
                host.WaitFor("web: https://fenrivex.example/help");
            }
            // A separate backend is started so that maintenance can be switched on before any app
            // connects to it.
            using (var server = BackendServer.Start(0))
            {
                // InMaintenance is set before the host starts, and the test then expects the app
                // to open on the maintenance page.
                server.Store.Find("AppConfigs", "AppName", "fenrivex")["InMaintenance"] = true;
                // No location is passed here, and the host is pointed at this server's URL.
                using (var host = AppHost.Start(() => AppHost.SavedLogin("alex@example.com", "Alex!2024", "Alex"), null, server.Url))
                {
                    host.WaitFor("== MaintenancePage");
                    host.Do("tap Track our status here.");
                    Assert.Contains("[browser] https://status.example/", host.Output);
                }
            }
        }

        [Fact]
        public void AddNews_RefusedWithoutSubscription_OpenWithOne()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex"))
            {
                // This community first shows a membership promotion, which is closed with
                // blackcancel.png to reach its home page.
                OpenCommunity(host, "Harbour Tennis Club");
                host.WaitFor("== MembershipsPromotePage");
                host.Do("tap blackcancel.png");
                host.WaitFor("label: News");
                host.Do("tap News");
                host.WaitFor("== NewsList");
                host.Do("tap Add Post");
                // Without a subscription, Add Post brings up the upgrade prompt, and the editor
                // must not open.
                var screen = host.WaitFor("label: Upgrade required");
                Assert.DoesNotContain("== ManageNews", screen);
            }
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam"))
            {
                // With the subscription in place, the same tap opens the editor and no upgrade
                // prompt appears.
                AppHost.Upgrade(host, "sam@example.com");
                OpenCommunity(host, "Riverside Tennis Club");
                host.WaitFor("label: News");
                host.Do("tap News");
                host.WaitFor("== NewsList");
                host.Do("tap Add Post");
                var screen = host.WaitFor("== ManageNews");
                Assert.DoesNotContain("Upgrade required", screen);
            }
        }
    }
}
