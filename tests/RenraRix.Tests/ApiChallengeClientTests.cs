/*
 * Tests the challenge client in two ways. One test runs the real client against a local
 * HttpListener, answers its request by hand, and checks both the request sent and the parsed
 * reply. The other reads a leaderboard page from the mock client without any network.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Plugin.Settings;
using RenraRix.Api;
using RenraRix.Common;
using Xunit;

namespace RenraRix.Tests
{
    public class ApiChallengeClientTests
    {
        [Fact]
        public async Task ApiClientSendsTheChallengeRouteWithTheUserHeaderAndReadsTheChallenge()
        {
            // Binding to port 0 lets the system choose a free port; the probe then stops so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            // Points the client at the listener and saves the user name that ends up in the
            // request header.
            ServiceHelper.ServerUrl = $"http://127.0.0.1:{port}/";
            CrossSettings.Current.AddOrUpdateValue("username_key", "alex");

            IChallengeClient client = new ApiClient().Challenges;
            // The wait for the request starts before the call is made, so the request is caught
            // when it arrives.
            var contextTask = server.GetContextAsync();
            var call = client.GetChallengeAsync("1128", "97-C");
            if (await Task.WhenAny(contextTask, call) == call)
            {
                // The call ended before reaching the server: this throws its error.
                await call;
            }
            var context = await contextTask;
            byte[] body = Encoding.UTF8.GetBytes("{\"Id\":\"97-C\",\"Name\":\"my challenge\",\"TargetRewards\":[{\"Target\":\"10\",\"Points\":100}]}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            // Closing the response ends it, so the pending call can read the body and finish.
            context.Response.Close();
            var challenge = await call;

            Assert.Equal("RenraRixApiIChallengeClient", client.GetType().Name);
            Assert.Equal("GET", context.Request.HttpMethod);
            Assert.Equal("/api/Community/1128/Challenge/97-C", context.Request.Url.AbsolutePath);
            // The header holds the helper's encrypted form of the name, minus the "user=" prefix
            // that the helper's result begins with.
            Assert.Equal(ApiClient.EncryptStringToBytes_Aes("alex"), "user=" + context.Request.Headers["X-User"]);
            Assert.Equal("my challenge", challenge.Name);
            Assert.Equal(100, challenge.TargetRewards[0].Points);
        }

        [Fact]
        public async Task MockLeaderboardPagesByOffsetAndPageSize()
        {
            var entries = await new MockApiClient().Challenges.GetChallengeLeadearboardEntriesAsync("1128", "97-C", 40);

            // An offset of 40 gives positions 41 to 50, a page of ten entries after the offset.
            Assert.Equal(Enumerable.Range(41, 10), entries.Select(e => e.Position));
        }
    }
}
