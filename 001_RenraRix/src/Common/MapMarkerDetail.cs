namespace RenraRix.Common
{
    /// <summary>
    /// What a map pin stands for: the activity's place and the details its popup shows. Id and
    /// FilterType lead back to the finder result the pin was made from.
    /// </summary>
    public class MapMarkerDetail
    {
        public int Id { get; set; }
        public string FilterType { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }
        public string PictureUrl { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
