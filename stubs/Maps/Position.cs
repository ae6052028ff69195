// Stand-in for Xamarin.Forms.Maps: Position, the latitude/longitude pair the app builds for its
// pins and map centres (new Position(lat, lon), default(Position) as "no position", == between a
// tapped position and a pin's). Like a map, it clamps the latitude to [-90, 90] and wraps the
// longitude into [-180, 180].
using System;

namespace Xamarin.Forms.Maps
{
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = WrapLongitude(longitude);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other)
        {
            return Latitude == other.Latitude && Longitude == other.Longitude;
        }

        public override bool Equals(object obj)
        {
            return obj is Position other && Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // 0.0 and -0.0 compare equal, so they must hash alike.
                var lat = Latitude == 0.0 ? 0.0 : Latitude;
                var lon = Longitude == 0.0 ? 0.0 : Longitude;
                return (lat.GetHashCode() * 397) ^ lon.GetHashCode();
            }
        }

        public static bool operator ==(Position left, Position right) => left.Equals(right);

        public static bool operator !=(Position left, Position right) => !left.Equals(right);

        private static double WrapLongitude(double longitude)
        {
            if (longitude >= -180.0 && longitude <= 180.0)
                return longitude;
            if (double.IsNaN(longitude) || double.IsInfinity(longitude))
                return longitude;
            var wrapped = ((longitude + 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
            return wrapped;
        }
    }
}
