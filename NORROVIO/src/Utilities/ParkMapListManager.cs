/*
 * Holds shared map and car park state for the map and list views in one lazily created, bindable
 * instance. Selecting a car park derives a display address and the extend flag and raises change
 * notifications. Static helpers measure distances in miles and push a new visible region onto the
 * main thread. ClearData drops the instance, so the next Instance read starts again with empty
 * lists and default values.
 */
using System.Collections.Generic;
using Xamarin.Forms.Maps;
using NORROVIO.Models;
using Device = Xamarin.Forms.Device;
using NORROVIO.Controls;

namespace NORROVIO.Utilities
{
    public class ParkMapListManager : Xamarin.Forms.BindableObject
    {
        /// <summary>
        /// Miles per metre; GeoCoordinate.GetDistanceTo returns metres, so 1609.34 m times this
        /// gives about 1.0 mile.
        /// </summary>
        private const decimal PerMeterInMile = (decimal)0.000621371;
        private static ParkMapListManager parkMapListManager;

        private ParkMapListManager()
        { }
        public List<CarParkModel> ParkLocations { get; set; } = new List<CarParkModel>();
        public List<CarParkModel> SearchParkingLocations { get; set; } = new List<CarParkModel>();
        public int MapRadius { get; set; } = 25;

        /// <summary>
        /// Created on first read; assigning null, as ClearData does, makes the next read build a
        /// fresh instance.
        /// </summary>
        public static ParkMapListManager Instance
        {
            get
            {
                if (parkMapListManager == null)
                {
                    parkMapListManager = new ParkMapListManager();
                }
                return parkMapListManager;
            }
            set
            {
                parkMapListManager = value;
            }
        }
        private CarParkModel selectedCarPark;
        public CarParkModel SelectedCarPark
        {
            get => selectedCarPark;
            // Only a real change updates state; the address becomes "Title, Part1 Part2" or null,
            // and CanExtend is false whenever no car park is selected.
            set
            {
                if (this.selectedCarPark != value)
                {
                    this.selectedCarPark = value;
                    if (this.selectedCarPark == null)
                        CarParkAddress = null;
                    else
                        CarParkAddress = $"{this.selectedCarPark.CarParkTitle}, {this.selectedCarPark.PostcodePart1} {this.selectedCarPark.PostcodePart2}";
                    CanExtend = this.selectedCarPark != null && this.selectedCarPark.CanExtend;
                    OnPropertyChanged(nameof(SelectedCarPark));
                }
            }
        }

        private bool canExtend;
        /// <summary>
        /// Unlike SelectedCarPark, this setter and CarParkAddress notify on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public bool CanExtend
        {
            get => canExtend;
            set
            {
                this.canExtend = value;
                OnPropertyChanged(nameof(CanExtend));
            }
        }

        private string carParkAddress;
        public string CarParkAddress
        {
            get => carParkAddress;
            set
            {
                this.carParkAddress = value;
                OnPropertyChanged(nameof(CarParkAddress));
            }
        }

        private MapSpan mapSpan;
        public MapSpan MapSpan
        {
            get
            {
                return mapSpan;
            }
            set
            {
                mapSpan = value;
                OnPropertyChanged(nameof(MapSpan));
            }
        }

        public Position SearchLocation { get; set; }
        public Position MyPosition { get; set; }

        public MapPinControl MyPinLocation { get; set; }

        public static double GetDistanceBetweenInMiles(Position position1, Position position2)
        {
            var geoCoordinate1 = new System.Device.Location.GeoCoordinate(position1.Latitude, position1.Longitude);
            var geoCoordinate2 = new System.Device.Location.GeoCoordinate(position2.Latitude, position2.Longitude);
            return geoCoordinate1.GetDistanceTo(geoCoordinate2) * (double)PerMeterInMile;
        }

        /// <summary>
        /// Clears MapSpan at once, raising a notification with null, then assigns the new region
        /// later on the main thread; Instance is looked up when that callback runs, so callers read
        /// null right after this returns.
        /// </summary>
        public static void SetMapSpan(Position pos, double radius)
        {
            Instance.MapSpan = null;
            Device.BeginInvokeOnMainThread(() =>
            {
                ParkMapListManager.Instance.MapSpan = MapSpan.FromCenterAndRadius(pos, Distance.FromMiles(radius));
            });
        }

        public static void ClearData()
        {
            ParkMapListManager.Instance = null;
        }
    }
}
