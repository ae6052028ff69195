// Stand-in for Mono.Android's small namespaces the Android head uses: Android.Net.Uri,
// Android.Util (Log, which prints to standard error like logcat, and DisplayMetrics),
// Android.Media.MediaPlayer.ErrorEventArgs (VideoView's Error event), Android.Database
// .DataSetObserver (adapters), and Android.Locations.LocationManager, whose providers are on when
// the phone has a position (NORROVIO_POSITION set, as the Xamarin.Essentials stand-in reads it) and
// location services are not switched off (NORROVIO_LOCATION_SERVICES = "off"), read at each call.
using System;

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString)
        {
            if (uriString == null)
                throw new ArgumentNullException(nameof(uriString));
            return new Uri(uriString);
        }

        public override string ToString() => _text;
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>Prints "I/tag: message" to standard error.</summary>
        public static int Info(string tag, string msg)
        {
            Console.Error.WriteLine($"I/{tag}: {msg}");
            return 0;
        }
    }

    /// <summary>The phone's screen: 1080x1920 pixels at density 3 (480 dpi).</summary>
    public sealed class DisplayMetrics : Java.Lang.Object
    {
        public float Density => 3f;

        public int DensityDpi => 480;

        public int WidthPixels => 1080;

        public int HeightPixels => 1920;
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        private MediaPlayer()
        {
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(bool handled, int what, int extra)
            {
                Handled = handled;
                What = what;
                Extra = extra;
            }

            public bool Handled { get; set; }

            public int What { get; }

            public int Extra { get; }
        }
    }
}

namespace Android.Database
{
    /// <summary>Told when an adapter's data changes.</summary>
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }

        public virtual void OnInvalidated()
        {
        }
    }
}

namespace Android.Locations
{
    public sealed class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        internal static readonly LocationManager Phone = new LocationManager();

        private LocationManager()
        {
        }

        /// <summary>On when NORROVIO_POSITION is set and NORROVIO_LOCATION_SERVICES is not "off".</summary>
        public bool IsProviderEnabled(string provider)
        {
            if (provider != GpsProvider && provider != NetworkProvider)
                return false;
            if (string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("NORROVIO_POSITION")))
                return false;
            var services = Environment.GetEnvironmentVariable("NORROVIO_LOCATION_SERVICES");
            return !string.Equals(services?.Trim(), "off", StringComparison.OrdinalIgnoreCase);
        }
    }
}
