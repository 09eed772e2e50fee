using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// Asks for licence cards: one member's (MemberId), a team's (TeamId), or those of a fixture's
    /// team sheet (MatchId, MemberIds, IsFromTeamSheet).
    /// </summary>
    public class MemberLicenseCardViewInput : BaseCommunityInput
    {
        public string TeamId { get; set; }

        public List<string> MemberIds { get; set; }

        public bool IsFromTeamSheet { get; set; }
    }
}
