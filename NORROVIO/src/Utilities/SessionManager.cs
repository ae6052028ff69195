/*
 * Keeps per-session app state in one replaceable, lazily created instance. It holds account and
 * customer details, vehicles, cards, favourites and recent locations, along with the current
 * tariff, vehicle and card choices and a previous copy of each. It also carries flags for the
 * extension, parking, passenger and password-reset flows. It is plain storage with no change
 * notification, so bound views are not told when a field changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NORROVIO.Models;

namespace NORROVIO.Utilities
{
    public class SessionManager
    {

        private static SessionManager _instance;
        /// <summary>
        /// Lazily created on first read; setting it to null makes the next read start a fresh
        /// session with the defaults below.
        /// </summary>
        public static SessionManager Instance
        {
            get => _instance ?? (_instance = new SessionManager());
            set => _instance = value;
        }
        public string AccountReference { get; set; }

        public bool HasActiveParkingSession { get; set; } = false;

        public bool ShowFailedPayments { get; set; } = false;

        /// <summary>
        /// String fields start empty rather than null; object fields without initializers, such as
        /// CustomerDetail and the selected items, stay null until assigned.
        /// </summary>
        public string ParkingPurchaseDetailMode { get; set; } = string.Empty;

        public string ParentTransactionId { get; set; } = string.Empty;

        /// <summary>
        /// parking session id this param is used in cash payment flow only
        /// </summary>
        public string ParkingSessionId { get; set; } = string.Empty;
        public MPPCustomerModel CustomerDetail { get; set; }

        public List<CustomerVehicle> CustomerVehicle { get; set; }

        public List<VehicleModel> VehicleDetail { get; set; }
        /// <summary>
        /// Favorites and RecentLocations start as empty collections, so they can be enumerated
        /// before anything is loaded.
        /// </summary>
        public ObservableCollection<FavoriteModel> Favorites { get; set; } = new ObservableCollection<FavoriteModel>();

        public Cards[] CardDetails { get; set; }

        public DurationModel SelectedTariff { get; set; }
        public CustomerVehicle SelectedVehicle { get; set; }
        public Cards SelectedCard { get; set; }

        public DurationModel PreviousSelectedTariff { get; set; }
        public CustomerVehicle PreviousSelectedVehicle { get; set; }
        public Cards PreviousSelectedCard { get; set; }
        public CarParkModel FindCarPark { get; set; }

        public bool CanExtend { get; set; }

        public bool ExtendSession { get; set; }

        public bool ExtendPageInitialLoad { get; set; }

        public DateTime ExtensionStartTime { get; set; }

        public List<CarParkModel> RecentLocations { get; set; } = new List<CarParkModel>();

        /// <summary>
        /// Check if User is in Vehicle
        /// </summary>
        public bool IsInVehicle { get; set; }

        /// <summary>
        /// Check if user is passenger
        /// </summary>
        public bool IsPassenger { get; set; }

        public BrightnessModel ResetQRPageBrightness { get; set; }

        public bool RecentLocationsUpdated { get; set; } = false;

        public bool IsResetPassword { get; set; } = false;
        public string ResetSessionId { get; set; }
    }
}
