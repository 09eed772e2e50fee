/*
 * Satisfies IApiClient with a MockChallengeClient created once per instance, in place of the Refit
 * client.
 */
using RenraRix.Api.Mocks;

namespace RenraRix.Api
{
    public class MockApiClient : IApiClient
    {
        public IChallengeClient Challenges { get; } = new MockChallengeClient();
    }
}
