/*
 * Holds one participant's standing in a challenge: best and total results in time, number and
 * computed text form, completion, position, entries and rewards earned, plus team-tracker links.
 * The constructor creates the entry, linked-data and reward lists.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.Common.Models.FitnessTrackers;

namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeParticipant
    {
        public string Id { get; set; }
        public string ParticipantId { get; set; }
        public string Name { get; set; }
        public string ChallengeId { get; set; }
        public ChallengeParticipantType ChallengeParticipantType { get; set; }
        /// <summary>
        /// Best and Total results each come as time, number and computed text; which are filled
        /// depends on the challenge's result type.
        /// </summary>
        public TimeSpan? BestTimeResult { get; set; }
        public double? BestNumberResult { get; set; }
        public string BestComputedResult { get; set; }
        public double? TotalNumberResult { get; set; }
        public TimeSpan? TotalTimeResult { get; set; }
        public string TotalComputedResult { get; set; }
        public bool Completed { get; set; }
        public List<string> LinkedDataList { get; set; }
        public int Position { get; set; }
        public List<ChallengeEntry> ChallengeEntries { get; set; }
        public string TeamCategoryId { get; set; }
        public List<RewardCompleted> RewardsForParticipant { get; set; }
        public string ParticipantImage { get; set; }
        public string ContainerId { get; set; }
        public string TeamTrackerGroupId { get; set; }
        /// <summary>
        /// Tracker is nullable, so a participant with no fitness tracker has null here.
        /// </summary>
        public TrackerType? Tracker { get; set; }
        public bool UseTeamApproval { get; set; }
        public IEnumerable<string> LeaderIds { get; set; }
        /// <summary>
        /// ChallengeEntries, LinkedDataList and RewardsForParticipant start empty; LeaderIds gets
        /// no default and stays null until set.
        /// </summary>
        public ChallengeParticipant()
        {
            ChallengeEntries = new List<ChallengeEntry>();
            LinkedDataList = new List<string>();
            RewardsForParticipant = new List<RewardCompleted>();
        }
    }
}
