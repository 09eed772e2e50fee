using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RenraRix.Api.Models.Challenges;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// One row of the milestones path: a target with its points, or the user's own position on the
    /// path. Every row but the first has a connector above it, coloured like the row.
    /// </summary>
    public class MilestoneViewModel
    {
        private static readonly Color AchievedColor = Color.FromHex("#CCF3DB");
        private static readonly Color OpenColor = Color.FromHex("#E8E8E8");

        public Color BGColor { get; set; }
        public double PathHeight { get; set; } = 30;
        public bool ShowJoin { get; set; }
        public bool ShowMilestone { get; set; }
        public bool TargetAchived { get; set; }
        public string Target { get; set; }
        public string Points { get; set; }
        public Color PointTextColor { get; set; }
        public bool ShowProfile { get; set; }
        public ImageSource AvatarImageSource { get; set; }

        /// <summary>
        /// The challenge's targets in their order, with the user's row placed after the last target
        /// they reached. A target counts as reached when the user's total (or best) result meets it:
        /// at or above it, or at or below it for challenges where the lowest result wins. Users who
        /// have not joined get no row of their own.
        /// </summary>
        public static List<MilestoneViewModel> CreateMilestones(ChallengeModel challengeModel)
        {
            var milestones = new List<MilestoneViewModel>();
            if (challengeModel?.TargetRewards == null || challengeModel.TargetRewards.Count == 0)
            {
                return milestones;
            }

            var participant = challengeModel.HasJoined ? challengeModel.MyResult.Value : null;
            bool lowestWins = challengeModel.Challenge?.ChallengeBest == ChallengeBest.Lowest;
            int lastReached = -1;

            foreach (var target in challengeModel.TargetRewards)
            {
                bool reached = participant != null && IsReached(participant, target.Target, lowestWins);
                if (reached)
                {
                    lastReached = milestones.Count;
                }
                milestones.Add(new MilestoneViewModel
                {
                    ShowJoin = milestones.Count > 0,
                    ShowMilestone = true,
                    TargetAchived = reached,
                    Target = $"{target.Target} {challengeModel.UnitLabel}".Trim(),
                    Points = $"{target.Points} pts",
                    BGColor = reached ? AchievedColor : OpenColor,
                    PointTextColor = reached ? Color.FromHex("#00C44B") : Color.FromHex("#767676")
                });
            }

            if (participant != null)
            {
                var result = participant.TotalComputedResult.IsNotNullAndEmpty() ? participant.TotalComputedResult : participant.BestComputedResult;
                milestones.Insert(lastReached + 1, new MilestoneViewModel
                {
                    ShowJoin = lastReached >= 0,
                    ShowProfile = true,
                    Target = $"{result} {challengeModel.UnitLabel}".Trim(),
                    AvatarImageSource = participant.ParticipantImage.IsNotNullAndEmpty() ? participant.ParticipantImage : "person.png",
                    BGColor = lastReached >= 0 ? AchievedColor : OpenColor
                });
                if (lastReached + 2 < milestones.Count)
                {
                    milestones[lastReached + 2].ShowJoin = true;
                }
            }
            return milestones;
        }

        private static bool IsReached(ChallengeParticipant participant, string target, bool lowestWins)
        {
            if (double.TryParse(target, NumberStyles.Any, CultureInfo.InvariantCulture, out var numberTarget))
            {
                var score = participant.TotalNumberResult ?? participant.BestNumberResult;
                return score.HasValue && (lowestWins ? score.Value <= numberTarget : score.Value >= numberTarget);
            }
            if (TimeSpan.TryParse(target, CultureInfo.InvariantCulture, out var timeTarget))
            {
                var time = participant.TotalTimeResult ?? participant.BestTimeResult;
                return time.HasValue && (lowestWins ? time.Value <= timeTarget : time.Value >= timeTarget);
            }
            return false;
        }
    }
}
