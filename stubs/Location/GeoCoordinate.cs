// Stand-in for System.Device (System.Device.Location.GeoCoordinate): the app's
// ParkMapListManager.GetDistanceBetweenInMiles builds two GeoCoordinates from map positions and
// multiplies GetDistanceTo (metres) by miles per metre. The distance is the great-circle
// (haversine) distance on a sphere of radius 6,376,500 m.
using System;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        private const double EarthRadiusMeters = 6376500.0;

        public GeoCoordinate(double latitude, double longitude)
        {
            if (double.IsNaN(latitude) || latitude < -90.0 || latitude > 90.0)
                throw new ArgumentOutOfRangeException(nameof(latitude), latitude, "Latitude must be between -90 and 90 degrees.");
            if (double.IsNaN(longitude) || longitude < -180.0 || longitude > 180.0)
                throw new ArgumentOutOfRangeException(nameof(longitude), longitude, "Longitude must be between -180 and 180 degrees.");

            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>The great-circle distance to the other coordinate, in metres.</summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            var lat1 = ToRadians(Latitude);
            var lat2 = ToRadians(other.Latitude);
            var dLat = lat2 - lat1;
            var dLon = ToRadians(other.Longitude - Longitude);

            var sinLat = Math.Sin(dLat / 2);
            var sinLon = Math.Sin(dLon / 2);
            var a = sinLat * sinLat + Math.Cos(lat1) * Math.Cos(lat2) * sinLon * sinLon;
            var c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(Math.Max(0.0, 1 - a)));
            return EarthRadiusMeters * c;
        }

        private static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }
}
