using System;

namespace RenraRix.Common
{
    /// <summary>
    /// The community (and activity) an invitation link leads to, after the invitation is accepted.
    /// </summary>
    public class ConfirmInvitationDetail
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Slug { get; set; }

        public string CommunityCode { get; set; }

        public string MemberId { get; set; }

        public string ActivityId { get; set; }

        public ActivityType ActivityType { get; set; }

        public DateTime? ActivityDateTime { get; set; }

        public Models.Community.PartialChallengeModel ChallengeModel { get; set; }
    }
}
