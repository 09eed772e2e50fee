/*
 * Carries the editable settings of a community as plain settable properties. These cover identity
 * and text, sport and type, location and coordinates, social links, posting and approval switches,
 * play-down settings and contacts. It checks and computes nothing itself.
 */
namespace RenraRix.Common
{
    public class EditCommunityInput
    {
        public string Id { get; set; }

        public string Slug { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Sport { get; set; }

        public string CommunityType { get; set; }

        public string CommunityLocation { get; set; }

        public string PostCode { get; set; }

        /// <summary>
        /// Latitude and Longitude are held as text rather than numbers, so whoever reads them must
        /// parse them.
        /// </summary>
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string Country { get; set; }

        public string County { get; set; }

        public string NetworkCode { get; set; }

        public string Type { get; set; }

        public string Facebook { get; set; }

        public string Twitter { get; set; }

        public string Instagram { get; set; }

        public string Website { get; set; }

        public string QuickPlayString { get; set; }

        public string GroupPlayString { get; set; }

        public bool ApproveRequests { get; set; }

        public bool IsPrivate { get; set; }

        public bool AllowAnyonePostNews { get; set; }

        public bool IsKeepOldPosts { get; set; }

        public bool EnableTeamLeagues { get; set; }

        public bool IsCMCommunity { get; set; }

        /// <summary>
        /// Nullable, so an unset play-down value stays distinct from zero.
        /// </summary>
        public int? PlayDownConstant { get; set; }

        public int? PlayDownPercent { get; set; }

        public string PlayDownType { get; set; }

        /// <summary>
        /// Held as a string, so its format is not fixed by this type.
        /// </summary>
        public string TeamSheetDeadline { get; set; }

        public string RequestReceiver { get; set; }

        public string PrimaryContact { get; set; }

        public string whocanrecivepayments { get; set; }
    }
}
