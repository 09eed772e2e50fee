/*
 * Describes one event entry: month, day and date as separate strings, past, join-button and
 * overall flags, a group-play id, a sign-up status, the DateTime and its time as text.
 */
using System;
using RenraRix.Common;
using RenraRix.Common.Models.FitnessTrackers;
using RenraRix.Common.Models.Community;

namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeEventsModel
    {
        public string EventMonth { get; set; }
        public string EventDay { get; set; }
        public string EventDate { get; set; }
        public bool IsPastEvent { get; set; }
        public string GPId { get; set; }
        public bool IsJoinBtn { get; set; }
        public SignUpStatus Status { get; set; }
        public DateTime Date { get; set; }
        public string GroupPlayTime { get; set; }
        public bool IsOverall { get; set; }
    }
}
