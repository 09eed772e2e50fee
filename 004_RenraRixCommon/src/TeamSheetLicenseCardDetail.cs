using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The two team sheets of a fixture whose licence cards are shown, one tab per side.
    /// </summary>
    public class TeamSheetLicenseCardDetail
    {
        public string HomeTeamId { get; set; }

        public List<string> HomeMemberIds { get; set; }

        public string AwayTeamId { get; set; }

        public List<string> AwayMemberIds { get; set; }
    }
}
