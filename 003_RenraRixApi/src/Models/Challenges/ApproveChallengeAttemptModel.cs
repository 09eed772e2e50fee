/*
 * Carries an approve-or-reject decision for one attempt, which is found by user id, entry index
 * and entry time. A further flag marks attempts that come from the rejected set.
 */
using System;
using Newtonsoft.Json;

namespace RenraRix.Api.Models.Challenges
{
    [JsonObject]
    public class ApproveChallengeAttemptModel
    {
        [JsonProperty]
        public string UserId { get; set; }
        [JsonProperty]
        public int EntryIndex { get; set; }
        [JsonProperty]
        public DateTime EntryDateTime { get; set; }

        [JsonProperty]
        public bool IsFromRejected { get; set; }
        [JsonProperty]
        public bool Approve { get; set; }
    }
}
