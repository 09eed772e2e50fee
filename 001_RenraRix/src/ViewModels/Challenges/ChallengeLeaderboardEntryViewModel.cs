/*
 * Wraps one LeaderboardEntryModel for a leaderboard row, passing its fields through read-only and
 * adding a default avatar, score text built with the unit label, and a colour for that label.
 */
using RenraRix.Api.Models.Challenges;
using Prism.Mvvm;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges
{
    public class ChallengeLeaderboardEntryViewModel : BindableBase
    {
        private readonly string _communityId;
        private readonly string _challengeId;
        private readonly LeaderboardEntryModel _leaderboardEntry;

        private string _unitLabel = string.Empty;

        public ChallengeLeaderboardEntryViewModel(string communityId, string challengeId, LeaderboardEntryModel leaderboardEntry, string unitLabel)
        {
            _communityId = communityId;
            _challengeId = challengeId;
            _unitLabel = unitLabel;
            _leaderboardEntry = leaderboardEntry;
        }
     
        public string UserId => _leaderboardEntry.UserId;

        public int Position => _leaderboardEntry.Position;

        /// <summary>
        /// A null, empty or whitespace avatar URL falls back to "person.png".
        /// </summary>
        public string AvatarUrl => !string.IsNullOrWhiteSpace(_leaderboardEntry.AvatarUrl) ? _leaderboardEntry.AvatarUrl : "person.png";

        public string Name => _leaderboardEntry.Name;

        /// <summary>
        /// Built by the ScoreText extension from the raw score and the unit label passed to the
        /// constructor.
        /// </summary>
        public FormattedString Score => _leaderboardEntry.Score.ScoreText(_unitLabel);

        public bool ShowInfo => _leaderboardEntry.ShowInfo;

        public string TrackerImage => _leaderboardEntry.TrackerImage;

        public bool ShowTrackerImage => _leaderboardEntry.TrackerImage.IsNotNullAndEmpty();

        /// <summary>
        /// White when the score is null, empty or "-", otherwise grey #515151.
        /// </summary>
        public Color UnitLabelColor => _leaderboardEntry.Score.IsNullOrEmpty() || (_leaderboardEntry.Score.IsNotNullOrEmpty() && _leaderboardEntry.Score.Equals("-")) ? Color.White : Color.FromHex("#515151");
        
        public int? Count => _leaderboardEntry.Count;
        
        public string TeamId => _leaderboardEntry.TeamId;
        
        public string TeamName => _leaderboardEntry.TeamName;
    }
}
