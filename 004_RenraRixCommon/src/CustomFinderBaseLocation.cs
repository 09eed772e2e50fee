namespace RenraRix.Common
{
    /// <summary>
    /// Where a finder result takes place; Location is the address text, Distance is from the
    /// searched point in kilometres, LocationId names the facility (BEServices.GetFacilityById).
    /// </summary>
    public class CustomFinderBaseLocation
    {
        public string LocationId { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Distance { get; set; }
    }
}
