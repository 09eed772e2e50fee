/*
 * Defines the enums that describe challenge settings, entries, participants, sign-up and
 * leaderboard views. Each member has an explicit value, so the integers Json.NET writes for them
 * by default stay fixed even if members are reordered.
 */
using Newtonsoft.Json;

namespace RenraRix.Api.Models.Challenges
{
    public enum ChallengeApproval
    {
        NoApproval = 0,
        Admin = 1,
        TeamAdmin = 2
    }

    public enum ChallengeBest
    {
        Highest = 0, Lowest = 1
    }

    public enum ChallengeCompletionType
    {
        AutoComplete = 0,
        AdminComplete = 1
    }

    public enum ChallengeEntryState
    {
        AwaitingApproval = 0,
        EntryAccepted = 1,
        EntryRejected = 2
    }

    public enum ChallengeEvent
    {
        Overall = 0,
        Past = 1,
        Weekly = 2,
        Event = 3
    }

    public enum ChallengeOverallResult
    {
        Best = 0,
        Total = 1
    }

    public enum ChallengeParticipantType
    {
        User = 0,
        Team = 1,
        TeamTracker = 2,
        Onetime = 3
    }

    /// <summary>
    /// Admin is 0 here but 1 in ChallengeApproval, so values must not be cast between the two
    /// enums.
    /// </summary>
    public enum ChallengePermissions
    {
        Admin = 0,
        TeamAdmin = 1,
        Participant = 2
    }

    public enum ChallengePointSetType
    {
        ReversePointsTable = 0,
        PositionPoints = 1
    }

    public enum ChallengeWhichView
    {
        MySchool = 0,
        All = 1
    }

    public enum DistanceType
    {
        Meters = 0,
        Kilometers = 1,
        Centimeters = 2
    }

    public enum GenderRestriction
    {
        None = 0, Male = 1, Female = 2
    }

    public enum SignUpStatus
    {
        NotInGroup = 0,
        Pending = 1,
        Available = 2,
        NotAvailable = 3,
        Reserved = 4,
        Attended = 5
    }

    public enum SkillLevel
    {
        Unspecified = 0,
        Mixed = 1,
        Beginner = 2,
        Intermediate = 3,
        Advanced = 4
    }

    /// <summary>
    /// Has the same members and values as ChallengeWhichView. The leaderboard client methods take
    /// the view as a string rather than either enum.
    /// </summary>
    public enum WhichView
    {
        MySchool = 0, All = 1
    }
}
