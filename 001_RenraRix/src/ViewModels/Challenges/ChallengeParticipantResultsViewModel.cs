using RenraRix.Api.Models.Challenges;
using RenraRix.Common.Models;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// One entrant who already has results, on the organiser's results tab. Results of activity
    /// tracker challenges come from the trackers, so those rows offer no entry.
    /// </summary>
    public class ChallengeParticipantResultsViewModel : ChallengeParticipantViewModel
    {
        public ChallengeParticipantResultsViewModel(string unitLabel, ChallengeParticipantModel participant, ChallengeType challengeType)
            : base(unitLabel, participant, challengeType)
        {
        }
    }
}
