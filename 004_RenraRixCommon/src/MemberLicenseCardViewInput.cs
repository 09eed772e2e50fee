using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A member's profile or licence cards as seen by the user (Username) in a community (Id), optionally within a team.
    /// </summary>
    public class MemberLicenseCardViewInput : BaseCommunityInput
    {
        public string TeamId { get; set; }

        public List<string> MemberIds { get; set; }

        public bool IsFromTeamSheet { get; set; }
    }
}
