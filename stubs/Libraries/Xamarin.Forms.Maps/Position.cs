// Stand-in for Xamarin.Forms.Maps' Position: a latitude clamped to the poles and a longitude wrapped into -180..180.
using System;

namespace Xamarin.Forms.Maps
{
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            // This stub wraps the longitude, so 190 gives (190 + 180) % 360 - 180 = -170.
            // Xamarin.Forms.Maps clamps it instead, giving 180.
            double wrapped = (longitude + 180.0) % 360.0;
            if (wrapped < 0)
            {
                wrapped += 360.0;
            }
            // 180 stays 180 rather than wrapping to -180.
            Longitude = wrapped == 0 && longitude > 0 ? 180.0 : wrapped - 180.0;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other)
        {
            return Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        }

        public override bool Equals(object obj)
        {
            return obj is Position other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Latitude, Longitude);
        }

        public static bool operator ==(Position left, Position right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Position left, Position right)
        {
            return !left.Equals(right);
        }
    }
}
