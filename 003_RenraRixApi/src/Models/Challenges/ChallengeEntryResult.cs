/*
 * Reports an entry outcome: a success flag and message, the participant, entry and challenge ids,
 * and two video flags.
 */
namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeEntryResult
    {
        public string Message { get; set; }
        public string ParticipantId { get; set; }
        public string EntryId { get; set; }
        public string ChallengeId { get; set; }
        public bool Success { get; set; }
        public bool HasVideo { get; set; }
        public bool IsDescriptionVideo { get; set; }
    }
}
