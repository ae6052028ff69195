// Stand-in for Xamarin.Forms.Maps: Distance, the length the app turns its search radius into
// (Distance.FromMiles(radius) for MapSpan.FromCenterAndRadius). It holds metres; a mile is
// 1609.344 m.
namespace Xamarin.Forms.Maps
{
    public struct Distance
    {
        private const double MetersPerMile = 1609.344;
        private const double MetersPerKilometer = 1000.0;

        private readonly double _meters;

        private Distance(double meters)
        {
            _meters = meters;
        }

        public double Meters => _meters;

        public double Miles => _meters / MetersPerMile;

        public double Kilometers => _meters / MetersPerKilometer;

        public static Distance FromMeters(double meters) => new Distance(meters);

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * MetersPerKilometer);
    }
}
