// Stand-in for Xamarin.Essentials.Placemark (data type of the device stand-in).
namespace Xamarin.Essentials
{
    public class Placemark
    {
        public string CountryName { get; set; }

        public string PostalCode { get; set; }

        public string Locality { get; set; }

        public string AdminArea { get; set; }

        public string SubAdminArea { get; set; }
    }
}
