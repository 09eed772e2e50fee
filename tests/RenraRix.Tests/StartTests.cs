using Xunit;

namespace RenraRix.Tests
{
    [Collection("Host")]
    public class StartTests
    {
        [Fact]
        public void FirstLaunch_ShowsTheFinder()
        {
            using (var host = AppHost.Start())
            {
                host.WaitFor("== BEActivityFinderHomePage");
            }
        }
    }
}
