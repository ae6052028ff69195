// Stand-in for Google Play services maps (Android.Gms.Maps and Android.Gms.Maps.Model) as the map
// renderer uses it: a MapView hands out its GoogleMap through GetMapAsync (on the main looper), and
// the GoogleMap keeps the markers added to it (Markers) with their position, texts and icon.
// Nothing is drawn and no map tiles are fetched.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Widget;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        internal UiSettings()
        {
        }

        public bool ZoomControlsEnabled { get; set; } = true;

        public bool MyLocationButtonEnabled { get; set; } = true;

        public bool RotateGesturesEnabled { get; set; } = true;
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        private readonly List<Marker> _markers = new List<Marker>();

        internal GoogleMap()
        {
        }

        // Raised by a finger on the map, which nothing here has.
#pragma warning disable CS0067
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

        public event EventHandler<MarkerClickEventArgs> MarkerClick;
#pragma warning restore CS0067

        public UiSettings UiSettings { get; } = new UiSettings();

        /// <summary>The markers on the map, in the order they were added.</summary>
        public IReadOnlyList<Marker> Markers => _markers.AsReadOnly();

        public Marker AddMarker(MarkerOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));
            var marker = new Marker(options);
            _markers.Add(marker);
            return marker;
        }

        /// <summary>Removes every marker.</summary>
        public void Clear()
        {
            _markers.Clear();
        }

        public sealed class InfoWindowClickEventArgs : EventArgs
        {
            internal InfoWindowClickEventArgs(Marker marker)
            {
                Marker = marker;
            }

            public Marker Marker { get; }
        }

        public sealed class MarkerClickEventArgs : EventArgs
        {
            internal MarkerClickEventArgs(Marker marker)
            {
                Marker = marker;
            }

            public Marker Marker { get; }

            public bool Handled { get; set; }
        }
    }

    public class MapView : FrameLayout
    {
        private readonly GoogleMap _map = new GoogleMap();

        public MapView(Context context) : base(context)
        {
        }

        /// <summary>Hands the map to the callback once it is ready (on the main looper).</summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            Looper.MainLooper.Post(() => callback.OnMapReady(_map));
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => $"lat/lng: ({Latitude},{Longitude})";
    }

    /// <summary>A marker's icon: the drawable resource it shows and its size in pixels.</summary>
    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId, int width, int height)
        {
            ResourceId = resourceId;
            Width = width;
            Height = height;
        }

        public int ResourceId { get; }

        public int Width { get; }

        public int Height { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Graphics.Bitmap image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));
            return new BitmapDescriptor(image.ResourceId, image.Width, image.Height);
        }

        public static BitmapDescriptor FromResource(int resourceId)
        {
            var bitmap = Graphics.BitmapFactory.DecodeResource(Content.Res.Resources.Phone, resourceId);
            return new BitmapDescriptor(resourceId, bitmap?.Width ?? 0, bitmap?.Height ?? 0);
        }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position { get; private set; }

        internal string Title { get; private set; }

        internal string Snippet { get; private set; }

        internal BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng)
        {
            Position = latlng;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetSnippet(string snippet)
        {
            Snippet = snippet;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
            return this;
        }
    }

    public sealed class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions options)
        {
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
        }

        public LatLng Position { get; }

        public string Title { get; }

        public string Snippet { get; }

        /// <summary>The icon (null: the default red pin).</summary>
        public BitmapDescriptor Icon { get; }
    }
}
