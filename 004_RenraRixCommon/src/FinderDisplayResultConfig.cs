/*
 * Holds colour strings for result entries and their badges plus a DefaultImageUrl; all start null
 * and none is checked for format.
 */
namespace RenraRix.Common
{
    public class FinderDisplayResultConfig
    {
        public string ResultBackColour { get; set; }
        public string ResultTitleColour { get; set; }
        public string ResultForeColour { get; set; }
        public string ResultBadgeBackColour { get; set; }
        public string ResultBadgeForeColour { get; set; }
        public string DefaultImageUrl { get; set; }
    }
}
