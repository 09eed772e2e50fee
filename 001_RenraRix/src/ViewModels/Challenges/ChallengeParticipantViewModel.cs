using RenraRix.Api.Models.Challenges;
using RenraRix.Common.Models;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// One entrant on the organiser's results tab, with the button to enter a result for them.
    /// Results of activity tracker challenges come from the trackers, so those rows offer no entry.
    /// </summary>
    public class ChallengeParticipantViewModel
    {
        public ChallengeParticipantViewModel(string unitLabel, ChallengeParticipantModel participant, ChallengeType challengeType)
        {
            UnitLabel = unitLabel;
            ParticipantId = participant.ParticipantId;
            AvatarUrl = string.IsNullOrWhiteSpace(participant.AvatarUrl) ? "person.png" : participant.AvatarUrl;
            Username = participant.Username ?? string.Empty;
            Score = participant.Score?.ToString();
            ShowEnterResult = challengeType != ChallengeType.ActivityTracker;
        }

        public string ParticipantId { get; }
        public string AvatarUrl { get; }
        public string Username { get; }
        public string Score { get; }
        public string UnitLabel { get; }
        public bool ShowEnterResult { get; }
    }
}
