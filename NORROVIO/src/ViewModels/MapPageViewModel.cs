/*
 * Drives a map page of car parks: it loads car parks around the device's position, a stored
 * position or a search, turns each into a pin in PinCollection, and fills the detail, tariff,
 * opening-time and feature panels for the pin the user selects. Car park data and the current
 * selection live in the ParkMapListManager singleton, so GetPreviousLocation can rebuild the pins
 * from it without a new request, while OnAppearing loads afresh when it holds no locations. Taps
 * arrive as string keys through MapPageCommand, which is also handed to popups so their buttons
 * come back through the same switch. Pin taps arrive as positions through MessagingCenter. From a
 * selected car park the pay button leads to the autopay, parking detail or QR pages according to
 * the site's payment methods and the customer's vehicles.
 */
using Newtonsoft.Json;
using NORROVIO.Callbacks;
using NORROVIO.Controls;
using NORROVIO.DB;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Services;
using NORROVIO.Utilities;
using NORROVIO.Views;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace NORROVIO.ViewModels
{
    public partial class MapPageViewModel : BaseViewModel, IPageNavigationAware
    {
        #region Fields

        /// <summary>
        /// Set to true by OnNavigatedTo when the parameters carry the tab-selection key, and never
        /// set back to false in this class.
        /// </summary>
        private bool isTabSwitching = false;
        /// <summary>
        /// Set by OnNavigatedTo when the open-search key is passed; OnAppearing reads it once to
        /// open the search panel instead of loading favourites, then clears it.
        /// </summary>
        private bool openSearch = false;
        /// <summary>
        /// Pins bound to the map. SearchCarPark clears this backing field directly; because
        /// PinCollection returns this same object, the clear is seen through the property as well.
        /// </summary>
        private ObservableCollection<MapPinControl> _pinCollection = new ObservableCollection<MapPinControl>();
        private bool _isMyLocationOn;
        private string equipmentDesc;
        private string autoPayEnabledDesc;
        private string carParkCode;
        private string mobilePaymentLocationId;
        /// <summary>
        /// Backs CarParkDistance: the selected pin's distance from MyPosition, as computed by
        /// GetDistanceBetweenInMiles.
        /// </summary>
        private double distance;
        private string equipmentTypeIcon;
        private bool isShowPinDetail = false;
        private bool isShowPinFullDetail = false;
        private bool isShowTariffs;
        private bool isShowFeatures = false;
        private bool isShowTimes = false;
        private List<MapTariffModel> tariffsList;
        private List<TimesModel> timesList;
        private List<FeaturesModel> featureList;
        /// <summary>
        /// Key the pay button sends back through MapPageCommand; ShowPinParkingInformation sets
        /// either CarParkKey, which leads to PayForParking, or GenerateCarParkBarcodeKey, which
        /// leads to HandleQRPayment.
        /// </summary>
        private string payForParkingParameter;
        private string payForParkingButtonText;
        private bool isShowPayforParkingButton = false;
        /// <summary>
        /// Shown on the empty-search panel; LoadFavoritesAndRecents replaces it with at most three
        /// entries.
        /// </summary>
        private List<CarParkModel> favoritesList = new List<CarParkModel>();
        private List<CarParkModel> recentsList = new List<CarParkModel>();
        /// <summary>
        /// The gateway, season, pre-book and park-pass flags are copied as strings from the
        /// selected car park by GetInformation.
        /// </summary>
        private string gatewayFlag;
        private string seasonFlag;
        private string preBookFlag;
        private string parkPassFlag;
        private bool isShowSearchOption;
        /// <summary>
        /// Hidden while the search panel or the full detail overlay is open; ShowPinDetail and
        /// HandleParkingPinDetail show it again.
        /// </summary>
        private bool isShowMyLocationIcon = true;
        private bool isSwipeBottomOverlay;
        /// <summary>
        /// Starts true; ShowPinParkingInformation turns it off only for a guest user on a car park
        /// that is neither pay-on-arrival nor QR-code type, and ExecuteRecentOrFavoriteCommand then
        /// skips paying at once.
        /// </summary>
        private bool isEnablePayUsingQRCode = true;
        /// <summary>
        /// Ids 0 to 6 run Sunday to Saturday. GetWeeks expands a range by walking these Ids upward,
        /// so Monday to Friday gives Ids 1 to 5, five names, while a range whose start Id is above
        /// its end Id gives none.
        /// </summary>
        List<WeekDay> WeekDays = new List<WeekDay>()
        {
            new WeekDay() { Id = 0, Name = AppResources.Sunday, Abbreviation = AppResources.SU },
            new WeekDay() { Id = 1, Name = AppResources.Monday, Abbreviation = AppResources.M },
            new WeekDay() { Id = 2, Name = AppResources.Tuesday, Abbreviation = AppResources.TU },
            new WeekDay() { Id = 3, Name = AppResources.Wednesday, Abbreviation = AppResources.W},
            new WeekDay() { Id = 4, Name = AppResources.Thursday, Abbreviation = AppResources.TH },
            new WeekDay() { Id = 5, Name = AppResources.Friday, Abbreviation = AppResources.F },
            new WeekDay() { Id = 6, Name = AppResources.Saturday,Abbreviation = AppResources.SA }
        };

        #endregion

        #region Properties

        /// <summary>
        /// Assigning raises PropertyChanged. ShowPinParkingInformation, GetMyLocationPin,
        /// SearchCarPark and ExecuteRecentOrFavoriteCommand build a new collection from the altered
        /// pins and assign it here, while other methods add to or clear the current one.
        /// </summary>
        public ObservableCollection<MapPinControl> PinCollection
        {
            get { return _pinCollection; }
            set
            {
                _pinCollection = value;
                RaisePropertyChanged(nameof(PinCollection));
            }
        }

        public List<CarParkModel> FavoritesList
        {
            get { return favoritesList; }
            set
            {
                favoritesList = value;
                RaisePropertyChanged(nameof(FavoritesList));
            }
        }

        /// <summary>
        /// LoadFavoritesAndRecents assigns SessionManager.Instance.RecentLocations itself here, so
        /// this holds the session's own list object.
        /// </summary>
        public List<CarParkModel> RecentsList
        {
            get { return recentsList; }
            set
            {
                recentsList = value;
                RaisePropertyChanged(nameof(RecentsList));
            }
        }

        /// <summary>
        /// True only while the last location check passed; when it is false, GetMyCurrentLocation
        /// takes no fix and GetMyLocationPin selects nothing.
        /// </summary>
        public bool IsMyLocationOn
        {
            get { return _isMyLocationOn; }
            set
            {
                _isMyLocationOn = value;
                RaisePropertyChanged(nameof(IsMyLocationOn));
            }
        }

        public string EquipmentDesc
        {
            get { return equipmentDesc; }
            set
            {
                equipmentDesc = value;
                RaisePropertyChanged(nameof(EquipmentDesc));
            }
        }

        public string AutoPayEnabledDesc
        {
            get { return autoPayEnabledDesc; }
            set
            {
                autoPayEnabledDesc = value;
                RaisePropertyChanged(nameof(AutoPayEnabledDesc));
            }
        }

        public string CarParkCode
        {
            get { return carParkCode; }
            set
            {
                carParkCode = value;
                RaisePropertyChanged(nameof(CarParkCode));
            }
        }

        public string MobilePaymentLocationId
        {
            get { return mobilePaymentLocationId; }
            set
            {
                mobilePaymentLocationId = value;
                RaisePropertyChanged(nameof(MobilePaymentLocationId));
            }
        }

        public double CarParkDistance
        {
            get { return distance; }
            set
            {
                distance = value;
                RaisePropertyChanged(nameof(CarParkDistance));
            }
        }

        public string EquipmentTypeIcon
        {
            get { return equipmentTypeIcon; }
            set
            {
                equipmentTypeIcon = value;
                RaisePropertyChanged(nameof(EquipmentTypeIcon));
            }
        }

        /// <summary>
        /// HandleParkingPinDetail and HandleParkingFullDetail keep IsShowPinDetail and
        /// IsShowPinFullDetail opposite; ShowPinDetail and ShowPinParkingInformation set only the
        /// first.
        /// </summary>
        public bool IsShowPinDetail
        {
            get { return isShowPinDetail; }
            set
            {
                isShowPinDetail = value;
                RaisePropertyChanged(nameof(IsShowPinDetail));
            }
        }

        public bool IsShowPinFullDetail
        {
            get { return isShowPinFullDetail; }
            set
            {
                isShowPinFullDetail = value;
                RaisePropertyChanged(nameof(IsShowPinFullDetail));
            }
        }

        /// <summary>
        /// After each tapChangeInfoButtons call with 0, 1 or 2, exactly one of IsShowTariffs,
        /// IsShowTimes and IsShowFeatures is true.
        /// </summary>
        public bool IsShowTariffs
        {
            get { return isShowTariffs; }
            set
            {
                isShowTariffs = value;
                RaisePropertyChanged(nameof(IsShowTariffs));
            }
        }
        public bool IsShowFeatures
        {
            get { return isShowFeatures; }
            set
            {
                isShowFeatures = value;
                RaisePropertyChanged(nameof(IsShowFeatures));
            }
        }

        public bool IsShowTimes
        {
            get { return isShowTimes; }
            set
            {
                isShowTimes = value;
                RaisePropertyChanged(nameof(IsShowTimes));
            }
        }

        /// <summary>
        /// Null rather than empty when the car park has no tariff text, as GetCarParkTariffs
        /// returns.
        /// </summary>
        public List<MapTariffModel> TariffsList
        {
            get { return tariffsList; }
            set
            {
                tariffsList = value;
                RaisePropertyChanged(nameof(TariffsList));
            }
        }

        public List<TimesModel> TimesList
        {
            get { return timesList; }
            set
            {
                timesList = value;
                RaisePropertyChanged(nameof(TimesList));
            }
        }

        public List<FeaturesModel> FeatureList
        {
            get { return featureList; }
            set
            {
                featureList = value;
                RaisePropertyChanged(nameof(FeatureList));
            }
        }

        /// <summary>
        /// Created as a Command&lt;string&gt;; each string parameter is dispatched by
        /// ExectueMapAddPageCommand. Popups receive it too, so button keys such as
        /// Constants.Settings or "EnableLocationServices" come back through the same switch.
        /// </summary>
        public Command MapPageCommand { get; set; }

        /// <summary>
        /// Takes a CarParkModel and hands it to ExecuteRecentOrFavoriteCommand.
        /// </summary>
        public Command RecentOrFavoriteCommand { get; set; }
        

        public string PayForParkingParameter
        {
            get { return payForParkingParameter; }
            set
            {
                payForParkingParameter = value;
                RaisePropertyChanged(nameof(PayForParkingParameter));
            }
        }

        public string PayForParkingButtonText
        {
            get { return payForParkingButtonText; }
            set
            {
                payForParkingButtonText = value;
                RaisePropertyChanged(nameof(PayForParkingButtonText));
            }
        }

        /// <summary>
        /// ShowPinDetail shows it only while SelectedCarPark is set; ShowPinParkingInformation
        /// turns it on whenever a pin is selected.
        /// </summary>
        public bool IsShowPayforParkingButton
        {
            get { return isShowPayforParkingButton; }
            set
            {
                isShowPayforParkingButton = value;
                RaisePropertyChanged(nameof(IsShowPayforParkingButton));
            }
        }

        public string GatewayFlag
        {
            get { return gatewayFlag; }
            set
            {
                gatewayFlag = value;
                RaisePropertyChanged(nameof(GatewayFlag));
            }
        }

        public string SeasonFlag
        {
            get { return seasonFlag; }
            set
            {
                seasonFlag = value;
                RaisePropertyChanged(nameof(SeasonFlag));
            }
        }
        public string PreBookFlag
        {
            get { return preBookFlag; }
            set
            {
                preBookFlag = value;
                RaisePropertyChanged(nameof(PreBookFlag));
            }
        }

        public string ParkPassFlag
        {
            get { return parkPassFlag; }
            set
            {
                parkPassFlag = value;
                RaisePropertyChanged(nameof(ParkPassFlag));
            }
        }


        /// <summary>
        /// True while the empty-search panel is open; SearchTapped opens it, and ShowPinDetail and
        /// SearchCarPark close it.
        /// </summary>
        public bool IsShowSearchOption
        {
            get { return isShowSearchOption; }
            set
            {
                isShowSearchOption = value;
                RaisePropertyChanged(nameof(IsShowSearchOption));
            }
        }

        public bool IsShowMyLocationIcon
        {
            get { return isShowMyLocationIcon; }
            set
            {
                isShowMyLocationIcon = value;
                RaisePropertyChanged(nameof(IsShowMyLocationIcon));
            }
        }

        /// <summary>
        /// True only while the full detail overlay is open, as HandleParkingFullDetail sets it.
        /// </summary>
        public bool IsSwipeBottomOverlay
        {
            get { return isSwipeBottomOverlay; }
            set
            {
                isSwipeBottomOverlay = value;
                RaisePropertyChanged(nameof(IsSwipeBottomOverlay));
            }
        }

        public bool IsEnablePayUsingQRCode
        {
            get => isEnablePayUsingQRCode;
            set
            {
                isEnablePayUsingQRCode = value;
                RaisePropertyChanged(nameof(IsEnablePayUsingQRCode));
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Both commands wrap handlers that take the typed parameter, and the MessagingCenter
        /// subscription for pin taps is made here, once per instance.
        /// </summary>
        public MapPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _pinCollection = new ObservableCollection<MapPinControl>();
            MapPageCommand = new Command<string>((value) => ExectueMapAddPageCommand(value));
            RecentOrFavoriteCommand = new Command<CarParkModel>((obj) => ExecuteRecentOrFavoriteCommand(obj));
            RegisterMessagingCenter();

            // Pages opened with NavigationPageParameters learn they came from the map tab;
            // ResetNavigationParameters rebuilds this same single entry.
            NavigationPageParameters.Add(Constants.FromTabSelectionKey, Constants.MapTabTitle);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Records the flags that OnAppearing reads and handles two one-shot requests left in
        /// SessionManager: a car park to find on the map and a failed-payments alert. Each request
        /// is cleared after handling so it runs only once.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.Count > 0)
            {
                if (parameters.ContainsKey(Constants.FromTabSelectionKey))
                {
                    isTabSwitching = true;
                }
            }

            if (parameters.ContainsKey(Constants.OpenSearchKey))
            {
                openSearch = true;
            }
            // Verify if FindCar routes to map page
            if (SessionManager.Instance.FindCarPark != null)
            {
                // Selecting it first lets GetPreviousLocation find its pin and show its details.
                ParkMapListManager.Instance.SelectedCarPark = SessionManager.Instance.FindCarPark;
                // A car park not on the map (a favourite far away) is added to it, as a recent or favourite picked in the search is.
                if (!ParkMapListManager.Instance.ParkLocations.Any(x => x.CarParkCode == SessionManager.Instance.FindCarPark.CarParkCode))
                    ParkMapListManager.Instance.ParkLocations.Add(SessionManager.Instance.FindCarPark);
                // Rebuilds the pins from ParkMapListManager rather than fetching, so the found car
                // park appears among the cached ones.
                GetPreviousLocation();
                SessionManager.Instance.FindCarPark = null;
            }

            // ActionNowAlert is started and the flag cleared straight after, so the alert shows
            // once per request.
            if (SessionManager.Instance.ShowFailedPayments)
            {
                ActionNowAlert();
                SessionManager.Instance.ShowFailedPayments = false;
            }
        }
        /// <summary>
        /// Returns true when an alert popup was open and has been closed, and false when no popup
        /// was open and nothing was done.
        /// </summary>
        public bool OnBackPressAction()
        {
            if (PopupHelper.popup != null)
            {
                PopupHelper.CloseAlertDialog();
                return true;
            }

            return false;
        }
        /// <summary>
        /// async void, so whoever runs the command does not wait for it, and exceptions raised
        /// after an await do not reach the command. Unknown keys fall to the empty default and are
        /// ignored.
        /// </summary>
        private async void ExectueMapAddPageCommand(string obj)
        {
            switch (obj)
            {
                // The pay button's key; PayForParking picks the page from the site's payment
                // methods.
                case Constants.CarParkKey:
                    PayForParking();
                    break;
                case "HandleParkingFullDetail":
                    HandleParkingFullDetail();
                    break;
                case "HandleParkingPinDetail":
                    HandleParkingPinDetail();
                    break;
                // Pay button key for car parks that are neither pay-on-arrival nor QR-code type.
                case Constants.GenerateCarParkBarcodeKey:
                    HandleQRPayment();
                    break;
                case "RedirectToPaymentScreen":
                    RedirectToPaymentScreen();
                    break;
                case "PayByPhone":
                    RedirectToPayForParking();
                    break;
                case "CancelPopup":
                case "ClosePopup":
                    PopupHelper.CloseAlertDialog();
                    break;
                case "tapTimes":
                    // tapChangeInfoButtons shows the tariffs panel for 0 and the times panel for 1.
                    tapChangeInfo(1);
                    break;
                case "tapTariff":
                    tapChangeInfo(0);
                    break;
                case "tapFeatures":
                    tapChangeInfo(2);
                    break;
                // Empty search text opens the favourites and recents panel; any other text runs a
                // search.
                case "SearchSubmit":
                    SearchTapped();
                    break;
                // GetMyCarParkLocations is async void and returns at its first await, so
                // ShowPinDetail here runs with the selection that was current before the reload.
                case "GetMyCarPark":
                    GetMyCarParkLocations();
                    ShowPinDetail();
                    break;

                // Button of the popup shown on non-iOS platforms when permission is granted but
                // location services are off.
                case "EnableLocationServices":
                    DependencyService.Get<ILocationHelperService>().TurnOnGPS();
                    PopupHelper.CloseAlertDialog();
                    break;

                case "CloseValidatorAlert":

                    CloseValidator();
                    break;

                // Closes the validator alert before searching again with the same text.
                case "RetrySearch":
                    CloseValidatorAlert();
                    SearchTapped();
                    break;

                // GetMyCarParkLocations is not awaited, so it runs alongside the awaited
                // GetMyCurrentLocation. Both change PinCollection and MyPosition, and the popup
                // closes once GetMyCurrentLocation finishes.
                case "RefreshLocation":
                    GetMyCarParkLocations();
                    await GetMyCurrentLocation();
                    PopupHelper.CloseAlertDialog();
                    break;

                // Searches with the bound text; ShowPinDetail then clears the text and shows the
                // card only if the search selected a car park.
                case "SearchCarPark":
                    await SearchCarPark(SearchCarParkText);
                    ShowPinDetail();
                    break;

                case "CloseAlert":
                    CloseValidatorAlert();
                    break;

                // Button of the permission popup. CheckLocationPermission is async void, so the
                // popup is closed here without waiting for the permission request.
                case Constants.Settings:
                    CheckLocationPermission();
                    PopupHelper.CloseAlertDialog();
                    break;

                case "tapCurrentLocationIcon":
                    HandleTapCurrentLocation();
                    break;

                case "ParkList":
                    // The list tab: the car parks of the map, nearest first.
                    await NavigationService.NavigateAsync(AppConstants.NAVIGATE_PARKLISTPAGE, NavigationPageParameters);
                    break;

                case Constants.Ok:
                    PopupHelper.CloseAlertDialog();
                    break;
                default:

                    break;
            }
        }

        /// <summary>
        /// Expects SelectedCarPark to be set, as ShowPinParkingInformation does before showing the
        /// pay button. Without vehicles in the session, it awaits GetMppCustomerDetail and checks
        /// again; if there are still none, it stops with a "No Vehicle" popup. The branch order
        /// settles overlaps: a site with no payment method gets the popup, and an autopay vehicle
        /// at an autopay site goes to the autopay page, as does a customer without an autopay
        /// vehicle at a site without pay-on-arrival. Pay-on-arrival goes to the parking detail
        /// page. The final else is reached only by an autopay vehicle at a QR-code-only site.
        /// </summary>
        private async void PayForParking()
        {
            var car_park = ParkMapListManager.Instance.SelectedCarPark;

            if (SessionManager.Instance.CustomerVehicle == null)
            {
                var customer = await GetMppCustomerDetail();
            }

            if (SessionManager.Instance.CustomerVehicle == null)
            {
                await PopupHelper.ValidateAlertPopup("No Vehicle", Constants.LocationKeyUpdateWithValues, MapPageCommand, Resource.Ok, null, null, Constants.Ok);

                return;
            }

            // Null entries in the vehicle list are skipped.
            bool hasVehicleEnabledAutopay = SessionManager.Instance.CustomerVehicle.Any(x => x != null && x.AutoPayEnabled);

            if (!car_park.PaymentMethod.PayOnArrival && !car_park.PaymentMethod.QRCode && !car_park.PaymentMethod.AutoPay)
            {
                SiteHasNoPaymentMethodPopup();
            }
            else if (hasVehicleEnabledAutopay && car_park.PaymentMethod.AutoPay)
            {
                RedirectToPayForParking();
            }
            else if (!hasVehicleEnabledAutopay && !car_park.PaymentMethod.PayOnArrival)
            {
                RedirectToPayForParking();
            }
            else if (car_park.PaymentMethod.PayOnArrival)
            {
                RedirectToPaymentScreen();
            }
            else
            {
                SiteHasNoPaymentMethodPopup();
            }
        }

        /// <summary>
        /// Both redirects reset the parameters first, so the target page gets only the map-tab
        /// entry, and neither awaits the navigation.
        /// </summary>
        private void RedirectToPaymentScreen()
        {
            ResetNavigationParameters();
            NavigationService.NavigateAsync(AppConstants.NAVIGATE_PARKINGDETAILPAGE, NavigationPageParameters);
        }

        private void RedirectToPayForParking()
        {
            ResetNavigationParameters();
            NavigationService.NavigateAsync(AppConstants.NAVIGATE_AUTOPAYPAGE, NavigationPageParameters);
        }

        /// <summary>
        /// Pages opened from here get only the map tab as their source tab, as set in the
        /// constructor.
        /// </summary>
        private void ResetNavigationParameters()
        {
            // A new object rather than a cleared one, so entries added to the old object are gone.
            NavigationPageParameters = new NavigationParameters();
            NavigationPageParameters.Add(Constants.FromTabSelectionKey, Constants.MapTabTitle);
        }

        /// <summary>
        /// Same as CloseValidatorAlert; the "CloseValidatorAlert" and "CloseAlert" keys both end
        /// there.
        /// </summary>
        private void CloseValidator()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Payment must be set up first; otherwise ShowPaymentSetupAlert is shown and nothing else
        /// happens. The QR code is read from the local CustomerQrTable, not fetched. A missing
        /// record or empty code gives an alert whose button uses BaseViewModelCommand, and only a
        /// stored code opens the QR page. The QR page gets NavigationPageParameters as they stand,
        /// without ResetNavigationParameters.
        /// </summary>
        private async void HandleQRPayment()
        {
            if (!App.IsPaymentSetuped)
            {
                ShowPaymentSetupAlert();
                return;
            }

            var customerqr = await CustomerQrTable.Instance.GetQRCodeAsync();

            if (string.IsNullOrEmpty(customerqr?.QRCode))
            {
                await
                    PopupHelper.ValidateAlertPopup("", Constants.LocationKeyUpdateWithValues, BaseViewModelCommand, Resource.Ok,
                        null, null, NavigationConstants.OkCommand);
            }
            else
            {
                await NavigationService.NavigateAsync(AppConstants.NAVIGATE_PARKQRPAGE, NavigationPageParameters);
            }

        }

        /// <summary>
        /// Sends a local notification through the platform INotificationService with fixed literal
        /// text, a fixed channel name and id 1.
        /// </summary>
        private void ShowNotification()
        {
            DependencyService.Get<INotificationService>().SendNotification("screen.name", "message", "screen.name", "message", true, "urgent_notification_channel", 1);
        }

        private void tapChangeInfo(int option)
        {
            tapChangeInfoButtons(option);
        }

        /// <summary>
        /// Returns to the short pin card: the location icon comes back and IsSwipeBottomOverlay
        /// goes false, the reverse of HandleParkingFullDetail.
        /// </summary>
        public void HandleParkingPinDetail()
        {
            IsShowPinFullDetail = false;
            IsShowPinDetail = true;
            IsShowMyLocationIcon = true;
            IsSwipeBottomOverlay = false;
        }

        public void HandleParkingFullDetail()
        {
            IsShowMyLocationIcon = false;
            IsShowPinFullDetail = true;
            IsShowPinDetail = false;
            IsSwipeBottomOverlay = true;
        }

        /// <summary>
        /// The order matters. ShowPinDetail closes search and sets the card from the current
        /// selection, and GetMyLocationPin then selects the nearest pin already on the map.
        /// GetMyCurrentLocation then refreshes the position, reloading car parks only if it moved.
        /// IsBusy covers the whole sequence.
        /// </summary>
        private async void HandleTapCurrentLocation()
        {
            IsBusy = true;
            ShowPinDetail();
            GetMyLocationPin();
            await GetMyCurrentLocation();
            IsBusy = false;
        }
        /// <summary>
        /// Shows the pay button and short card only while a car park is selected. Search is closed
        /// and the search text emptied on every call, so any path that leaves search can use it.
        /// </summary>
        private void ShowPinDetail()
        {
            if (ParkMapListManager.Instance.SelectedCarPark != null)
            {
                IsShowPayforParkingButton = true;
                IsShowPinDetail = true;
            }
            else
            {
                IsShowPayforParkingButton = false;
                IsShowPinDetail = false;
            }

            SearchCarParkText = string.Empty;


            IsShowSearchOption = false;
            IsShowMyLocationIcon = true;
        }

        /// <summary>
        /// Whitespace-only text counts as empty. The empty case passes onLoading false, so
        /// LoadFavoritesAndRecents may call the favourites API for entries still missing car park
        /// data.
        /// </summary>
        private async void SearchTapped()
        {
            if (string.IsNullOrWhiteSpace(SearchCarParkText))
            {
                IsShowPayforParkingButton = false;
                IsShowSearchOption = true;
                IsShowMyLocationIcon = false;
                LoadFavoritesAndRecents(false);
            }
            else
            {
                await SearchCarPark(SearchCarParkText);
                ShowPinDetail();
            }
        }

        /// <summary>
        /// With showPopup true, a failed check shows a popup before returning false. iOS checks
        /// only permission; other platforms need permission granted and location services enabled.
        /// Granted permission with services off offers "EnableLocationServices" in place of the
        /// Settings key. With showPopup false the same rules apply silently, ending in the final
        /// false when permission is not granted on a non-iOS platform. The popup keys come back
        /// through MapPageCommand.
        /// </summary>
        public async Task<bool> CheckForLocationServiceAvailablity(bool showPopup = true)
        {
            var permission = await CheckForPermission(Permission.Location);

            if (showPopup)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (permission == PermissionStatus.Granted)
                    {
                        return true;
                    }
                    else
                    {
                        await PopupHelper.LocationAlertDialog(
                            AppResources.LocationTitle,
                            AppResources.LocationMessage,
                            MapPageCommand,
                            AppResources.Ok,
                            AppResources.Cancel,
                            null,
                            Constants.Settings,
                            "CancelPopup",
                            null,
                            null,
                            (Color)Application.Current.Resources["PrimaryColor"]);

                        return false;
                    }
                }
                else
                {
                    if (permission == PermissionStatus.Granted)
                    {
                        if (DependencyService.Get<ILocationHelperService>().IsLocationEnabled())
                        {
                            return true;
                        }
                        else
                        {
                            await PopupHelper.LocationAlertDialog(
                                AppResources.EnableLocationServicesMessage,
                                AppResources.LocationMessage,
                                MapPageCommand,
                                AppResources.EnableLocationServices,
                                AppResources.Cancel,
                                null,
                                "EnableLocationServices",
                                "ClosePopup",
                                null,
                                null,
                                (Color)Application.Current.Resources["PrimaryColor"]);

                            return false;
                        }
                    }
                    else
                    {
                        await PopupHelper.LocationAlertDialog(
                            AppResources.LocationTitle,
                            AppResources.LocationMessage,
                            MapPageCommand,
                            AppResources.Ok,
                            AppResources.Cancel,
                            null,
                            Constants.Settings,
                            "CancelPopup",
                            null,
                            null,
                            (Color)Application.Current.Resources["PrimaryColor"]);

                        return false;
                    }
                }
            }
            else

            {
                if (Device.RuntimePlatform == Device.iOS)
                {

                    return permission == PermissionStatus.Granted;
                }
                else
                {
                    if (permission == PermissionStatus.Granted)
                    {
                        return DependencyService.Get<ILocationHelperService>().IsLocationEnabled();
                    }
                }
            }
            return false;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Does nothing when permission is already granted. Otherwise Android requests Location.
        /// iOS requests when-in-use permission only if location services are on, and calls
        /// TurnOnGPS in both of its cases. The alert is closed afterwards, on this not-granted path
        /// only.
        /// </summary>
        private async void CheckLocationPermission()
        {
            var permission = await CheckForPermission(Permission.Location);
            if (permission != PermissionStatus.Granted)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    var res = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);

                    var locationPermission = res[Plugin.Permissions.Abstractions.Permission.Location];
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    if (DependencyService.Get<ILocationHelperService>().IsLocationEnabled())
                    {
                        var res = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.LocationWhenInUse);

                        var locationPermission = res[Plugin.Permissions.Abstractions.Permission.LocationWhenInUse];

                        DependencyService.Get<ILocationHelperService>().TurnOnGPS();
                    }
                    else
                    {
                        DependencyService.Get<ILocationHelperService>().TurnOnGPS();
                    }
                }

                PopupHelper.CloseAlertDialog();
            }
        }

        /// <summary>
        /// updateMap does two jobs: it decides whether a failed check shows a popup, and whether a
        /// changed position reloads car parks. The old my-location pin is removed by label first,
        /// so a failed check leaves the map without it. Exceptions from the location calls leave
        /// currentLocation null, and MyPosition then stays as it was.
        /// </summary>
        private async Task GetMyCurrentLocation(bool updateMap = true)
        {
            var locationAvailable = await CheckForLocationServiceAvailablity(updateMap);

            if (locationAvailable)
            {
                IsMyLocationOn = true;
            }
            else
            {
                IsMyLocationOn = false;
            }

            //Remove my pin location
            var mypin_location = PinCollection.FirstOrDefault(x => x.Label == AppResources.MyLocation);
            if (mypin_location != null)
                PinCollection.Remove(mypin_location);
            try
            {
                if (IsMyLocationOn)
                {
                    // Kept for comparison after the fix, because car parks reload only when
                    // latitude or longitude changed. Example: the first fix after the fallback
                    // position differs, so pins are cleared and reloaded, while a repeat tap at
                    // the same spot only re-adds the pin and recentres.
                    Position oldPosition = MyPosition;

                    Xamarin.Essentials.Location currentLocation = null;
                    try
                    {
                        // The cached fix is tried first; a fresh GetLocationAsync request is made
                        // only when none is cached.
                        currentLocation = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();

                        if (currentLocation == null)
                            currentLocation = await Xamarin.Essentials.Geolocation.GetLocationAsync();
                    }
                    catch (Exception)
                    {
                    }

                    if (currentLocation != null)
                    {
                        MyPosition = new Position(currentLocation.Latitude, currentLocation.Longitude);
                        // Stored as text that GetPosition splits on ':' into latitude then
                        // longitude, so PlusDirectionHeaderParams must keep that shape. It is the
                        // fallback position when location is unavailable later.
                        SettingHelper.RemoveSecureStore(AppResources.LatestLocationKey);

                        await SettingHelper.StoreSecureStorageAsync(AppResources.LatestLocationKey, string.Format(AppResources.PlusDirectionHeaderParams, currentLocation.Latitude, currentLocation.Longitude));

                    }

                    // Built even when no fix was obtained, from the previous MyPosition;
                    // GetPreviousLocation re-adds it from ParkMapListManager.
                    ParkMapListManager.Instance.MyPinLocation = new MapPinControl
                    {
                        Position = new Position(MyPosition.Latitude, MyPosition.Longitude),
                        Type = PinType.Generic,
                        Label = AppResources.MyLocation,
                        EquipmentType = Constants.MyCarParkNearBy
                    };
                    if (updateMap && (oldPosition.Latitude != MyPosition.Latitude || oldPosition.Longitude != MyPosition.Longitude))
                    {
                        PinCollection.Clear();

                        // GetCarParkLocation also selects the nearest pin, which sets MapRadius to
                        // the default. Assigning its returned radius afterwards replaces that
                        // value, and the SetMapSpan below uses it last.
                        ParkMapListManager.Instance.MapRadius = await GetCarParkLocation(MyPosition.Latitude, MyPosition.Longitude);
                    }

                    // Added after any reload, because GetCarParkLocation fills pins only from car
                    // parks.
                    PinCollection.Add(ParkMapListManager.Instance.MyPinLocation);
                    ParkMapListManager.SetMapSpan(MyPosition, ParkMapListManager.Instance.MapRadius);
                }
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                // Handle not supported on device exception
            }
            catch (Xamarin.Essentials.PermissionException)
            {
                // Handle permission exception
            }
            catch (Exception)
            {
                // Unable to get location
            }
        }

        /// <summary>
        /// Restores the map from ParkMapListManager without a request. Permission is checked
        /// silently, the pins are rebuilt from MyPinLocation and ParkLocations, and the selected
        /// car park is selected again. MyPosition is restored before the pins are made, since each
        /// pin's distance is measured from it. For a selected car park, ShowPinParkingInformation
        /// sets MapRadius to the default, so the recentre on the stored MapSpan uses that radius.
        /// With no selection, it uses the radius left by the last load.
        /// </summary>
        private async void GetPreviousLocation()
        {
            var locationAvailable = await CheckForLocationServiceAvailablity(false);

            if (locationAvailable)
            {
                IsMyLocationOn = true;
            }
            else
            {
                IsMyLocationOn = false;
            }

            PinCollection.Clear();
            if (ParkMapListManager.Instance.MyPinLocation != null)
                PinCollection.Add(ParkMapListManager.Instance.MyPinLocation);
            MyPosition = ParkMapListManager.Instance.MyPosition;

            // Load current location car parks
            GetInitialCarParkLocations();

            var carPark = ParkMapListManager.Instance.SelectedCarPark;

            if (carPark != null)
            {
                Position position = new Position(carPark.Latitude, carPark.Longitude);

                ShowPinParkingInformation(position);
            }
            if (ParkMapListManager.Instance.MapSpan != null)
                ParkMapListManager.SetMapSpan(ParkMapListManager.Instance.MapSpan.Center, ParkMapListManager.Instance.MapRadius);
        }

        /// <summary>
        /// The message's sender is typed string and ignored; only the position is used, to select
        /// the pin there.
        /// </summary>
        private void RegisterMessagingCenter()
        {
            MessagingCenter.Subscribe<string, Position>(Constants.MapPageCategoryKey, Constants.MapPageCategoryValue, (sender, arg) =>
             {
                 ShowPinParkingInformation(arg);
             });
        }

        /// <summary>
        /// Selects pins by exact Position equality and rebuilds PinCollection with every other pin
        /// deselected. A match on the my-location pin returns at once: the collection is not
        /// reassigned and the map does not move, though the pins already passed are deselected. A
        /// position with no pin, such as default, deselects all and keeps the previous detail
        /// fields. Several pins at one position are all marked selected, and the last one's details
        /// remain. With updateMap, the span returns to the default radius around the pin, or around
        /// MyPosition when none matched.
        /// </summary>
        private void ShowPinParkingInformation(Position position, bool updateMap = true)
        {
            var pins = new ObservableCollection<MapPinControl>();

            Pin tappedCarPark = null;
            foreach (var item in PinCollection)
            {
                if (item.Position == position)
                {
                    if (item.EquipmentType == Constants.MyCarParkNearBy)
                        return;

                    tappedCarPark = item;
                    // SelectedCarPark becomes null if ParkLocations holds no car park with this
                    // code.
                    var _carPark = ParkMapListManager.Instance.ParkLocations.FirstOrDefault(x => x.CarParkCode == item.CarParkCode);
                    ParkMapListManager.Instance.SelectedCarPark = _carPark;

                    IsShowPinDetail = true;
                    EquipmentDesc = item.EquipmentDesc;
                    AutoPayEnabledDesc = item.AutoPayEnabledDesc;
                    CarParkCode = item.CarParkCode;
                    MobilePaymentLocationId = item.MobilePaymentLocationId;
                    CarParkDistance = item.Distance;



                    // Type comparisons ignore case. Pay-on-arrival car parks, and QR-code car
                    // parks that also accept pay-on-arrival, get the destination icon and the
                    // PayForParking label. Both this branch and the next send CarParkKey, so
                    // PayForParking picks the page.
                    if (string.Compare(item.EquipmentType, Constants.PayOnArrivalKey, true) == 0 || (string.Compare(item.EquipmentType, Constants.QRCodeKey, true) == 0 && item.PaymentMethods.PayOnArrival))
                    {
                        EquipmentTypeIcon = Icon.DestinationCarpark;

                        PayForParkingParameter = Constants.CarParkKey;
                        PayForParkingButtonText = AppResources.PayForParking;
                        IsEnablePayUsingQRCode = true;

                    }
                    else if (string.Compare(item.EquipmentType, Constants.QRCodeKey, true) == 0 && !item.PaymentMethods.PayOnArrival)
                    {
                        EquipmentTypeIcon = Icon.CarparkBay;

                        PayForParkingParameter = Constants.CarParkKey;
                        PayForParkingButtonText = AppResources.MppPayForParking;
                        IsEnablePayUsingQRCode = true;
                    }
                    else
                    {
                        // Any other type pays by phone through HandleQRPayment, which is switched
                        // off here for guest users.
                        EquipmentTypeIcon = Icon.BayList;
                        PayForParkingParameter = Constants.GenerateCarParkBarcodeKey;

                        PayForParkingButtonText = AppResources.PayByPhone;
                        if (App.IsGuestUser)
                        {
                            IsEnablePayUsingQRCode = false;
                        }
                        else
                        {
                            IsEnablePayUsingQRCode = true;
                        }
                        
                    }

                    IsShowPayforParkingButton = true;
                    item.Selected = true;
                    pins.Add(item);
                    // Must follow the CarParkCode assignment above, because GetInformation looks
                    // the car park up by that code.
                    GetInformation();
                }
                else
                {
                    item.Selected = false;
                    pins.Add(item);
                }
            }

            PinCollection = pins;

            if (updateMap)
            {
                // With updateMap, each selection resets the radius to the default; callers that
                // assign MapRadius afterwards replace it.
                ParkMapListManager.Instance.MapRadius = AppConstants.DEFAULT_MAP_RADIUS;
                ParkMapListManager.SetMapSpan(tappedCarPark?.Position ?? MyPosition, ParkMapListManager.Instance.MapRadius);
            }
        }

        /// <summary>
        /// Returns the radius to show and replaces ParkLocations. Offline, it shows an alert and
        /// returns the 25-mile radius without touching locations or pins. Otherwise it asks for car
        /// parks within 3 miles and widens to 25 only when none come back. Example: none within 3
        /// and four within 25 returns 25 with those four, while two within 3 returns 3 with just
        /// those two. Pins are appended to PinCollection, so callers clear it first.
        /// </summary>
        private async Task<int> GetCarParkLocation(double latitude, double longitude)
        {
            int mapRadius = AppConstants.MAP_RADIUS_25_MILE;

            if (!SettingHelper.IsConnected())
            {
                await PopupHelper.ValidateAlertPopup(AppResources.TryAgain, Constants.LocationKeyUpdateWithValues, BaseViewModelCommand, Resource.Ok, null, null, NavigationConstants.OkCommand, null, null, Constants.OffLine);
                return mapRadius;
            }

            IsBusy = true;

            var urlParameters = string.Format(AppResources.CarParkLocationsUrlParams, latitude, longitude, AppConstants.MAP_RADIUS_3_MILE);

            var carParkLocations = await GetCarParkLocations(urlParameters);

            if (carParkLocations.Count <= 0)
            {
                urlParameters = string.Format(AppResources.CarParkLocationsUrlParams, latitude, longitude, AppConstants.MAP_RADIUS_25_MILE);
                carParkLocations = await GetCarParkLocations(urlParameters);
            }
            else
            {
                mapRadius = AppConstants.MAP_RADIUS_3_MILE;
            }

            // Appending the last search's locations before the emptiness check means the
            // no-locations alert shows only when both the nearby and the search lists are empty.
            // Duplicates are then removed with CarParkEqualityComparer.
            carParkLocations.AddRange(ParkMapListManager.Instance.SearchParkingLocations);

            if (carParkLocations.Count <= 0)
            {
                await PopupHelper.ValidateAlertPopup(AppResources.NoLocationsFoundNearby, Constants.LocationKeyUpdateWithValues, BaseViewModelCommand, Resource.Ok, null, null, NavigationConstants.OkCommand, null, null, Constants.OffLine);
            }

            ParkMapListManager.Instance.ParkLocations = carParkLocations.Distinct(new CarParkEqualityComparer()).ToList();

            GetInitialCarParkLocations();
            // Selects the nearest pin when location is on, which also fills the detail card.
            GetMyLocationPin();

            IsBusy = false;

            return mapRadius;
        }

        /// <summary>
        /// Starts from a fixed fallback position, then prefers a live fix, and otherwise the last
        /// stored position. Car parks are loaded around whichever it ends with. The live branch
        /// calls GetMyCurrentLocation(false), so that call shows no second popup and does no reload
        /// of its own; the one reload happens below. When location is unavailable, the check's
        /// popup is shown and loading still goes on from the stored or fallback position.
        /// </summary>
        private async void GetMyCarParkLocations()
        {
            PinCollection.Clear();
            MyPosition = new Position(51.509865, -0.118092);

            // Update current Location
            var locationAvailable = await CheckForLocationServiceAvailablity(true);

            if (locationAvailable)
            {
                await GetMyCurrentLocation(false);
            }
            else
            {
                Position position = await GetPosition();

                // GetPosition returns default when nothing is stored, so a position is taken only
                // when both coordinates are non-zero; a stored point lying exactly on latitude or
                // longitude 0 is also ignored.
                if (position.Latitude != default && position.Longitude != default)
                {
                    MyPosition = position;
                }
            }

            ParkMapListManager.Instance.MapRadius = await GetCarParkLocation(MyPosition.Latitude, MyPosition.Longitude);
            ParkMapListManager.SetMapSpan(MyPosition, ParkMapListManager.Instance.MapRadius);
        }

        /// <summary>
        /// Reads the latitude and longitude text saved by GetMyCurrentLocation; only the first two
        /// parts of the ':' split are used.
        /// </summary>
        private async Task<Position> GetPosition()
        {
            var locationValueSaved = await SettingHelper.GetSecureStorageValue(AppResources.LatestLocationKey);

            if (!string.IsNullOrEmpty(locationValueSaved))
            {
                var latitude = Convert.ToDouble(locationValueSaved.Split(':')[0]);
                var longitude = Convert.ToDouble(locationValueSaved.Split(':')[1]);

                return new Position(latitude, longitude);
            }
            return default;
        }

        /// <summary>
        /// Appends one pin per car park without clearing, so callers clear PinCollection first or
        /// start from a rebuilt one. Distances are measured from the current MyPosition.
        /// </summary>
        private void GetInitialCarParkLocations()
        {
            foreach (var item in ParkMapListManager.Instance.ParkLocations)
            {
                var pin = GetMapPinControlForCarPark(item);
                PinCollection.Add(pin);
            }
        }

        /// <summary>
        /// Distance is written to both the pin and the CarParkModel, so the model's Distance
        /// changes each time pins are rebuilt from a new MyPosition. MobilePaymentServiceId maps to
        /// the pin's MobilePaymentLocationId.
        /// </summary>
        private MapPinControl GetMapPinControlForCarPark(CarParkModel carPark)
        {
            var pin = new MapPinControl
            {
                Position = new Position(carPark.Latitude, carPark.Longitude),
                Type = PinType.Generic,
                Label = carPark.CarParkTitle,
                EquipmentType = carPark.EquipmentType,
                EquipmentDesc = carPark.EquipmentDesc,
                PaymentMethods = carPark.PaymentMethod,
                AutoPayEnabledDesc = carPark.AutoPayEnabledDesc,
                CarParkCode = carPark.CarParkCode,
                MobilePaymentLocationId = carPark.MobilePaymentServiceId,
            };
            pin.Distance = carPark.Distance = ParkMapListManager.GetDistanceBetweenInMiles(MyPosition, pin.Position);
            return pin;
        }

        /// <summary>
        /// Works only while IsMyLocationOn. It deselects all pins, then selects the nearest car
        /// park pin by Distance, skipping the my-location pin and any pin at distance 0. Example:
        /// pins at 0, 1.4 and 0.8 select the 0.8 one. The selection goes through
        /// ShowPinParkingInformation, which also moves the map. Returns that pin, or null when
        /// there is none or location is off; both callers in this class ignore the result.
        /// </summary>
        private MapPinControl GetMyLocationPin()
        {
            if (IsMyLocationOn)
            {
                foreach (var item in PinCollection)
                {
                    item.Selected = false;
                }

                var firstPin = PinCollection.Where(x => x.Distance > 0 && x.Label != AppResources.MyLocation).OrderBy(x => x.Distance).FirstOrDefault();
                if (firstPin != default)
                {
                    firstPin.Selected = true;
                    ShowPinParkingInformation(firstPin.Position);
                }

                PinCollection = new ObservableCollection<MapPinControl>(PinCollection);

                return firstPin;
            }

            return null;
        }

        /// <summary>
        /// Looks the car park up by CarParkCode, not through SelectedCarPark. With no match, the
        /// flags and lists keep their previous values. Each found car park opens the tariffs panel
        /// first.
        /// </summary>
        private void GetInformation()
        {
            var carPark = ParkMapListManager.Instance.ParkLocations.FirstOrDefault(C => C.CarParkCode == CarParkCode);
            if (carPark != null)
            {
                GatewayFlag = carPark.Gateway;
                SeasonFlag = carPark.Season;
                PreBookFlag = carPark.PreBook;
                ParkPassFlag = carPark.Parkpass;

                TariffsList = GetCarParkTariffs(carPark);
                TimesList = GetOpeningHours(carPark);
                FeatureList = GetFeatures(carPark);
                tapChangeInfoButtons(0);
            }
        }

        /// <summary>
        /// Blocks on the HttpService request and on the body read with .Result. A failed status, an
        /// empty body or any exception yields null. IsBusy is cleared in finally, so it drops on
        /// every path.
        /// </summary>
        private CarParkModel GetCarParkById(string carParkId)
        {
            CarParkModel carPark = null;

            try
            {
                IsBusy = true;
                var response = HttpService.HttpClientGetAsync(carParkId).Result;

                if (response.IsSuccessStatusCode && response.Content != null)
                {
                    var result = response.Content.ReadAsStringAsync().Result;
                    if (!string.IsNullOrEmpty(result))
                    {

                        carPark = JsonConvert.DeserializeObject<CarParkModel>(result);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }

            return carPark;
        }


        /// <summary>
        /// Parses "duration:rate" entries separated by '|'. Entries without exactly one colon are
        /// skipped: "1 hr:2.00|2 hr:3.50" gives two rows, but "1:30:4.00" splits into three parts
        /// and is dropped. Rates are HTML-decoded, so entities such as &amp;amp; become characters.
        /// </summary>
        private List<MapTariffModel> ListOfTariff(string value)
        {
            List<MapTariffModel> list = new List<MapTariffModel>();

            foreach (var item in value.Split('|'))
            {
                if (!string.IsNullOrEmpty(item))
                {
                    var values = item.Split(':');

                    if (values.Length == 2)
                    {
                        list.Add(new MapTariffModel() { Duration = values[0], Rate = WebUtility.HtmlDecode($"{values[1]}") });
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Ids run 0 to 6, so any other index returns null.
        /// </summary>
        public WeekDay GetWeekDay(int index)
        {
            return WeekDays.FirstOrDefault(r => r.Id == index);
        }

        /// <summary>
        /// The abbreviation match ignores case. An unknown abbreviation returns null, and GetWeeks
        /// then returns an empty list.
        /// </summary>
        public WeekDay GetWeekDay(string abbreviation)
        {
            return WeekDays.FirstOrDefault(r => r.Abbreviation.Equals(abbreviation, StringComparison.OrdinalIgnoreCase));
        }


        /// <summary>
        /// Null when the car park or its tariff text is missing, so TariffsList can be null.
        /// </summary>
        public List<MapTariffModel> GetCarParkTariffs(CarParkModel carPark)
        {
            if (carPark != null && !string.IsNullOrEmpty(carPark.TariffDetails))
            {

                return ListOfTariff(carPark.TariffDetails);
            }

            return null;
        }

        /// <summary>
        /// Reads OpenHours directly, so carPark must not be null; GetInformation passes only a car
        /// park it found.
        /// </summary>
        internal List<TimesModel> GetOpeningHours(CarParkModel carPark)
        {
            return GetOpeningHours(carPark.OpenHours);
        }

        /// <summary>
        /// Uses reflection to pick the public properties of CarParkModel whose names equal the
        /// resource strings in listOfProps, so those resource values must match property names
        /// exactly. Each value is turned into text, relabelled for display and given a fixed order:
        /// lighting, overnight parking, car park type, the PreventingIncidentOutSide entry, spaces,
        /// security guards, stay duration, CCTV. Overnight parking and the
        /// PreventingIncidentOutSide entry become Yes or No through GetOption. A null car park
        /// gives an empty list.
        /// </summary>
        internal List<FeaturesModel> GetFeatures(CarParkModel carPark)
        {
            var features = new List<FeaturesModel>();

            if (carPark != null)
            {
                var listOfProps = new List<string>() {
                    AppResources.Overnightparking,
                    AppResources.CarParkType,
                    AppResources.NumberOfSpaces,
                    AppResources.Stayduration,
                    AppResources.Lighting,
                    AppResources.Cctv,
                    AppResources.Pioffposium,
                    AppResources.Securityguards,
                };

                features = carPark.GetType().GetProperties().Where(r => listOfProps.Contains(r.Name)).Select(p => new FeaturesModel
                {
                    Feature = p.Name,
                    Value = Convert.ToString(p.GetValue(carPark, null))
                }).ToList();
            }

            foreach (var item in features)
            {
                var key = item.Feature;
                // The guards are checked in order and the first match wins; a feature matching
                // none keeps its name and its orderby value.
                switch (key)
                {
                    case string key1 when key1 == AppResources.Lighting.ToString():
                        item.Feature = AppResources.Lighting;
                        item.orderby = 1;
                        break;
                    case string key1 when key1 == AppResources.Overnightparking.ToString():
                        item.Feature = AppResources.OvernightParking;
                        item.Value = GetOption(item.Value);
                        item.orderby = 2;
                        break;
                    case string key1 when key1 == AppResources.CarParkType.ToString():
                        item.Feature = AppResources.CarParkType;
                        item.orderby = 3;
                        break;
                    case string key1 when key1 == AppResources.Pioffposium.ToString():
                        item.Feature = AppResources.PreventingIncidentOutSide;
                        item.Value = GetOption(item.Value);
                        item.orderby = 4;
                        break;
                    case string key1 when key1 == AppResources.NumberOfSpaces.ToString():
                        item.Feature = AppResources.NumberOfSpaces;
                        item.orderby = 5;
                        break;
                    case string key1 when key1 == AppResources.Securityguards.ToString():
                        item.Feature = AppResources.SecurityGuards;
                        item.orderby = 6;
                        break;
                    case string key1 when key1 == AppResources.Stayduration.ToString():
                        item.Feature = AppResources.StayDuration;
                        item.orderby = 7;
                        break;
                    case string key1 when key1 == AppResources.Cctv.ToString():
                        item.Feature = AppResources.Cctv;
                        item.orderby = 8;
                        break;
                }
            }

            // OrderBy is stable, so features with equal orderby keep their relative order.
            return features.OrderBy(x => x.orderby).ToList();
        }

        /// <summary>
        /// Only "Yes", in any case, maps to the Yes resource; anything else, including null or
        /// empty, maps to No.
        /// </summary>
        string GetOption(string value)
        {
            var returnValue = "";

            switch (string.Compare(value, "Yes", ignoreCase: true))
            {
                case 0:
                    returnValue = AppResources.Yes;
                    break;
                default:
                    returnValue = AppResources.No;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Expects ';'-separated segments, each a day range and a time with one space between. Each
        /// segment is trimmed, and the GMT and BST_NRL resource texts are replaced by the UTC one
        /// before splitting. A segment must split into exactly two parts, so a time containing
        /// spaces is skipped. Example: Monday's abbreviation, '-', Friday's abbreviation, a space
        /// and 08:00-18:00 gives five rows, Monday to Friday, each with that time.
        /// </summary>
        List<TimesModel> GetOpeningHours(string openingHours)
        {
            var times = new List<TimesModel>();

            if (!string.IsNullOrEmpty(openingHours))
            {
                var array = openingHours.Split(';');

                if (array.Length > 0)
                {
                    foreach (var item in array)
                    {
                        var days = item.Trim().Replace(AppResources.GMT, AppResources.UTC).Replace(AppResources.BST_NRL, AppResources.UTC);

                        if (!string.IsNullOrEmpty(days))
                        {
                            var values = days.Split(' ');

                            if (values.Length == 2)
                            {
                                var day = values[0];
                                var time = values[1];
                                var weeks = GetWeeks(day);

                                if (weeks.Any())
                                    foreach (var w in weeks)
                                    {
                                        times.Add(new TimesModel() { Day = w, Value = time });
                                    }
                            }
                        }
                    }
                }
            }

            return times;
        }

        /// <summary>
        /// Accepts only a two-part range, so a single day without '-' yields nothing. Days are
        /// listed by walking Ids from start to end, so a range whose start comes after its end in
        /// the Sunday-first week, such as Saturday to Sunday, yields nothing. For an unknown
        /// abbreviation, reading the Id throws before any day is added, and the catch returns the
        /// empty list.
        /// </summary>
        List<string> GetWeeks(string text)
        {
            List<string> list = new List<string>();

            if (!string.IsNullOrEmpty(text))
            {
                var array = text.Split('-');

                if (array.Length == 2)
                {
                    try
                    {
                        WeekDay initial = GetWeekDay(array[0]);
                        WeekDay end = GetWeekDay(array[1]);

                        for (int i = initial.Id; i <= end.Id; i++)
                        {
                            list.Add(GetWeekDay(i).Name);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Values other than 0, 1 or 2 leave all three flags as they were.
        /// </summary>
        private void tapChangeInfoButtons(int option)
        {
            switch (option)
            {
                case 0:
                    IsShowTariffs = true;
                    IsShowTimes = false;
                    IsShowFeatures = false;
                    break;
                case 1:
                    IsShowTariffs = false;
                    IsShowTimes = true;
                    IsShowFeatures = false;
                    break;
                case 2:
                    IsShowTariffs = false;
                    IsShowTimes = false;
                    IsShowFeatures = true;
                    break;
            }
        }

        /// <summary>
        /// Replaces ParkLocations with the search results, rebuilds the pins, picks the result
        /// nearest the search point and sets the map radius from that distance. When no results
        /// come back, pins and ParkLocations are left empty and SelectedCarPark is untouched. Pin
        /// distances are measured from MyPosition, but the nearest result from positionCenter,
        /// which is the search location when the results carry one.
        /// </summary>
        public async Task SearchCarPark(string searchText)
        {

            if (_pinCollection == null)
                _pinCollection = new ObservableCollection<MapPinControl>();

            if (ParkMapListManager.Instance.ParkLocations == null)
                ParkMapListManager.Instance.ParkLocations = new List<CarParkModel>();
            else
                ParkMapListManager.Instance.ParkLocations.Clear();

            IsShowSearchOption = false;

            var results = await GetCarParkSearchResult(searchText);

            if (results.CarParkLocations.Count == 0)
            {
                PinCollection.Clear();
                return;
            }

            _pinCollection.Clear();

            double minDistance = double.MaxValue;
            var positionCenter = results.SearchLocation != default ? results.SearchLocation : MyPosition;
            var comparer = new CarParkEqualityComparer();
            // PinCollection is the collection just cleared, so this list starts empty.
            var pinList = PinCollection.ToList();
            Position nearestLocation = new Position();


            foreach (var item in results.CarParkLocations)
            {
                var position = new Position(item.Latitude, item.Longitude);
                // Results already in ParkLocations by CarParkEqualityComparer get no second pin
                // but still count toward the nearest.
                if (!ParkMapListManager.Instance.ParkLocations.Contains(item, comparer))
                {
                    ParkMapListManager.Instance.ParkLocations.Add(item);

                    var pin = new MapPinControl
                    {
                        Position = position,
                        Type = PinType.Generic,
                        Label = item.CarParkTitle,
                        EquipmentType = item.EquipmentType,
                        EquipmentDesc = item.EquipmentDesc,
                        AutoPayEnabledDesc = item.AutoPayEnabledDesc,
                        CarParkCode = item.CarParkCode,
                        MobilePaymentLocationId = item.MobilePaymentServiceId,
                        PaymentMethods = item.PaymentMethod
                    };

                    pin.Distance = item.Distance = ParkMapListManager.GetDistanceBetweenInMiles(MyPosition, pin.Position);
                    pinList.Add(pin);
                }

                var distance = ParkMapListManager.GetDistanceBetweenInMiles(positionCenter, position);

                // The first car park always becomes the nearest; after that only a strictly
                // shorter distance replaces it.
                if (minDistance > distance)
                {
                    minDistance = distance;
                    nearestLocation = position;
                }
            }

            PinCollection = new ObservableCollection<MapPinControl>(pinList.ToList());

            ParkMapListManager.Instance.MapRadius = AppConstants.MAP_RADIUS_25_MILE;

            // A single result is selected and becomes the centre. With more results: nearest
            // beyond 25 miles selects nothing and clears the selection; 3 to 25 miles selects the
            // nearest with the 25-mile radius; under 3 miles selects it with the 3-mile radius.
            // Example: nearest at 1.2 miles gives the 3-mile radius. Each call passes updateMap
            // false, so the span set below is not overridden here.
            if (results.CarParkLocations.Count == 1)
            {
                ShowPinParkingInformation(nearestLocation, false);
                results.SearchLocation = positionCenter = nearestLocation;
            }
            else if (minDistance > 25)
            {
                ShowPinParkingInformation(default, false);
                ParkMapListManager.Instance.SelectedCarPark = null;
            }
            else if (minDistance >= 3)
            {
                ShowPinParkingInformation(nearestLocation, false);
            }
            else
            {
                ShowPinParkingInformation(nearestLocation, false);
                ParkMapListManager.Instance.MapRadius = AppConstants.MAP_RADIUS_3_MILE;
            }

            // Centres on the search location when present, on the single result in the one-result
            // case, and otherwise on the nearest result.
            ParkMapListManager.SetMapSpan(results.SearchLocation != default ? positionCenter : nearestLocation, ParkMapListManager.Instance.MapRadius);

            // Rebuilds the pins from ParkLocations and MyPinLocation and selects SelectedCarPark
            // again. It is async void and not awaited, so its work after its first await may
            // finish after this method returns, and its recentre can replace the span just set.
            GetPreviousLocation();
        }

        /// <summary>
        /// onLoading true never calls the favourites API; false calls it when some favourite has a
        /// code but no car park data. Only favourites with car park data are listed, at most the
        /// first three: five favourites with one lacking data list the first three of the other
        /// four. Recents are fetched through GetCustomerService until the session marks them
        /// updated, and only when customer details exist.
        /// </summary>
        private async void LoadFavoritesAndRecents(bool onLoading = true)
        {
            if (SessionManager.Instance.Favorites != null)
            {
                var favorites = new List<CarParkModel>();
                // do not want to call api if user has already favorites and on appearing
                if (!onLoading && SessionManager.Instance.Favorites.Any(f => !string.IsNullOrEmpty(f.CarParkCode) && f.CarPark == null))
                {
                    IsBusy = true;
                    await ServiceHelper.GetFavouriteListAPI(null);
                    IsBusy = false;
                }
                foreach (var item in SessionManager.Instance.Favorites)
                {
                    var car_park = item.CarPark;
                    if (car_park != null)
                    {
                        favorites.Add(car_park);
                    }
                }

                FavoritesList = favorites.Count >= 3 ? favorites.Take(3).ToList() : favorites.ToList();
            }

            if (!SessionManager.Instance.RecentLocationsUpdated && SessionManager.Instance.CustomerDetail != null)
            {
                await ServiceHelper.GetCustomerService(SessionManager.Instance.CustomerDetail.CustomerId);
            }

            RecentsList = SessionManager.Instance.RecentLocations;
        }


        /// <summary>
        /// ShowPinDetail runs first to close the search panel. A car park already in ParkLocations
        /// is selected by its position; otherwise it is added to ParkLocations and as a new pin, so
        /// GetPreviousLocation keeps it later. ShowPinParkingInformation then sets
        /// IsEnablePayUsingQRCode for this car park, which decides whether to pay at once.
        /// Pay-on-arrival goes to the parking detail page, QR code goes through PayForParking, and
        /// any other type goes to HandleQRPayment.
        /// </summary>
        private void ExecuteRecentOrFavoriteCommand(CarParkModel carPark)
        {
            ShowPinDetail();

            if (ParkMapListManager.Instance.ParkLocations.Any(x => x.CarParkCode == carPark.CarParkCode))
            {
                var mapPosition = new Position(carPark.Latitude, carPark.Longitude);

                ShowPinParkingInformation(mapPosition);
            }
            else
            {
                //Updates to list
                ParkMapListManager.Instance.ParkLocations.Add(carPark);

                var pin = GetMapPinControlForCarPark(carPark);
                var pins = PinCollection.ToList();
                pins.Add(pin);
                PinCollection = new ObservableCollection<MapPinControl>(pins);
                ShowPinParkingInformation(pin.Position);
            }

            // Navigate to payment screen directly
            if (IsEnablePayUsingQRCode)
            {
                if (string.Compare(carPark.EquipmentType, Constants.PayOnArrivalKey, true) == 0)
                {
                    RedirectToPaymentScreen();
                    return;
                }
                // A QR-code car park pays for parking, as its pin's button does.
                if (string.Compare(carPark.EquipmentType, Constants.QRCodeKey, true) == 0)
                {
                    PayForParking();
                    return;
                }
                HandleQRPayment();
            }
        }

        
        #endregion

        #region Lifecycle
        /// <summary>
        /// Cached ParkLocations are restored without a request through GetPreviousLocation;
        /// otherwise car parks are loaded around the device, stored or fallback position. Both
        /// loads are async void and not awaited, so the search or favourites step below starts
        /// before they finish. openSearch is cleared, so the search panel opens only on the
        /// appearance after a navigation that asked for it.
        /// </summary>
        public void OnAppearing()
        {
            if (ParkMapListManager.Instance.ParkLocations?.Count > 0)
                GetPreviousLocation();
            else
                GetMyCarParkLocations();


            if (openSearch)
            {
                SearchTapped();
            }
            else
            {
                // onLoading true skips the favourites API call.
                LoadFavoritesAndRecents(true);
            }
            openSearch = false;


        }

        public void OnDisappearing()
        {

        }
        #endregion
    }
}
