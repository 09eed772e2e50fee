/*
 * Has the same properties and constructor default as ChallengeApplicant, under a separate type.
 * DateApplied starts at the current UTC time, and TeamCategoryId can be set only within this
 * assembly.
 */
using System;
using RenraRix.Common.Models.FitnessTrackers;

namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeApplicantModel
    {
        public string Id { get; set; }
        public string ParticipantId { get; set; }
        public string Name { get; set; }
        public string ChallengeId { get; set; }
        public string ContainerId { get; set; }
        public string TeamTrackerGroupId { get; set; }
        public DateTime DateApplied { get; set; }
        public string TeamCategoryId { get; internal set; }
        public TrackerType? Tracker { get; set; }

        public ChallengeApplicantModel()
        {
            DateApplied = DateTime.UtcNow;
        }
    }
}
