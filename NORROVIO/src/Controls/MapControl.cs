/*
 * Extends the Forms map with three two-way bindable properties so a view model can drive it.
 * Setting Region or MapPosition moves the visible area, and MapPosition builds a span with a
 * one-mile radius around the given point. Setting MapPins copies that collection's pins into the
 * map's own Pins. It then subscribes to the collection so that later adds, removes, replaces and
 * resets are repeated on Pins on the main thread, but only while that collection is still the
 * bound one.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace NORROVIO.Controls
{
    public class MapControl : Xamarin.Forms.Maps.Map
    {
        public static readonly BindableProperty RegionProperty = BindableProperty.Create(
        propertyName: nameof(Region),
        returnType: typeof(MapSpan),
        declaringType: typeof(MapControl),
        defaultValue: null,
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            var map = (MapControl)bindable;
            // A null region is ignored, so clearing the binding leaves the map where it is.
            if (map.Region == (MapSpan)null)
                return;

            // Move the map to the new region.
            try
            {
                // Any exception from moving the map is written to the console and swallowed, so
                // assigning Region does not throw back into the binding.
                map.MoveToRegion(map.Region);

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        });

        public MapSpan Region
        {
            get { return (MapSpan)GetValue(RegionProperty); }
            set { SetValue(RegionProperty, value); }
        }

        public MapControl() : base()
        {
           
        }

        public MapControl(MapSpan mapSpan) : base(mapSpan)
        {
            
        }

        public static readonly BindableProperty MapPinsProperty = BindableProperty.Create(
            propertyName: nameof(MapPins),
            returnType: typeof(ObservableCollection<MapPinControl>),
            declaringType: typeof(MapControl),
            defaultValue: new ObservableCollection<MapPinControl>(),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var bindable1 = (MapControl)bindable;
                // Pins is emptied first so that pins from a previously bound collection do not
                // stay on the map next to the new ones.
                bindable1.Pins.Clear();

                // The new value must be non-null, since it is enumerated and then subscribed to.
                var observableCollection = (ObservableCollection<MapPinControl>)newValue;

                foreach (var MapPinControl in observableCollection)
                    bindable1.Pins.Add(MapPinControl);

                // Each assignment adds a handler to the new collection, and that handler holds on
                // to both the map and the collection.
                observableCollection.CollectionChanged += (b, e) =>
                {

                    // The Pins update is queued onto the main thread, so a collection changed from
                    // another thread still updates the map there.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A change queued by a collection that has since been replaced is not
                        // replayed: Pins already holds the new collection's pins.
                        if (bindable1.MapPins != observableCollection)
                            return;

                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:

                                if (e.NewItems != null)
                                {
                                    foreach (var newItem in e.NewItems)
                                        bindable1.Pins.Add((MapPinControl)newItem);
                                }

                                break;





                            // Removal finds the pin by instance, which matches because the same
                            // objects were added to Pins, either by the first copy or by the Add
                            // case.
                            case NotifyCollectionChangedAction.Remove:

                                if (e.OldItems != null)
                                {
                                    foreach (var oldItem in e.OldItems)
                                        bindable1.Pins.Remove((MapPinControl)oldItem);
                                }

                                break;

                            // The old items are removed and the new ones appended, so a
                            // replacement pin goes to the end of Pins instead of keeping the index
                            // it had in the collection.
                            case NotifyCollectionChangedAction.Replace:

                                if (e.OldItems != null)
                                {
                                    foreach (var oldItem in e.OldItems)
                                        bindable1.Pins.Remove((MapPinControl)oldItem);
                                }

                                if (e.NewItems != null)
                                {
                                    foreach (var newItem in e.NewItems)
                                        bindable1.Pins.Add((MapPinControl)newItem);
                                }

                                break;




                            // Reset clears Pins without reading the collection again, so after
                            // Clear() on the collection the map is left empty as well.
                            case NotifyCollectionChangedAction.Reset:
                                bindable1.Pins.Clear();
                                break;
                        }
                    });

                  


                };
            });

        public ObservableCollection<MapPinControl> MapPins
        {
            get => (ObservableCollection<MapPinControl>)GetValue(MapPinsProperty);
            set => SetValue(MapPinsProperty, value);
        }


        public static readonly BindableProperty MapPositionProperty = BindableProperty.Create(
            propertyName: nameof(MapPosition),
            returnType: typeof(Position),
            declaringType: typeof(MapControl),
            defaultValue: new Position(0, 0),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var map = (MapControl)bindable;
                // The default of (0,0) is not moved to at construction, because the callback runs
                // only when the value changes.
                map.MoveToRegion(MapSpan.FromCenterAndRadius((Position)newValue, Distance.FromMiles(1)));

            });

        public Position MapPosition
        {
            get { return (Position)GetValue(MapPositionProperty); }
            set { SetValue(MapPositionProperty, value); }
        }

    }
}
