/*
 * Holds one result submitted to a challenge: a time, number or text result, its state and date,
 * and photo and video attachments. The constructor creates both attachments up front.
 */
using System;
using RenraRix.Common;

namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeEntry
    {
        public DateTime? Date { get; set; }
        public TimeSpan? TimeResult { get; set; }
        public double? NumberResult { get; set; }
        public string Result { get; set; }
        public string Id { get; set; }
        public ChallengeEntryState ChallengeEntryState { get; set; }
        public RenraRixAttachment VideoAttachment { get; set; }
        public RenraRixAttachment PhotoAttachment { get; set; }
        public string TrackerActivityId { get; set; }
        public string VideoUrl { get; set; }

        /// <summary>
        /// Both attachments start as new empty instances, so a freshly built entry has no null
        /// attachment until a caller replaces one.
        /// </summary>
        public ChallengeEntry()
        {
            VideoAttachment = new RenraRixAttachment();

            PhotoAttachment = new RenraRixAttachment();
        }
    }
}
