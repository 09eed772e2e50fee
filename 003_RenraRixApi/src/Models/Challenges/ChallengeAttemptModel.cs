/*
 * Describes one attempt at a challenge: community, challenge and user ids, the entry index and
 * date, the user's name and avatar link, a score held as text, photo and video evidence links, and
 * its ChallengeEntryState.
 */
using Newtonsoft.Json;
using System;

namespace RenraRix.Api.Models.Challenges
{
    [JsonObject]
    public class ChallengeAttemptModel
    {
        [JsonProperty]
        public string CommunityId { get; set; }
        [JsonProperty]
        public string ChallengeId { get; set; }
        [JsonProperty]
        public string UserId { get; set; }
        /// <summary>
        /// Together with UserId, this is the same pair of values that ApproveChallengeAttemptModel
        /// carries to point at an attempt.
        /// </summary>
        [JsonProperty]
        public int EntryIndex { get; set; }
        [JsonProperty]
        public DateTime Date { get; set; }
        [JsonProperty]
        public string AvatarUrl { get; set; }
        [JsonProperty]
        public string Username { get; set; }
        [JsonProperty]
        public string Score { get; set; }
        [JsonProperty]
        public string PhotoEvidenceUrl { get; set; }
        [JsonProperty]
        public string VideoEvidenceUrl { get; set; }
        [JsonProperty]
        public ChallengeEntryState Status { get; set; }
    }
}
