// Stand-in for the Xamarin.Forms.Maps core members that 002 reads (not served); drop it when stubs/Libraries holds Xamarin.Forms.Maps.
namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public static bool operator ==(Position left, Position right) => left.Latitude == right.Latitude && left.Longitude == right.Longitude;
        public static bool operator !=(Position left, Position right) => !(left == right);
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public class Map : View
    {
        public MapType MapType { get; set; }
    }
}
