// Stand-in for Xamarin.Forms.Maps: MapSpan, the region a map shows. The app builds it with
// MapSpan.FromCenterAndRadius(position, Distance.FromMiles(radius)), reads its Center and hands it
// to Map.MoveToRegion. Degrees and distances convert on a sphere of radius 6371 km; a degree of
// longitude shrinks by cos(latitude).
using System;

namespace Xamarin.Forms.Maps
{
    public sealed class MapSpan
    {
        private const double EarthRadiusKm = 6371.0;
        private const double KmPerDegree = EarthRadiusKm * Math.PI / 180.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Clamp(latitudeDegrees, 180.0);
            LongitudeDegrees = Clamp(longitudeDegrees, 360.0);
        }

        public Position Center { get; }

        /// <summary>The span's height, in degrees of latitude.</summary>
        public double LatitudeDegrees { get; }

        /// <summary>The span's width, in degrees of longitude.</summary>
        public double LongitudeDegrees { get; }

        /// <summary>The distance from the centre to the nearer edge.</summary>
        public Distance Radius
        {
            get
            {
                var latKm = LatitudeDegrees / 2.0 * KmPerDegree;
                var lonKm = LongitudeDegrees / 2.0 * KmPerDegree * Math.Cos(ToRadians(Center.Latitude));
                return Distance.FromKilometers(Math.Min(latKm, lonKm));
            }
        }

        /// <summary>The span centred on center that reaches radius in every direction.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2.0 * radius.Kilometers / KmPerDegree;
            var cos = Math.Cos(ToRadians(center.Latitude));
            var longitudeDegrees = cos > 1e-12 ? latitudeDegrees / cos : 360.0;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        private static double Clamp(double degrees, double max)
        {
            if (double.IsNaN(degrees))
                return 0.0;
            return Math.Min(Math.Max(degrees, 0.0), max);
        }

        private static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }
}
