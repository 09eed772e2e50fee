using System;
using System.Threading.Tasks;
using CommonServiceLocator;
using RenraRix.Api;
using RenraRix.Api.Models.Challenges;

namespace RenraRix.ViewModels.Challenges.ChallengeService
{
    /// <summary>
    /// Challenge calls of the view models over the Api part's client, resolved through the
    /// ServiceLocator as the challenge view models do.
    /// </summary>
    public class ChallengeServices
    {
        /// <summary>
        /// One participant's attempts in a challenge, or null when the call fails.
        /// </summary>
        public async Task<OtherResultsModalView> GetChallengeAttemptsForUserAsync(string communityId, string challengeId, string userId)
        {
            try
            {
                var apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
                return await apiClient.Challenges.GetChallengeAttemptsForUserAsync(communityId, challengeId, userId);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
