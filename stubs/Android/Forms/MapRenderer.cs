// Stand-in for Xamarin.Forms.Maps.Android.MapRenderer, the renderer of Xamarin.Forms.Maps.Map that
// AndMapRenderers derives from. Its native control is a MapView; once the MapView hands over its
// GoogleMap (GetMapAsync, on the main looper) the map is NativeMap, OnMapReady runs, and every Pin
// of the Map becomes a marker made by CreateMarker, again whenever the Pins collection changes.
using System.Collections.Specialized;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Platform.Android;
using AContext = global::Android.Content.Context;

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        private INotifyCollectionChanged _pins;

        public MapRenderer(AContext context) : base(context)
        {
        }

        protected GoogleMap NativeMap { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            if (_pins != null)
                _pins.CollectionChanged -= PinsChanged;
            _pins = null;
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new MapView(Context));
                _pins = e.NewElement.Pins as INotifyCollectionChanged;
                if (_pins != null)
                    _pins.CollectionChanged += PinsChanged;
                Control.GetMapAsync(this);
            }
            base.OnElementChanged(e);
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap)
        {
            NativeMap = googleMap;
            OnMapReady(googleMap);
        }

        /// <summary>The map is ready: the Map's pins are put on it.</summary>
        protected virtual void OnMapReady(GoogleMap map)
        {
            AddPins();
        }

        /// <summary>The marker for a pin: its position, label and address.</summary>
        protected virtual MarkerOptions CreateMarker(Pin pin)
        {
            return new MarkerOptions()
                .SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude))
                .SetTitle(pin.Label)
                .SetSnippet(pin.Address);
        }

        private void PinsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AddPins();
        }

        private void AddPins()
        {
            if (NativeMap == null || Element == null)
                return;
            NativeMap.Clear();
            foreach (var pin in Element.Pins)
                NativeMap.AddMarker(CreateMarker(pin));
        }
    }
}
