/*
 * Shows a distance-sorted list of car parks and keeps it in step with the shared
 * ParkMapListManager singleton, which other tabs also read. On navigation, the list is rebuilt
 * from the manager's locations, and the shared selection is reapplied later on the main thread. A
 * string-keyed command handles reset, search and popup-close events. A search replaces the
 * manager's locations with deduplicated results, works out each site's distance, finds the site
 * nearest the search point, and sets the map radius and centre from that distance. Handling a
 * tapped item checks the customer's vehicles and the site's payment options to choose the next
 * page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Prism.Navigation;
using NORROVIO.Views.Parking;
using System;
using Xamarin.Forms.Maps;

namespace NORROVIO.ViewModels.Parking
{
    public class ParkListPageViewModel : BaseViewModel
    {
        bool isTabSwitching = false;

        ObservableCollection<CarParkModel> parkingLists;
        public ObservableCollection<CarParkModel> ParkingLists
        {
            get { return parkingLists; }
            // Raises a change on every set, even for the same instance, so a rebuilt collection
            // always refreshes the bound list.
            set
            {
                parkingLists = value;
                RaisePropertyChanged("ParkingLists");
            }
        }

        // Keeps track of the selected parking item.
        private CarParkModel selectedParkingItem;
        public CarParkModel SelectedParkingItem
        {
            get { return selectedParkingItem; }
            set
            {
                // Assigning the item already held returns early, so no notification is raised and
                // nothing is written to the manager.
                if (selectedParkingItem == value)
                {
                    return;
                }

                selectedParkingItem = value;

                // Updates the SelectedCarPark property that is shared among other tabs.
                if (selectedParkingItem != null)
                {
                    // Null is not forwarded, so clearing this selection leaves the manager's
                    // SelectedCarPark intact; ForceSelect relies on that to restore it.
                    ParkMapListManager.Instance.SelectedCarPark = selectedParkingItem;
                }

                RaisePropertyChanged("SelectedParkingItem");
            }
        }

        /// <summary>
        /// Filled only by the direct fetch; the search path writes to the manager's list instead.
        /// </summary>
        public List<CarParkModel> parkLocations { get; set; }
        public Command ParkListCommand { get; set; }

        public ParkListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            ParkListCommand = new Command<string>(SelectionHandler);
            // Set once here and passed on every navigation from this page, marking the car park as
            // non-EV.
            NavigationPageParameters.Add(Constants.CarPark, Constants.NonEvCarPark);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            isTabSwitching = true;
            // Rebuilds the list from the shared locations, nearest first, using the Distance
            // already stored on each item.
            ParkingLists = new ObservableCollection<CarParkModel>(ParkMapListManager.Instance.ParkLocations.OrderBy(x => x.Distance));

            // Clearing first and then posting ForceSelect means the stored selection is assigned
            // again once the new list is bound. Because null differs from any item, the equality
            // guard does not suppress that later set.
            SelectedParkingItem = null;
            Device.BeginInvokeOnMainThread(ForceSelect);
        }

        void SelectionHandler(string eventKey)
        {
            // Keys not listed here are ignored.
            switch (eventKey)
            {
                case Constants.ResetEvent:
                    ResetSearch();
                    break;
                case Constants.SearchEvent:
                    // An empty search box opens the map search instead, while the return key
                    // searches with whatever text is present.
                    if (!string.IsNullOrEmpty(SearchCarParkText))
                    {
                        SearchCarPark(SearchCarParkText);
                    }
                    else
                    {
                        OpenMapSearch();
                    }
                    break;
                case Constants.ReturnPressedEvent:
                    SearchCarPark(SearchCarParkText);
                    break;
                case Constants.SelectOkEvent:
                    PopupHelper.CloseAlertDialog();
                    break;
            }
        }

        void ResetSearch()
        {
            // Clears only the text; the list and the manager's locations keep their contents.
            SearchCarParkText = string.Empty;
        }

        async void GetNORROVIOCarParkLocations()
        {
            // When offline, a network alert is shown and the method returns before IsBusy is set.
            if (!SettingHelper.IsConnected())
            {
                await PopupHelper.ValidateAlertPopup(Constants.NetworkErrorAlert,
                        Constants.NoInternetMessage,
                        BaseViewModelCommand,
                        Constants.CancelAlert,
                        null,
                        null,
                        Constants.CancelAlert,
                        null,
                        null,
                        Constants.NetworkErrorImage);

                return;
            }
            double latitude = 51.479692;
            double longitude = -3.181154;
            // The query asks for a single result (maxResult = 1) around the given coordinates.
            var uri = string.Format(Constants.GetBaseUri + "fetchcarparks?latitude={0}&longitude={1}&maxResult={2}&", latitude, longitude, 1);
            IsBusy = true;
            var result = await HttpService.HttpClientGetAsync(uri, null, Constants.GetMethodType);
            // A null response shows a service-unavailable alert; otherwise the body replaces
            // ParkingLists in server order, without sorting by distance.
            if (result != null)
            {
                var content = await result.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(content))
                {
                    parkLocations = JsonConvert.DeserializeObject<List<CarParkModel>>(content);
                    ParkingLists = new ObservableCollection<CarParkModel>(parkLocations);
                    IsBusy = false;
                }
            }
            else
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(Constants.NetworkErrorAlert,
                BaseViewModelCommand);
            }
        }

        public async void HandleSelectedParkingItem(CarParkModel parkingItem)
        {
            // Vehicles are fetched only when the session has none, then checked again. If there
            // are still none, a popup is shown whose OK sends SelectOkEvent back through
            // ParkListCommand to close it.
            if (SessionManager.Instance.CustomerVehicle == null)
            {
                await GetMppCustomerDetail();

                if (SessionManager.Instance.CustomerVehicle == null)
                {
                    await PopupHelper.ValidateAlertPopup(Constants.NoVehicleRegisteredMessage,
                        Constants.NoInternetMessage,
                        ParkListCommand,
                        Constants.CancelAlert,
                        command1Param: Constants.SelectOkEvent);
                }
            }

            // True only if at least one non-null vehicle has AutoPayEnabled; a null vehicle list
            // yields false.
            bool anyAutoPayEnabled = SessionManager.Instance.CustomerVehicle?.Any(c => c != null && c.AutoPayEnabled) ?? false;

            // Checked in order: a site with no auto-pay, pay-on-arrival or QR code gets a popup,
            // then eBus and eCarPark are matched ignoring case, and any other equipment type goes
            // to QR code handling.
            if (!parkingItem.PaymentMethod.AutoPay && !parkingItem.PaymentMethod.PayOnArrival && !parkingItem.PaymentMethod.QRCode)
            {
                //if autopay and payment arrival disabled for site
                SiteHasNoPaymentMethodPopup();
            }
            else if (string.Compare(parkingItem.EquipmentType, Constants.eBus, true) == 0)
            {
                // An eBus site needs both its own auto-pay and a customer vehicle with auto-pay to
                // reach the search page. For example, site AutoPay true with no such vehicle leads
                // to pay-on-arrival.
                if (parkingItem.PaymentMethod.AutoPay && anyAutoPayEnabled)
                {
                    //auto pay
                    NavigationService.NavigateAsync(Constants.ParkSearchPage, NavigationPageParameters);
                }
                else
                {   //pay on arrival
                    ClearSelectedSession();
                    NavigationService.NavigateAsync(Constants.ParkPayOnArrivalPage, NavigationPageParameters);
                }
            }
            else if (string.Compare(parkingItem.EquipmentType, Constants.eCarPark, true) == 0)
            {
                NavigationService.NavigateAsync(Constants.ParkSearchPage, NavigationPageParameters);
            }
            else
            {
                HandleQrCode();
            }
        }

        /// <summary>
        /// Search car park with input
        /// </summary>
        /// <param name="searchText">Location</param>
        public async void SearchCarPark(string searchText)
        {
            // Writes the field directly, so no change is raised when the collection is created
            // here.
            if (parkingLists == null)
                parkingLists = new ObservableCollection<CarParkModel>();

            // The shared locations are emptied before the request is awaited, so other readers see
            // an empty list while the search runs.
            if (ParkMapListManager.Instance.ParkLocations == null)
                ParkMapListManager.Instance.ParkLocations = new List<CarParkModel>();
            else
                ParkMapListManager.Instance.ParkLocations.Clear();

            var result = await GetCarParkSearchResult(searchText);

            // With no results, the list is cleared and the manager's locations stay empty, while
            // the selection, radius and map span are left alone.
            if (result == null || result.CarParkLocations.Count == 0)
            {
                ParkingLists.Clear();
            }
            else
            {
                // Gives the manager a fresh list instance instead of reusing the one it held.
                if (ParkMapListManager.Instance.ParkLocations != null)
                    ParkMapListManager.Instance.ParkLocations = new List<CarParkModel>();

                ParkingLists.Clear();
                // Uses the search's geocoded position when it is set, otherwise MyPosition.
                var sourceLocation = result.SearchLocation != default(Position) ? result.SearchLocation : MyPosition;
                double minRadius = 0;
                CarParkModel nearestCarPark = null;

                var eComparer = new CarParkEqualityComparer();

                foreach (var carParkModel in result.CarParkLocations)
                {
                    // Sites judged equal by CarParkEqualityComparer are skipped, so a duplicate is
                    // not listed, gets no distance and cannot become the nearest.
                    if (ParkMapListManager.Instance.ParkLocations.Contains(carParkModel, eComparer) == false)
                    {
                        ParkMapListManager.Instance.ParkLocations.Add(carParkModel);

                        // Calculates car park distance.
                        Xamarin.Forms.Maps.Position parkPosition = new Position(carParkModel.Latitude, carParkModel.Longitude);
                        // The list distance is measured from the manager's user position in miles,
                        // while nearest-site selection below measures from sourceLocation.
                        carParkModel.Distance = ParkMapListManager.GetDistanceBetweenInMiles(ParkMapListManager.Instance.MyPosition, parkPosition);

                        // Keeps track of the location closest to the search location.
                        var distToDest = ParkMapListManager.GetDistanceBetweenInMiles(sourceLocation, parkPosition);

                        // The first site always becomes the nearest
                        // candidate. After that, only a strictly shorter distance replaces it, and
                        // on a tie the earlier site in the result stays.
                        if (nearestCarPark == null || minRadius > distToDest)
                        {
                            minRadius = distToDest;
                            nearestCarPark = carParkModel;
                        }
                    }
                }

                // Sorts the list, based on the calculated distance.
                ParkingLists = new ObservableCollection<CarParkModel>(ParkMapListManager.Instance.ParkLocations.OrderBy(x => x.Distance));

                ParkMapListManager.Instance.MapRadius = AppConstants.MAP_RADIUS_25_MILE;

                // Thresholds use miles from the search point to the nearest site. At 30, nothing
                // is selected and the radius stays 25; at 10 or exactly 25, the nearest is
                // selected with a 25-mile radius; at 1.5, it is selected with a 3-mile radius.
                if (minRadius > 25)
                {
                    // Do not highlight the screen and do not set the search result, but set a default map position - to show nearby car parks - and 25 mile radius.
                    SelectedParkingItem = null;
                    // Cleared directly because the setter never forwards null to the manager.
                    ParkMapListManager.Instance.SelectedCarPark = null;
                }
                else if (minRadius >= 3)
                {
                    // Exactly 3 miles lands here, keeping the 25-mile radius set above; the map is
                    // then centred on the search point when one exists, else on the nearest site.
                    SelectedParkingItem = nearestCarPark;
                }
                else
                {
                    // Sets the search result.
                    SelectedParkingItem = nearestCarPark;

                    // Do the following for very close car parks (less than 3 miles away).
                    ParkMapListManager.Instance.MapRadius = AppConstants.MAP_RADIUS_3_MILE;
                }

                // Updates the map radius and centers it to the search result - or to the nearest car park.
                ParkMapListManager.SetMapSpan((result.SearchLocation != default(Position) && nearestCarPark != null) ? sourceLocation
                                              : new Position(nearestCarPark.Latitude, nearestCarPark.Longitude), ParkMapListManager.Instance.MapRadius);

                // Clears the search text.
                SearchCarParkText = string.Empty;
            }
        }

        void ForceSelect()
        {
            // Runs after OnNavigatedTo via the main-thread queue and picks up whatever selection
            // the manager holds, possibly set from another tab. Writing it back through the setter
            // leaves the manager's value unchanged.
            SelectedParkingItem = ParkMapListManager.Instance.SelectedCarPark;
        }
    }
}
