/*
 * Describes one challenge from the team side in a single JSON shape, inheriting
 * NewBaseCommunityView and repeating many ChallengeModel fields. It adds an approval count, a
 * highlight number, CanEnterResults, and line-break, my-school-only and privacy flags. Its
 * participant list holds keyed ChallengeParticipant pairs, and it has no leaderboard-entry,
 * event-time or target-label fields. The class only carries data; values are filled and kept
 * consistent by whatever builds it.
 */
using Newtonsoft.Json;
using RenraRix.Api.Models;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using System;
using System.Collections.Generic;
using RenraRix.Common.Models.FitnessTrackers;

namespace RenraRix.Api.Models.Challenges
{
    [JsonObject]
    public class TeamChallengeModel: NewBaseCommunityView
    {

        
        /// <summary>
        /// Several values in this nested definition, such as Name, Description, CommunityId and
        /// GroupPlayManagerId, are repeated as top-level properties below. The copies are
        /// independent and must be set together.
        /// </summary>
        [JsonProperty]
        public ChallengeDoc Challenge { get; set; }
        /// <summary>
        /// Uses the same keyed-pair shape as MyResults and TeamsImCaptainOf, serialized by
        /// Newtonsoft.Json as objects with Key and Value.
        /// </summary>
        [JsonProperty]
        public List<KeyValuePair<int, ChallengeParticipant>> ParticipantList { get; set; }
        /// <summary>
        /// A struct, so when unset it reads as key 0 with a null participant rather than as null.
        /// </summary>
        [JsonProperty]
        public KeyValuePair<int, ChallengeParticipant> MyResult { get; set; }
        [JsonProperty]
        public List<KeyValuePair<int, ChallengeParticipant>> MyResults { get; set; }
        [JsonProperty]
        public bool HasJoined { get; set; }
        [JsonProperty]
        public int AttemptsRemaining { get; set; }
        [JsonProperty]
        public int? ClosingDays { get; set; }
        [JsonProperty]
        public int NumParticipants { get; set; }
        [JsonProperty]
        public string GroupPlayId { get; set; }
        /// <summary>
        /// A plain int, so an absent value reads as 0.
        /// </summary>
        [JsonProperty]
        public int ApprovalCount { get; set; }

        [JsonProperty]
        public int Highlight { get; set; }

        [JsonProperty]
        public bool LineBreakReached { get; set; }
        [JsonProperty]
        public bool CanEnterResults { get; set; }
        [JsonProperty]
        public bool ShowPositions { get; set; }
        [JsonProperty]
        public bool ShowMySchoolOnly { get; set; }
        [JsonProperty]
        public bool CanApproveResults { get; set; }
        [JsonProperty]
        public List<KeyValuePair<int, ChallengeParticipant>> TeamsImCaptainOf { get; set; }
        [JsonProperty]
        public bool CanEnterTeam { get; set; }
        /// <summary>
        /// Still serialized: [JsonObject] keeps the opt-out member mode, so the missing
        /// [JsonProperty] excludes nothing.
        /// </summary>
        public List<SelectListItem> CategoryDropdown { get; set; }
        [JsonProperty]
        public bool ChallengeHasEnded { get; set; }
        [JsonProperty]
        public bool SignupDeadlinePassed { get; set; }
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
        public bool IsDaily { get; set; }
        [JsonProperty]
        public string LastDateOfDataString { get; set; }
        [JsonProperty]
        public string NextSyncTimeString { get; set; }
        [JsonProperty]
        public string TrackerInfo { get; set; }
        [JsonProperty]
        public string TrackerActivityTypes { get; set; }
        /// <summary>
        /// Nullable, so a missing start point stays null rather than becoming 0, 0.
        /// </summary>
        [JsonProperty]
        public double? StartLatitude { get; set; }
        [JsonProperty]
        public double? StartLongitude { get; set; }
        [JsonProperty]
        public string FilteredGroupPlay { get; set; }
        [JsonProperty]
        public SignUpStatus Status{ get; set; }
        [JsonProperty]
        public string GroupPlayManagerId{ get; set; }
        [JsonProperty]
        public bool ShowTeamCats { get; set; }
        [JsonProperty]
        public List<GroupPlayListWithUserStatus> GroupPlayListWithUserStatus { get; set; }
        [JsonProperty]
        public TeamTrackerGroup TeamTrackerGroup { get; set; }
        /// <summary>
        /// Items start with DateApplied at the current UTC time until the JSON supplies a value.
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
        public string Id { get; set; }
        [JsonProperty]
        public string CommunityId { get; set; }
        [JsonProperty]
        public string UserId { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Description { get; set; }
        /// <summary>
        /// Date and time of day are separate nullables, and either may be missing on its own.
        /// </summary>
        [JsonProperty]
        public DateTime? StartDate { get; set; }
        [JsonProperty]
        public TimeSpan? StartTime { get; set; }
        [JsonProperty]
        public bool IsPrivate { get; set; }
    }
}
