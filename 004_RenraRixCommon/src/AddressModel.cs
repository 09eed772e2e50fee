namespace RenraRix.Common
{
    /// <summary>
    /// An address picked from the place search or the device's geocoder.
    /// </summary>
    public class AddressModel
    {
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string ZipCode { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }
}
