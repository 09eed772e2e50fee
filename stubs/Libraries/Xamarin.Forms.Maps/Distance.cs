// Stand-in for Xamarin.Forms.Maps' Distance: a length kept in meters, made from meters or statute miles.
namespace Xamarin.Forms.Maps
{
    public struct Distance
    {
        private const double MetersPerMile = 1609.344;

        private Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }

        public static Distance FromMiles(double miles)
        {
            return new Distance(miles * MetersPerMile);
        }
    }
}
