using Android.App;
using Android.Content;
using Android.Locations;
using Android.Provider;
using NORROVIO.Services;

[assembly: Xamarin.Forms.Dependency(typeof(NORROVIO.Droid.DServices.AndroidLocationHelperService))]
namespace NORROVIO.Droid.DServices
{
    /// <summary>
    /// Tells whether the phone's location services are on and opens the system screen where the
    /// user turns them on.
    /// </summary>
    public class AndroidLocationHelperService : ILocationHelperService
    {
        /// <summary>
        /// True when either the GPS or the network provider is enabled.
        /// </summary>
        public bool IsLocationEnabled()
        {
            var locationManager = Application.Context.GetSystemService(Context.LocationService) as LocationManager;
            if (locationManager == null)
            {
                return false;
            }
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider)
                || locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
        }

        /// <summary>
        /// Opens the location settings screen; whether the user switched location on is only known
        /// from a later IsLocationEnabled call.
        /// </summary>
        public void TurnOnGPS()
        {
            Intent intent = new Intent(Settings.ActionLocationSourceSettings);
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}
