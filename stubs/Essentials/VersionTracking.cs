// Stand-in for Xamarin.Essentials: VersionTracking, as App uses it (VersionTracking.Track() at
// start-up, VersionTracking.CurrentVersion for App.Version and the update check). The installed
// version comes from NORROVIO_APP_VERSION (default "1.0.0"), read at each call; Track() records it
// in Preferences under a key of this stand-in's own.
namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private const string TrackedVersionKey = "NORROVIO.VersionTracking.CurrentVersion";

        public static string CurrentVersion => DeviceSettings.Read("NORROVIO_APP_VERSION") ?? "1.0.0";

        public static void Track()
        {
            var version = CurrentVersion;
            if (Preferences.Get(TrackedVersionKey, (string)null) != version)
                Preferences.Set(TrackedVersionKey, version);
        }
    }
}
