/*
 * Exposes the challenge endpoints through a single Challenges client property.
 */
namespace RenraRix.Api
{
    public interface IApiClient
    {
        IChallengeClient Challenges { get; }

    }
}
