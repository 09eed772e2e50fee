// Stand-in for Xamarin.Forms.Maps' MapSpan: a map region as a centre and its height and width in degrees.
using System;

namespace Xamarin.Forms.Maps
{
    public class MapSpan
    {
        // Mean Earth radius; one degree of latitude is 2 pi R / 360 meters everywhere.
        private const double EarthRadiusMeters = 6371008.8;

        // A span cannot be taller than pole to pole or wider than the whole globe.
        private MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(latitudeDegrees, 180.0);
            LongitudeDegrees = Math.Min(longitudeDegrees, 360.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        // The span reaches the radius on each side of the centre; a degree of longitude shrinks
        // with the cosine of the latitude.
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double metersPerDegree = 2 * Math.PI * EarthRadiusMeters / 360.0;
            double latitudeDegrees = 2 * radius.Meters / metersPerDegree;
            double cosine = Math.Cos(center.Latitude * Math.PI / 180.0);
            double longitudeDegrees = cosine <= 0 ? 360.0 : latitudeDegrees / cosine;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }
}
