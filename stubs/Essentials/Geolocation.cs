// Stand-in for Xamarin.Essentials: Geolocation, the phone's position as MapPageViewModel asks for
// it (GetLastKnownLocationAsync, then GetLocationAsync when that is null; it catches
// FeatureNotSupportedException and PermissionException). The position comes from
// NORROVIO_POSITION ("lat,lon", invariant culture), read at each call; unset means no position is
// known (null). NORROVIO_LOCATION_PERMISSION = "denied" makes both calls throw PermissionException.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(CurrentPosition());
        }

        public static Task<Location> GetLocationAsync()
        {
            return Task.FromResult(CurrentPosition());
        }

        private static Location CurrentPosition()
        {
            if (string.Equals(DeviceSettings.Read("NORROVIO_LOCATION_PERMISSION"), "denied", StringComparison.OrdinalIgnoreCase))
                throw new PermissionException("Location permission was denied.");

            var setting = DeviceSettings.Read("NORROVIO_POSITION");
            if (setting == null)
                return null;

            var parts = setting.Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
            {
                return new Location(latitude, longitude);
            }

            throw new FormatException($"NORROVIO_POSITION must be \"lat,lon\" in invariant culture, not \"{setting}\".");
        }
    }
}
