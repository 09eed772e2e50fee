/*
 * Collects, in one JSON shape, what a client shows for a single challenge: the embedded
 * ChallengeDoc definition and per-user standing such as joined, results, attempts left and
 * favorite. It also carries permission flags for entering, approving and managing teams, timing
 * and eligibility limits, tracker and group-play event details, and leaderboard, applicant and
 * leader lists. Newtonsoft.Json reads and writes it by declared property names. Nothing in the
 * class computes or checks values, so consistency between fields rests on whatever fills them.
 */
using Newtonsoft.Json;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using System;
using System.Collections.Generic;
using RenraRix.Common.Models.FitnessTrackers;

namespace RenraRix.Api.Models.Challenges
{
    [JsonObject]
    public class ChallengeModel
    {
        [JsonProperty]
        public string Id { get; set; }
        [JsonProperty]
        public string CommunityId { get; set; }
        [JsonProperty]
        public string UserId { get; set; }
        [JsonProperty]
        public string ParticipantId { get; set; }
        [JsonProperty]
        public string GroupPlayManagerId { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Description { get; set; }
        [JsonProperty]
        public bool HasUserResults { get; set; }
        [JsonProperty]
        public bool HasJoined { get; set; }
        [JsonProperty]
        public bool CanApproveResults { get; set; }

        [JsonProperty]
        public bool MustUploadMedia { get; set; }
        /// <summary>
        /// Holds TargetRewardModel items, a different type from the TargetReward list on
        /// ChallengeDoc, so entries cannot be copied across directly.
        /// </summary>
        [JsonProperty]
        public List<TargetRewardModel> TargetRewards { get; set; }



        /// <summary>
        /// Name, Description, CommunityId, MustUploadMedia, UnitLabel, ChallengeMeasurementType and
        /// GroupPlayManagerId also exist on this nested ChallengeDoc. The two copies are
        /// independent, so a builder must set both to keep them in step.
        /// </summary>
        [JsonProperty]
        public ChallengeDoc Challenge { get; set; }
        /// <summary>
        /// Each item pairs an int key with a ChallengeParticipant. Newtonsoft.Json writes a
        /// KeyValuePair as an object with Key and Value properties.
        /// </summary>
        [JsonProperty]
        public List<KeyValuePair<int, ChallengeParticipant>> TeamsImCaptainOf { get; set; }
        [JsonProperty]
        
        public List<KeyValuePair<int, ChallengeParticipant>> MyResults { get; set; }
        [JsonProperty]
        public bool ShowPositions { get; set; }
        [JsonProperty]
        public int? ClosingDays { get; set; }
        [JsonProperty]
        public bool CanEnterTeam { get; set; }
        [JsonProperty]
        public bool ShowResultTab { get; set; }
        [JsonProperty]
        public bool CanEnterResultsForApp { get; set; }

        /// <summary>
        /// KeyValuePair is a struct, so when unset this is never null but key 0 with a null
        /// participant. Check Value before use.
        /// </summary>
        [JsonProperty]
        public KeyValuePair<int, ChallengeParticipant> MyResult { get; set; }
        [JsonProperty]
        public int AttemptsRemaining { get; set; }
        /// <summary>
        /// Date and time of day arrive separately, and either may be null on its own, so combining
        /// them needs both present.
        /// </summary>
        [JsonProperty]
        public DateTime? StartDate { get; set; }
        [JsonProperty]
        public TimeSpan? StartTime { get; set; }
        [JsonProperty]
        public bool ChallengeHasEnded { get; set; }
        [JsonProperty]
        public bool SignupDeadlinePassed { get; set; }

        /// <summary>
        /// [JsonObject] keeps the default opt-out member mode, so this property is serialized like
        /// the others even though it lacks [JsonProperty].
        /// </summary>
        public List<SelectListItem> CategoryDropdown { get; set; }
        [JsonProperty]
        public int NumParticipants { get; set; }
        [JsonProperty]
        public ChallengeMeasurementType ChallengeMeasurementType { get; set; }
        [JsonProperty]
        public string UnitLabel { get; set; }
        [JsonProperty]
        public string ChallengeDateTime { get; set; }
        [JsonProperty]
        public List<KeyValuePair<string, string>> Trackers { get; set; }
        [JsonProperty]
        public string Disability { get; set; }
        [JsonProperty]
        public SkillLevel SkillLevel { get; set; }
        [JsonProperty]
        public GenderRestriction GenderRestriction { get; set; }
        [JsonProperty]
        public int? MinParticipantAge { get; set; }
        [JsonProperty]
        public int? MaxParticipantAge { get; set; }
        [JsonProperty]
        public string ChallengeStartingIn { get; set; }
        [JsonProperty]
        public List<GroupPlayListWithUserStatus> GroupPlayListWithUserStatus { get; set; }
        /// <summary>
        /// Nullable, so a missing start point stays null instead of reading as coordinates 0, 0.
        /// </summary>
        [JsonProperty]
        public double? StartLatitude { get; set; }
        [JsonProperty]
        public double? StartLongitude { get; set; }
        [JsonProperty]
        public string FilteredGroupPlay { get; set; }
        [JsonProperty]
        public SignUpStatus Status { get; set; }
        /// <summary>
        /// Not nullable: when absent from the payload it stays DateTime.MinValue.
        /// </summary>
        [JsonProperty]
        public DateTime EventGpDateAndTime { get; set; }
        [JsonProperty]
        public string EventGpId { get; set; }
        [JsonProperty]
        public string EventGroupPlayManagerId { get; set; }
        [JsonProperty]
        public ChallengeEvent ChallengeEventData { get; set; }
        /// <summary>
        /// Holds leaderboard entries here, whereas TeamChallengeModel's ParticipantList holds keyed
        /// ChallengeParticipant pairs.
        /// </summary>
        [JsonProperty]
        public List<LeaderboardEntryModel> ParticipantList { get; set; }
        [JsonProperty]
        public bool IsDaily { get; set; }
        [JsonProperty]
        public string LastDateOfDataString { get; set; }
        [JsonProperty]
        public string NextSyncTimeString { get; set; }
        [JsonProperty]
        public string TrackerInfo { get; set; }
        [JsonProperty]
        public string TrackerActivityTypes { get; set; }
        [JsonProperty]
        public string ActivityTypeLabel { get; set; }
        [JsonProperty]
        public string TargetLabel { get; set; }
        [JsonProperty]
        public bool ShowTeamCats { get; set; }
        [JsonProperty]
        public string ErrorMessage { get; set; }

        [JsonProperty]
        public bool IsFavorite { get; set; }
        [JsonProperty]
        public TeamTrackerGroup TeamTrackerGroup { get; set; }
        /// <summary>
        /// Each ChallengeApplicant starts with DateApplied set to the current UTC time, which a
        /// DateApplied value in the JSON then overwrites.
        /// </summary>
        [JsonProperty]
        public List<ChallengeApplicant> Applicants { get; set; }
        [JsonProperty]
        public bool ManageTeam { get; set; }
        [JsonProperty]
        public bool ShowPublicPrivate { get; set; }
        [JsonProperty]
        public string JoinUrl { get; set; }

        [JsonProperty]
        public bool IsApplied { get; set; }
        [JsonProperty]
        public List<Leader> Leaders { get; set; }
        [JsonProperty]
        public bool IsLeader { get; set; }
        [JsonProperty]
        public int ApplicantCount { get; set; }
        [JsonProperty]
        public string GroupPlayId { get; set; }

        [JsonProperty]
        public TargetsView TargetsView { get; set; }

    }
}
