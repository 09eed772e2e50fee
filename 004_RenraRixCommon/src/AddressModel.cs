namespace RenraRix.Common
{
    /// <summary>
    /// A place the user picked or the phone located: its text and parts, and its position.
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
