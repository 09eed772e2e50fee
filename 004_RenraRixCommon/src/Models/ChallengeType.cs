/*
 * Five challenge kinds, numbered 0 to 4 in declaration order.
 */
namespace RenraRix.Common.Models
{
    public enum ChallengeType
    {
        Team,
        TeeParticipant,
        GroupTeeParticipant,
        ActivityTracker,
        Fitness
    }
}
