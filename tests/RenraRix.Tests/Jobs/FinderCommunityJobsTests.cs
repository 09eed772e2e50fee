using System.Linq;
using Xunit;

namespace RenraRix.Tests.Jobs
{
    /// <summary>
    /// The activity finder and the community jobs, run through the app on the headless phone.
    /// </summary>
    [Collection("Host")]
    public class FinderCommunityJobsTests
    {
        /// <summary>
        /// Facilities are searched around the device's position; the map shows them as pins, and a
        /// smaller distance filter leaves none.
        /// </summary>
        [Fact]
        public void FindActivitiesNearMe_ListsMapsAndFiltersByDistance()
        {
            using (var host = AppHost.Start(location: "51.5,-0.12"))
            {
                host.WaitFor("button: Find Clubs");
                host.Do("tap Clubs");
                host.Do("tap Facilities");
                host.Do("tap Find Facilities");
                var screen = host.WaitFor("Found 1 Facilities");
                Assert.Contains("label: Riverside Courts", screen);
                Assert.Contains("label: 7.6", screen);

                screen = host.Do("tap Map");
                Assert.Contains("map: 51.5,-0.12", screen);
                Assert.Contains("pin: Riverside Courts", screen);

                host.Do("tap List");
                host.Do("tap Filter");
                host.Do("tap 10");
                host.Do("tap 5");
                screen = host.Do("tap OK");
                Assert.Contains("Found 0 Facilities", screen);
                Assert.Contains("No results found", screen);
            }
        }

        /// <summary>
        /// A facility's session booked through the activity portal: signed out, the app asks for a
        /// login first, then opens the session's signup page.
        /// </summary>
        [Fact]
        public void BookAFacilitySession_LogsInThenOpensTheSignup()
        {
            using (var host = AppHost.Start(location: "51.5,-0.12"))
            {
                host.WaitFor("button: Find Clubs");
                host.Do("tap Clubs");
                host.Do("tap Facilities");
                host.Do("tap Find Facilities");
                host.WaitFor("Found 1 Facilities");
                var screen = host.Do("tap Riverside Courts");
                Assert.Contains("== BEActivityDetailPage", screen);
                Assert.Contains("label: 15th December 2026", screen);

                host.Do("tap Book");
                host.WaitFor("== LoginViewFinder");
                host.Do("type EMAIL ADDRESS = alex@example.com");
                host.Do("type PASSWORD = Alex!2024");
                host.Do("tap Login");
                screen = host.WaitFor("== SignupDetailPage");
                Assert.Contains("label: Tuesday club night", screen);
                Assert.Contains("15 December 2026", screen);
            }
        }
    }
}
