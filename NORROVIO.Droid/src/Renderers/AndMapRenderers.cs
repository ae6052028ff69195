/*
 * Renders MapControl on Android through the Google Maps renderer: when an element is attached it
 * keeps a reference to the control's MapPins collection and asks for the native map
 * asynchronously, and OnMapReady then hooks marker and info-window clicks and turns off zoom
 * controls, the my-location button and rotate gestures. A marker tap is republished through
 * MessagingCenter as a Forms Position. Each marker's icon is chosen by finding the MapPins entry
 * at the same position and reading its equipment type, so customPins must be set before markers
 * are built; it is refreshed on every element property change.
 */
using Android.Content;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Views;
using NORROVIO.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MapControl), typeof(NORROVIO.Droid.Renderers.AndMapRenderers))]
namespace NORROVIO.Droid.Renderers
{
    public class AndMapRenderers : Xamarin.Forms.Maps.Android.MapRenderer
    {
        ObservableCollection<MapPinControl> customPins;

        public MapControl MapControl => this.Element as MapControl;

        public AndMapRenderers(Context context) : base(context)
        {
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            var inflater = Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) as Android.Views.LayoutInflater;
            if (inflater != null)
            {
                // The marker is matched to a MapPinControl by exact latitude and longitude; a
                // marker with no matching pin raises an exception.
                var customPin = GetCustomPin(marker);
                if (customPin == null)
                {
                    throw new System.Exception("Custom pin not found");
                }

                return null;
            }
            return null;
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                // Only the info-window handler is detached here, on NativeMap as it stands when
                // the old element is replaced.
                NativeMap.InfoWindowClick -= OnInfoWindowClick;
            }

            if (e.NewElement != null)
            {
                var formsMap = (MapControl)e.NewElement;
                customPins = formsMap.MapPins;
                // GetMapAsync calls back into OnMapReady, and that is where NativeMap's handlers
                // and UI settings are applied.
                Control.GetMapAsync(this);
            }

        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Any property change swaps in the control's current MapPins, so a replaced collection
            // is picked up by later icon and pin lookups.
            customPins = MapControl.MapPins;
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);

            NativeMap.InfoWindowClick += OnInfoWindowClick;
            NativeMap.MarkerClick += NativeMap_MarkerClick;
            NativeMap.UiSettings.ZoomControlsEnabled = false;
            NativeMap.UiSettings.MyLocationButtonEnabled = false;
            NativeMap.UiSettings.RotateGesturesEnabled = false;
        }

        private void NativeMap_MarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            var position = new Position(e.Marker.Position.Latitude, e.Marker.Position.Longitude);
            // Subscribers must listen with the string sender type, the "OnMarkerTap" message and a
            // Position argument to receive this.
            MessagingCenter.Send("Command", "OnMarkerTap", position);
        }

        void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
        }

        MapPinControl GetCustomPin(Marker annotation)
        {
            // The native LatLng is turned into a Forms Position so it compares directly with each
            // pin's Position; the first exact match wins, otherwise null.
            var position = new Position(annotation.Position.Latitude, annotation.Position.Longitude);
            foreach (var pin in customPins)
            {
                if (pin.Position == position)
                {
                    return pin;
                }
            }
            return null;
        }

        protected override MarkerOptions CreateMarker(Pin pin)
        {
            // Selected pins are decoded from the drawable and scaled to 200x200 pixels, so they
            // show larger than unselected pins, which use the resource at its own size.
            var mapPIN = pin as MapPinControl;
            var marker = new MarkerOptions();

            marker.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            marker.SetSnippet(pin.Address);
            if (mapPIN.Selected)
            {
                var bitMap = BitmapFactory.DecodeResource(this.Resources, GetPinIcon(pin));
                bitMap = Bitmap.CreateScaledBitmap(bitMap, 200, 200, false);
                marker.SetIcon(BitmapDescriptorFactory.FromBitmap(bitMap));
            }
            else
            {
                marker.SetIcon(BitmapDescriptorFactory.FromResource(GetPinIcon(pin)));
            }

            return marker;

        }

        /// <summary>
        /// The rules are checked in order: a pin labelled "My Location" gets the current-location
        /// icon, then the first MapPins entry at the same position decides by equipment type, and
        /// no match gives the default pin.
        /// </summary>
        int GetPinIcon(Pin pin)
        {
            if (pin.Label == "My Location")
            {
                return Resource.Drawable.Mapcurrentlocation;
            }

            var myPin = customPins.Where(x => x != null && x.Position == pin.Position).FirstOrDefault();
            if (myPin != null)
            {
                if (myPin.EquipmentType == "P&D")
                {
                    return Resource.Drawable.pay_pin;
                }
                // This test has to come before the plain "Ticketless ANPR" test: a Ticketless ANPR
                // pin without PayOnArrival gets the PND icon, with PayOnArrival it falls through
                // to pay_pin, and any other type ends at Ticketless_ANPR_pin.
                if (myPin.EquipmentType == "Ticketless ANPR" && !myPin.PaymentMethods.PayOnArrival)
                {
                    return Resource.Drawable.Ticketless_ANPR_PND_pin;
                }
                if (myPin.EquipmentType == "Ticketless ANPR")
                {
                    return Resource.Drawable.pay_pin;
                }
                return Resource.Drawable.Ticketless_ANPR_pin;
            }

            return Resource.Drawable.default_Pin;
        }
    }
}
