namespace RenraRix.Common
{
    /// <summary>
    /// The place of one booking activity, for the map on its detail page.
    /// </summary>
    public class BEMapItemDetail
    {
        public MapMarkerDetail MapMarkerDetail { get; set; }
    }
}
