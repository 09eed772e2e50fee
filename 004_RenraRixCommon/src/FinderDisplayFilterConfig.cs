/*
 * Holds four colour strings for the filter area; none is defaulted or checked, so each starts
 * null.
 */
namespace RenraRix.Common
{
    public class FinderDisplayFilterConfig
    {
        public string FilterBackColour { get; set; }
        public string FilterForeColour { get; set; }
        public string FilterActionColour { get; set; }
        public string FilterTextColour { get; set; }
    }
}
