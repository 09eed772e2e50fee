using System.Collections.Generic;

namespace RenraRix
{
    /// <summary>
    /// The two team sheets of a fixture, handed from the fixture page to the licence card page:
    /// each side's team id and the member ids on its sheet.
    /// </summary>
    public class TeamSheetLicenseCardDetail
    {
        public string HomeTeamId { get; set; }
        public string AwayTeamId { get; set; }
        public List<string> HomeMemberIds { get; set; }
        public List<string> AwayMemberIds { get; set; }
    }
}
