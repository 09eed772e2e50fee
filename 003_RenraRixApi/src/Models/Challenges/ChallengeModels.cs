/*
 * Models for challenge participants, result attempts, leaderboard rows, target rewards and
 * team-tracker groups, shaped for JSON exchange through Newtonsoft. Classes marked with opt-in
 * serialization write and read only their [JsonProperty] members; the other classes use
 * Newtonsoft's default of all public properties. TeamTrackerGroup gets a creation timestamp from
 * BaseDocument. TargetRewardModel turns a text or time target into one number.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using RenraRix.Common;
using RenraRix.Common.Helpers;
using RenraRix.Common.Models;
using RenraRix.Common.Models.FitnessTrackers;
using Xamarin.Forms;

namespace RenraRix.Api.Models.Challenges
{
    /// <summary>
    /// Opt-in serialization means only the [JsonProperty] members cross the wire; Date and
    /// isRemoveVisible stay local to the app object.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ChallengeParticipantModel
    {
        [JsonProperty]
        public string ChallengeId { get; set; }
        [JsonProperty]
        public string ParticipantId { get; set; }
        [JsonProperty]
        public string UserId { get; set; }
        [JsonProperty]
        public string AvatarUrl { get; set; }
        [JsonProperty]
        public string Username { get; set; }
        /// <summary>
        /// Score is a Xamarin.Forms FormattedString rather than plain text, so it can carry styled
        /// spans.
        /// </summary>
        [JsonProperty]
        public FormattedString Score { get; set; }
        [JsonProperty]
        public int Position { get; set; }

        public string Date { get; set; }
        public bool isRemoveVisible { get; set; }
    }

    /// <summary>
    /// This class has no opt-in marker, so Newtonsoft serializes every public property; the
    /// [JsonProperty] attributes here do not change what is included.
    /// </summary>
    public class ChallengeParticipantsResultsModel
    {
        /// <summary>
        /// Gets or sets the participant list.
        /// </summary>
        /// <value>
        /// The participant list.
        /// </value>
        [JsonProperty]
        public List<ChallengeParticipantModel> ParticipantList { get; set; }

        /// <summary>
        /// Gets or sets the results entered.
        /// </summary>
        /// <value>
        /// The results entered.
        /// </value>
        [JsonProperty]
        public List<ChallengeParticipantModel> ResultsEntered { get; set; }

        /// <summary>
        /// Gets or sets the type of the challenge.
        /// </summary>
        /// <value>
        /// The type of the challenge.
        /// </value>
        [JsonProperty]
        public ChallengeType ChallengeType { get; set; }
    }

    /// <summary>
    /// Only one of Result, NumberResult and TimeResult is normally filled, depending on the
    /// challenge type; the nullable ones are omitted by value, not by attribute.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CreateChallengeAttemptModel
    {
        [JsonProperty]
        public string ParticipantId { get; set; }

        [JsonProperty]
        public string Result { get; set; }

        [JsonProperty]
        public double? NumberResult { get; set; }

        [JsonProperty]
        public System.TimeSpan? TimeResult { get; set; }

        [JsonProperty]
        public string ImageUrl { get; set; }

        [JsonProperty]
        public string VideoUrl { get; set; }
    }

    /// <summary>
    /// UseTeamApproval is a string here, while ChallengeParticipant holds the same idea as a bool.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LeaderboardEntryModel
    {
        [JsonProperty]
        public int Position { get; set; }

        [JsonProperty]
        public string UserId { get; set; }

        [JsonProperty]
        public string AvatarUrl { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Score { get; set; }

        [JsonProperty]
        public bool ShowInfo { get; set; }

        [JsonProperty]
        public string TrackerImage { get; set; }

        [JsonProperty]
        public string ContainerId { get; set; }

        [JsonProperty]
        public string TeamTrackerGroupId { get; set; }

        [JsonProperty]
        public string UseTeamApproval { get; set; }

        [JsonProperty]
        public TrackerType? Tracker { get; set; }

        [JsonProperty]
        public int? Count { get; set; }


        [JsonProperty]
        public string TeamName { get; set; }

        [JsonProperty]
        public string TeamId { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class TargetRewardModel
    {
        [JsonProperty]
        public string Target { get; set; }

        [JsonProperty]
        public int Points { get; set; }

        /// <summary>
        /// TimeTargetApp has no [JsonProperty], so it is never serialized; the app sets it locally.
        /// </summary>
        public double? TimeTargetApp { get; set; }

        /// <summary>
        /// Gives the target as a number. If Util.IsNotNull reports TimeTargetApp set, that value
        /// wins; otherwise Target is parsed with the invariant culture, e.g. TimeTargetApp null and
        /// Target "12.5" gives 12.5. A null Target parses as 0, and text that is not a number
        /// throws a FormatException.
        /// </summary>
        public double TargetForApp
        {
            get
            {
                return Util.IsNotNull(TimeTargetApp)
                  ? TimeTargetApp.Value
                  : System.Convert.ToDouble(Target, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Plain input bag with no serialization attributes; InviteMembers is not initialized and stays
    /// null until a caller sets it.
    /// </summary>
    public class TeamTrackerInput
    {
        public string ChallengeId { get; set; }
        public string TeamTrackerGroupId { get; set; }
        public string ContainerId { get; set; }
        public string GroupPlayManagerId { get; set; }
        public bool ManageTeam { get; set; }
        public string ApplicantId { get; set; }
        public bool IsReject { get; set; }
        public string ParticipantId { get; set; }
        public int TeamPosition { get; set; }
        public bool IsPrivate { get; set; }
        public List<string> InviteMembers { get; set; }
    }

    /// <summary>
    /// Construction runs BaseDocument first, so DateCreated is set before the two lists are
    /// created.
    /// </summary>
    public class TeamTrackerGroup : BaseDocument
    {
        public string Id { get; set; }
        public string CommunityId { get; set; }
        public string ChallengeId { get; set; }
        public string ContainerId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public string TeamCategoryId { get; set; }

        public List<string> Leaders { get; set; }
        /// <summary>
        /// These setters are internal, so only code in the same assembly can change them.
        /// </summary>
        public bool IsPrivate { get; internal set; }
        public bool AdminCreated { get; internal set; }
        public List<string> CompletedTargets { get; set; }

        /// <summary>
        /// Leaders and CompletedTargets start empty rather than null.
        /// </summary>
        public TeamTrackerGroup()
        {
            Leaders = new List<string>();
            CompletedTargets = new List<string>();
        }
    }

    /// <summary>
    /// DateCreated takes local DateTime.Now at construction; any later assignment, such as from
    /// stored data, replaces it.
    /// </summary>
    public class BaseDocument
    {
        public BaseDocument()
        {
            DateCreated = System.DateTime.Now;
        }

        public System.DateTime DateCreated { get; set; }
    }

    /// <summary>
    /// Both lists start empty, but TeamTrackerGroup stays null until assigned.
    /// </summary>
    public class TeamTrackerChallengeParticipantsAndApplicants
    {
        /// <summary>
        /// Gets or sets the team tracker group.
        /// </summary>
        /// <value>
        /// The team tracker group.
        /// </value>
        public TeamTrackerGroup TeamTrackerGroup { get; set; }
        public List<ChallengeParticipantModel> ParticipantList { get; set; }

        public List<ChallengeApplicantModel> Applicants { get; set; }

        public bool ShowPositions { get; set; }

        public bool ManageTeam { get; set; }

        public TeamTrackerChallengeParticipantsAndApplicants()
        {
            ParticipantList = new List<ChallengeParticipantModel>();
            Applicants = new List<ChallengeApplicantModel>();
        }
    }
}
