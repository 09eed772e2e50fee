/*
 * Starts the app with no saved login, or with a saved one, and checks which page it opens. First
 * launch opens the finder, a valid login opens the feed, and an account whose subscription has run
 * out opens the expiry page. When the password no longer matches, an alert appears, and its Cancel
 * leads to the login screen.
 */
using Xunit;

namespace RenraRix.Tests
{
    /// <summary>
    /// Shares the "Host" collection with the other app tests, so xUnit runs them one at a time
    /// rather than in parallel.
    /// </summary>
    [Collection("Host")]
    public class StartTests
    {
        [Fact]
        public void FirstLaunch_ShowsTheFinderWithItsSettingsFromTheBackend()
        {
            using (var host = AppHost.Start())
            {
                var screen = host.WaitFor("button: Find Clubs");
                Assert.StartsWith("== BEActivityFinderHomePage", screen);
                Assert.Contains("label: Find sport near you", screen);
            }
        }

        [Fact]
        public void ReturningUser_SignsInInTheBackgroundAndSeesTheFeed()
        {
            using (var host = AppHost.Start(() => AppHost.SavedLogin("alex@example.com", "Alex!2024", "Alex Smith")))
            {
                host.WaitFor("== FeedPostListPage");
            }
        }

        [Fact]
        public void ReturningUser_WithAnExpiredSubscription_SeesTheExpiryPage()
        {
            using (var host = AppHost.Start(() => AppHost.SavedLogin("jo@example.com", "Jo!2024", "Jo Brown")))
            {
                var screen = host.WaitFor("== SubscriptionExpired");
                Assert.Contains("Subscription Expired", screen);
            }
        }

        [Fact]
        public void ReturningUser_WhoseLoginTheBackendRefuses_LandsOnTheLoginScreen()
        {
            using (var host = AppHost.Start(() => AppHost.SavedLogin("alex@example.com", "Changed!2024", "Alex Smith")))
            {
                host.WaitFor("Username or password is incorrect");
                host.Do("answer Cancel");
                host.WaitFor("== LoginViewFinder");
            }
        }
    }
}
