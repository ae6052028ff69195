/*
 * Shared base for the app's Prism view models, carrying bindable busy, alert, search-text and
 * position state plus the navigation and popup plumbing that pages build on. Taps arrive through
 * two commands: OnMenuItemTapped routes DetailPageCommand to menu navigation, and OnAppCommandTap
 * routes BaseViewModelCommand to closing the popup and sometimes navigating; most popups opened
 * here are also given BaseViewModelCommand. The service wrappers for remote text, car park search,
 * parking sessions, customer details, tariff quotes and favourites set IsBusy and write results
 * into the SessionManager and ParkMapListManager singletons or into Preferences. They show a popup
 * on failure. App.IsAppOffline decides whether navigation helpers navigate or open the offline
 * menu, and each instance reuses one NavigationPageParameters object across its navigations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using NORROVIO.Models;
using NORROVIO.Services;
using NORROVIO.Utilities;
using NORROVIO.Views;

using Newtonsoft.Json;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

using Prism.Mvvm;
using Prism.Navigation;
using Prism.Unity;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using NORROVIO.Models.Enums;
using NORROVIO.Helper;
using NORROVIO.DB;

namespace NORROVIO.ViewModels
{
    /// <summary>
    /// Base view model.
    /// </summary>
    public class BaseViewModel : BindableBase, INavigationAware, INavigatedAware, INavigatingAware, IDestructible
    {
        #region PROPERTIES
        /// <summary>
        /// The default position is used until a real location is set.
        /// </summary>
        private Position _myPosition = new Position(AppConstants.LONDON_LATITUDE, AppConstants.LONDON_LONGITUDE);

        internal BrightnessModel objBrightness = new BrightnessModel();

        /// <summary>
        /// Holds the failure object from the most recent Fail response. Each Fail branch below
        /// overwrites it before building popup text from it, so a subclass reading it sees only the
        /// latest failure, and no later success resets it.
        /// </summary>
        protected APIResponseModel apiFailureResponse;

        /// <summary>
        /// Starts false and becomes true only through the ContinueWithSameVRN case of
        /// OnAppCommandTap; no method here sets it back to false.
        /// </summary>
        public bool ContinueWithSameVRN = false;

        /// <summary>
        /// Resolved on every read rather than cached: when DependencyService.Get returns null
        /// because nothing is registered, each access builds a separate new MockDataStore instance.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>() ?? new MockDataStore();
        /// <summary>
        /// Set only by the constructor. Every navigation helper below goes through this service,
        /// and none of them awaits the task that NavigateAsync or GoBackAsync returns.
        /// </summary>
        protected INavigationService NavigationService { get; private set; }

        bool isBusy;
		/// <summary>
		/// SetProperty raises PropertyChanged only when the value actually changes. The service
		/// methods set it true before a request and back to false in each handled response branch.
		/// </summary>
		public bool IsBusy
		{
			get { return isBusy; }
			set { SetProperty(ref isBusy, value, nameof(IsBusy)); }
		}

        bool isShowAlert;
        /// <summary>
        /// Unlike IsBusy, this raises PropertyChanged on every set, even when the value is
        /// unchanged, so bound views are notified again on repeated ShowAlert or HideAlert calls.
        /// </summary>
        public bool IsShowAlert
        {
            get => isShowAlert;
            set
            {
                isShowAlert = value;
                RaisePropertyChanged(nameof(IsShowAlert));
            }
        }

        string alertText;
        /// <summary>
        /// Uses the same notify-on-every-set pattern as IsShowAlert. HideAlert does not clear it,
        /// so the last text stays here until the next ShowAlert.
        /// </summary>
        public string AlertText
        {
            get => alertText;
            set
            {
                alertText = value;
                RaisePropertyChanged(nameof(AlertText));
            }
        }

        string searchCarParkText;
        /// <summary>
        /// The bound search box text. GetCarParkSearchResult takes its search text as a parameter
        /// rather than reading this property.
        /// </summary>
        public string SearchCarParkText
        {
            get => searchCarParkText;
            set
            {
                searchCarParkText = value;
                RaisePropertyChanged(nameof(SearchCarParkText));
            }
        }

        /// <summary>
        /// The getter returns this instance's own field, which starts at the default and changes
        /// only through this setter. A position that another view model writes to
        /// ParkMapListManager is not reflected here.
        /// </summary>
        public Position MyPosition
        {
            get { return _myPosition; }
            set
            {
                // The shared manager is updated first so that searches read the same position this
                // view model exposes.
                ParkMapListManager.Instance.MyPosition = value;
                _myPosition = value;
                RaisePropertyChanged(nameof(MyPosition));
            }
        }

        #region Webview source

        private HtmlWebViewSource privacyHtmlSource;

        public HtmlWebViewSource PrivacyHtmlSource
        {
            get
            {
                return privacyHtmlSource;
            }

            set
            {
                privacyHtmlSource = value;
                RaisePropertyChanged(nameof(PrivacyHtmlSource));
            }
        }

        private HtmlWebViewSource termHtmlSource;

        /// <summary>
        /// Both terms handlers assign it through this setter, so bound views get PropertyChanged.
        /// Regular and guest terms share this one property, so the latest handler's text replaces
        /// the other's.
        /// </summary>
        public HtmlWebViewSource TermHtmlSource
        {
            get
            {
                return termHtmlSource;
            }

            set
            {
                termHtmlSource = value;
                RaisePropertyChanged(nameof(TermHtmlSource));
            }
        }

        #region Navigation Properties
        /// <summary>
        /// One parameter object is reused by NavigateToHomeMainPage, HandleQrCode,
        /// NavigateToProfile, NavigateToLoginPage and OpenMapSearch, so a key added for one
        /// navigation is still sent with later ones. Only NavigateToNativeView replaces it with a
        /// new object. Subclasses can also add to it because it is protected internal.
        /// </summary>
        protected internal INavigationParameters NavigationPageParameters;

        #endregion

        /// <summary>
        /// The command parameter is a menu name that OnMenuItemTapped matches. A name with no
        /// matching case does nothing.
        /// </summary>
        public Command<string> DetailPageCommand { get; set; }
        /// <summary>
        /// Declared as Command but assigned a Command&lt;string&gt;, so a popup or view that
        /// executes it passes its string parameter to OnAppCommandTap. Most popups opened in this
        /// class receive this command.
        /// </summary>
        public Command BaseViewModelCommand { get; set; }

        #endregion

        #endregion

        #region CONSTRUCTOR
        public BaseViewModel(INavigationService navigationService)
        {
            // Each instance starts with its own empty parameter object, so the first navigation
            // from a new view model carries no keys.
            NavigationPageParameters = new NavigationParameters();

            NavigationService = navigationService;
            DetailPageCommand = new Command<string>(OnMenuItemTapped);
            BaseViewModelCommand = new Command<string>(OnAppCommandTap);
        }

        /// <summary>
        /// Visibility is set before the text, so PropertyChanged for IsShowAlert is raised while
        /// AlertText still holds the previous text. The text is replaced, not appended.
        /// </summary>
        public void ShowAlert(string alertText)
        {
            IsShowAlert = true;
            AlertText = alertText;
        }

        /// <summary>
        /// Always returns true once the close call has finished. Most callers in this class invoke
        /// it without await, so their next step, such as a navigation, starts as soon as the close
        /// call first yields.
        /// </summary>
        public async Task<bool> CloseValidatorAlert()
        {
            await PopupHelper.CloseValidateAlertPopup();
            return true;
        }

        /// <summary>
        /// When online, it opens HomeMainPage with the shared parameters. When offline, it opens
        /// the offline menu with the HomePage button set instead of navigating.
        /// </summary>
        private void NavigateToHomeMainPage()
        {
            if (!App.IsAppOffline)
            {
                NavigationService.NavigateAsync(new Uri(NavigationConstants.HomeMainPage, UriKind.Relative), NavigationPageParameters);
            }
            else
            {
                OfflineMenuAlert(NavigationConstants.HomePage);
            }
        }

        /// <summary>
        /// Both branches need SessionManager.Instance and its CustomerDetail to be non-null.
        /// Clearing in place empties the same list object for every other holder of that reference,
        /// which replacing the list would not do.
        /// </summary>
        public void ClearPromotionsCache()
        {
            // Clears the promotions in place, or creates an empty list, so later code can assume
            // the list is not null.
            if (SessionManager.Instance.CustomerDetail.Promotions != null)
            {
                SessionManager.Instance.CustomerDetail.Promotions.Clear();
            }
            else
            {
                SessionManager.Instance.CustomerDetail.Promotions = new List<CustomerPromotion>();
            }
        }

        /// <summary>
        /// Guests and users without a payment method get an alert instead of the QR page. The id
        /// argument is not used.
        /// </summary>
        protected void HandleQrCode(int id = 0)
        {

            // The guest check comes first, so a guest without a payment method sees the guest
            // alert, not the payment setup alert.
            if (App.IsGuestUser)
            {
                ShowInValidGuestMenuAlert();
                return;
            }
            if (!App.IsPaymentSetuped)
            {
                ShowPaymentSetupAlert();
                return;
            }

            // Unlike the profile and home helpers, this path does not check App.IsAppOffline
            // before navigating.
            NavigationService.NavigateAsync(new Uri(NavigationConstants.QRCodePage, UriKind.Relative), NavigationPageParameters);
        }

        /// <summary>
        /// When offline, it uses the HomePage variant of the offline menu, the same as the home
        /// helper.
        /// </summary>
        private void NavigateToProfile()
        {
            if (!App.IsAppOffline)
            {
                NavigationService.NavigateAsync(new Uri(NavigationConstants.ProfilePage, UriKind.Relative), NavigationPageParameters);
            }
            else
            {
                OfflineMenuAlert(NavigationConstants.HomePage);
            }
        }

        /// <summary>
        /// Page names are compared ignoring case, so "homepage" selects the Home variant, while any
        /// other value, including HomeMainPage, gives the other variant. The method is async void,
        /// so callers continue at once and cannot catch a failure of the popup.
        /// </summary>
        public async void OfflineMenuAlert(string page)
        {
            // The Home page gets Find Parking and My History buttons. Other pages get View Parking
            // and Scan & Pay.
            await PopupHelper.ValidateAlertPopup(Resource.NoConnectivity, Resource.Error, BaseViewModelCommand, string.Compare(page, NavigationConstants.HomePage, true) == 0 ? Resource.FindParking : Resource.ViewParking, Resource.CANCEL, Resource.Retry, string.Compare(page, NavigationConstants.HomePage, true) == 0 ? Resource.MyHistory : Resource.ScanPay, Resource.MyVehicles, Resource.MyAccount, ResourcePathConstants.AlertIcon);
        }
        #endregion

        #region Methods

        #region INavigationAware implementation

        /// <summary>
        /// These three Prism hooks are empty virtual methods, so an override that does not call
        /// base loses nothing.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        #endregion

        #region IDestructible implementation

        /// <summary>
        /// Does nothing and, unlike the navigation hooks, is not virtual.
        /// </summary>
        public void Destroy()
        {
        }

        #endregion

        /// <summary>
        /// Only visibility is reset; AlertText keeps its last value.
        /// </summary>
        public void HideAlert()
        {
            IsShowAlert = false;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and C# requires every case label here to be a
        /// distinct constant. The "OPENMASTERDETAIL" literal has to equal the parameter the view
        /// binds. An unknown name falls through and nothing happens.
        /// </summary>
        private void OnMenuItemTapped(string menuName)
        {
            switch (menuName)
            {
                case "OPENMASTERDETAIL":
                    OpenMasterPage();
                    break;
                case NavigationConstants.BackCommand:
                    NavigationService.GoBackAsync();
                    break;
                case NavigationConstants.ProfileCommand:
                    NavigateToProfile();
                    break;
                case NavigationConstants.QRCodeCommand:
                    HandleQrCode();
                    break;
                case NavigationConstants.HomeCommand:
                    NavigateToHomeMainPage();
                    break;
            }
        }

        #region Aleert app command methods

        /// <summary>
        /// When online, the request is published through MessagingCenter rather than handled here,
        /// so the master page opens only if something has subscribed to that message.
        /// </summary>
        public void OpenMasterPage()
        {
            if (!App.IsAppOffline)
            {
                // The sender argument is the string itself, so the generic sender type is string.
                // A subscriber must use Subscribe<string> with the message "OpenMasterpagePopUp"
                // to receive it.
                MessagingCenter.Send("OPENMASTERDETAIL", "OpenMasterpagePopUp");
            }
            else
            {
                // On the home main view model, the offline menu uses the Home page variant of
                // buttons. Elsewhere it uses the HomeMainPage variant.
                if (String.Compare(this.GetType().Name, NavigationConstants.HomeMainViewModel, true) == 0)
                {
                    // The class-name test above uses GetType, so it checks the name of the runtime
                    // subclass, not BaseViewModel.
                    OfflineMenuAlert(NavigationConstants.HomePage);
                }
                else
                {
                    OfflineMenuAlert(NavigationConstants.HomeMainPage);
                }
            }
        }

        /// <summary>
        /// When online, the page argument is ignored: App.masterMenuState is set to the home master
        /// page first, then HomeMainPage opens without the shared parameters. When offline, a
        /// HomePage argument in any case gives the Home variant of the offline menu, and any other
        /// non-empty value gives the HomeMainPage variant.
        /// </summary>
        public void NavigateBackToMainPage(string page = null)
        {
            if (!App.IsAppOffline)
            {
                App.masterMenuState = ResourcePathConstants.HomeMasterPage;
                NavigationService.NavigateAsync(new Uri(NavigationConstants.HomeMainPage, UriKind.Relative));
            }
            else
            {
                // Offline with no page given, nothing happens.
                if (!string.IsNullOrEmpty(page))
                {
                    if (String.Compare(page, NavigationConstants.HomePage, true) == 0)
                    {
                        OfflineMenuAlert(NavigationConstants.HomePage);
                    }
                    else
                    {
                        OfflineMenuAlert(NavigationConstants.HomeMainPage);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the shared parameters, so any keys that earlier helpers added travel to the login
        /// page. NavigateToAddAcard reaches the login page through here, while
        /// NavigateToLoginFromAlert passes no parameters.
        /// </summary>
        public void NavigateToLoginPage()
        {
            NavigationService.NavigateAsync(new Uri(NavigationConstants.LoginPage, UriKind.Relative), NavigationPageParameters);
        }

        /// <summary>
        /// Opens the device's settings screen for this app through the permissions plugin. Nothing
        /// is returned or awaited.
        /// </summary>
        protected void openMobileSetting()
        {
            CrossPermissions.Current.OpenAppSettings();
        }

        /// <summary>
        /// Checks For Specific Mobile Permission.
        /// </summary>
        /// <returns>The for permission.</returns>
        /// <param name="permissionType">Permission type.</param>
        protected async Task<PermissionStatus> CheckForPermission(Permission permissionType)
        {
			// Only reads the current status and never prompts the user.
			return await CrossPermissions.Current.CheckPermissionStatusAsync(permissionType);
		}
		#endregion

		/// <summary>
		/// The handler for BaseViewModelCommand. Each case matches one exact string, and strings
		/// with no case are ignored. Close calls are started without await, so navigation in the
		/// same case may begin before the popup is gone.
		/// </summary>
		private void OnAppCommandTap(string tapped)
        {
            switch (tapped)
            {
                // This group and the next one only close the validation popup, and the task the
                // close call returns is discarded.
                case NavigationConstants.OkCommand:
                case AppPagesLabel.OKBUTTON:
                case Constants.CancelAlert:
                    PopupHelper.CloseValidateAlertPopup();
                    break;
                case NavigationConstants.RetryCommand:
                case NavigationConstants.DoneCommand:
                case NavigationConstants.CancelCommand:
                    PopupHelper.CloseValidateAlertPopup();
                    break;
                // Navigates with no parameters and without the offline check that
                // NavigateToProfile makes.
                case NavigationConstants.ViewProfileCommand:
                    CloseValidatorAlert();
                    NavigateToProfilePage();
                    break;
                case NavigationConstants.GotItCommand:
                    CloseValidatorAlert();
                    break;
                // NavigateToNativeView replaces the shared parameter object, so this command
                // changes what later helpers send.
                case NavigationConstants.AddACardCommand:
                    NavigateToNativeView();
                    break;
                case NavigationConstants.AddPaymentMethodCommandAlt:
                    CloseValidatorAlert();
                    break;
                // The fixed camera permission key is passed, not the tapped command string.
                case NavigationConstants.AllowCommand:
                    GetCameraPermission(DeviceData.CAMERA_PERMISSION);
                    break;
                case NavigationConstants.LocationCommand:
                    CloseValidatorAlert();
                    break;
                // Opens LoginPage without the shared parameters, unlike NavigateToLoginPage.
                case NavigationConstants.LogInOrCreateAnAccountCommand:
                    NavigateToLoginFromAlert();
                    break;
                // This command leads to NavigateToAddPayment, which opens PaymentMethodPage.
                case NavigationConstants.CreateAccountCommand:
                    NavigateToAddPayment();
                    break;
                case NavigationConstants.NotNowCommand:
                    CloseGuestAlert();
                    break;
                // NavigateToMyHistory opens MyHistoryPage as an absolute URI.
                case NavigationConstants.MyHistoryCommand:
                    NavigateToMyHistory();
                    break;
                case NavigationConstants.ScanPayCommand:
                    NavigateToReviewPayment();
                    break;
                // This command leads to NavigateToAddAcard, which ends at the login page.
                case NavigationConstants.MyVehiclesCommand:
                    NavigateToAddAcard();
                    break;
                // The MyAccount command only closes the popup.
                case NavigationConstants.MyAccountCommand:
                    CloseOfflineMenuAlert();
                    break;
                case NavigationConstants.FavoritesCommand:
                    NavigateToFavorites();
                    break;
                case NavigationConstants.ViewFavoritesCommand:
                    CloseFavoritesAlert();
                    break;
                case NavigationConstants.ContinueWithSameVRNCommand:
                    CloseValidatorAlert();
                    // This records the user's choice for subclasses to read after the alert
                    // closes.
                    ContinueWithSameVRN = true;
                    break;
                case NavigationConstants.PopCommand:
                    CloseValidatorAlert();
                    break;
            }
        }

        /// <summary>
        /// Uses the route string "MyFavorites" and passes no parameters.
        /// </summary>
        private void NavigateToFavorites()
        {
            CloseValidatorAlert();
            NavigationService.NavigateAsync("MyFavorites");
        }

        private void CloseFavoritesAlert()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Used by the ViewProfile popup command. It opens ProfilePage with no parameters and no
        /// offline check.
        /// </summary>
        private void NavigateToProfilePage()
        {
            NavigationService.NavigateAsync(new Uri(NavigationConstants.ProfilePage, UriKind.Relative));
        }

        /// <summary>
        /// When no payment method is set up, the popup closes and nothing else happens.
        /// </summary>
        private void NavigateToReviewPayment()
        {
            CloseValidatorAlert();
            if (App.IsPaymentSetuped)
            {
                NavigationService.NavigateAsync(new Uri(NavigationConstants.QRCodePage, UriKind.Relative));
            }
        }

        private void CloseOfflineMenuAlert()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Closes the popup, then goes to the login page carrying the shared parameters.
        /// </summary>
        private void NavigateToAddAcard()
        {
            CloseValidatorAlert();
            NavigateToLoginPage();
        }

        /// <summary>
        /// With UriKind.Absolute, the Uri constructor throws UriFormatException unless
        /// MyHistoryPage is an absolute URI. Prism treats an absolute URI as a reset of the
        /// navigation stack. HandleOfflineApplication uses the same form.
        /// </summary>
        private void NavigateToMyHistory()
        {
            CloseValidatorAlert();
            NavigationService.NavigateAsync(new Uri(NavigationConstants.MyHistoryPage, UriKind.Absolute));
        }

        private void NavigateToNativeView()
        {
            CloseValidatorAlert();
            // Fresh parameters are created so that keys from an earlier navigation are not carried
            // into the payment page.
            NavigationPageParameters = new NavigationParameters();
            // The new object stays in the field, so later helpers that pass
            // NavigationPageParameters also carry this payment key.
            NavigationPageParameters.Add(NavigationConstants.PaymentNavigationKey, NavigationConstants.WebToNative);
            NavigationService.NavigateAsync(NavigationConstants.AddPaymentPage, NavigationPageParameters);
        }

        /// <summary>
        /// The parameter receives a permission key, not a tapped command, and the permission is set
        /// before the popup closes. An IPermissionsService must be registered, because
        /// DependencyService.Get returns null when none is.
        /// </summary>
        private void GetCameraPermission(string tapped)
        {
            DependencyService.Get<IPermissionsService>().SetPermission(tapped);
            CloseValidatorAlert();
        }

        public void OpenMapSearch()
        {
            // Add throws if this key is already in NavigationPageParameters, so calling this twice
            // on one instance fails.
            NavigationPageParameters.Add(NavigationConstants.NavigationParameterKey, NavigationConstants.Map);
            // The route is given as a string, and the shared parameters carry the map key plus any
            // keys that were added earlier.
            NavigationService.NavigateAsync(NavigationConstants.HomeMainPage, NavigationPageParameters);
        }

        /// <summary>
        /// When online and the fetch succeeds, the fresh text is shown. When offline with a stored
        /// copy, the fetch shows the connection alert and returns empty, and the stored copy is
        /// shown. With no stored copy and a failed fetch, a second fetch runs, and if that also
        /// fails the popup opens with empty HTML.
        /// </summary>
        public async void HandlePrivacyPolicy(Xamarin.Forms.Command command)
        {
            // The policy is fetched once up front so that the stored copy is refreshed before it
            // is read below.
            await GetPrivacyAPI(command);
            string data = string.Empty;
            if (Preferences.ContainsKey(ResourcePathConstants.PrivacyPolicyKey))
            {
                data = Preferences.Get(ResourcePathConstants.PrivacyPolicyKey, string.Empty);
            }
            else
            {
                // data is still empty at this point, so this branch runs whenever no stored copy
                // exists.
                if (string.IsNullOrEmpty(data))
                {
                    // This is the second fetch. If connectivity is still missing, the connection
                    // alert appears again.
                    data = await GetPrivacyAPI(command);
                    if (string.IsNullOrEmpty(data))
                    {
                        if (Preferences.ContainsKey(ResourcePathConstants.PrivacyPolicyKey))
                        {
                            data = Preferences.Get(ResourcePathConstants.PrivacyPolicyKey, string.Empty);
                        }
                    }
                }
            }

            // The field is set directly, so no PropertyChanged is raised for PrivacyHtmlSource.
            // The popup receives the source itself.
            privacyHtmlSource = new HtmlWebViewSource { Html = data.ToString() };
            // The popup receives the caller's command, not BaseViewModelCommand.
            // HandlePrivacyPolicyOkGotIt closes this popup.
            await PopupHelper.TermPopup(Resource.PrivacyPolicy, command, privacyHtmlSource, Resource.Done, Resource.Ok);
        }

        /// <summary>
        /// On success the text is also stored under PrivacyPolicyKey as the offline copy. On
        /// failure it returns an empty string.
        /// </summary>
        private async Task<string> GetPrivacyAPI(Command command)
        {
            // When offline, the connection alert appears and an empty string is returned before
            // IsBusy is touched. Otherwise the response state picks the branch. Success stores and
            // returns the text. Fail shows the server message with the caller's command. None
            // shows the service alert with BaseViewModelCommand. Both failure branches return
            // empty.
            string temp = string.Empty;
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                return string.Empty;
            }
            IsBusy = true;
            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.GetRemoteConfigDataAsync(ServiceEndpointConstants.RemoteConfigPrivacyTag);

            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                // The success object must be a string, because the direct cast throws
                // InvalidCastException for any other type.
                temp = (string)serviceHelperObj.HelperSuccessObject;
                if (Preferences.ContainsKey(ResourcePathConstants.PrivacyPolicyKey))
                {
                    Preferences.Remove(ResourcePathConstants.PrivacyPolicyKey);
                }
                Preferences.Set(ResourcePathConstants.PrivacyPolicyKey, temp);

                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                // When ErrorMessage is non-empty it is shown; otherwise DisplayMessage is shown.
                // Every Fail branch in this class uses this rule except the one in GetTariffs.
                apiFailureResponse = serviceHelperObj.HelperFailureObject;
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? apiFailureResponse.ErrorMessage : apiFailureResponse.DisplayMessage, Resource.Error, command, Resource.Done, null, null, Resource.GotIt, null, null, null);
                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                // None is a third outcome, separate from Fail, and it gets the generic service
                // alert instead of the server's message.
                PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                IsBusy = false;
            }

            // Empty unless the Success branch ran.
            return temp;
        }

        /// <summary>
        /// Closes the popup that TermPopup opened and takes no part in fetching.
        /// </summary>
        public void HandlePrivacyPolicyOkGotIt()
        {
            PopupHelper.CloseTermPopup();
        }

        /// <summary>
        /// Unlike HandlePrivacyPolicy, this never refreshes a stored copy: once the key exists,
        /// that text is shown on every call without a fetch.
        /// </summary>
        public async void HandleTermsandCondition(Xamarin.Forms.Command command)
        {
            string data = string.Empty;

            // Stored terms are shown without a network call. The API is called only when no copy
            // is stored.
            if (Preferences.ContainsKey(ResourcePathConstants.TermsandConditionKey))
            {
                data = Preferences.Get(ResourcePathConstants.TermsandConditionKey, string.Empty).ToString();
            }
            else
            {
                data = await GetTermsandConditionAPI(command);

                // A failed fetch stores nothing, so the popup opens with empty HTML unless a copy
                // is found here.
                if (string.IsNullOrEmpty(data))
                {
                    if (Preferences.ContainsKey(ResourcePathConstants.TermsandConditionKey))
                    {
                        data = Preferences.Get(ResourcePathConstants.TermsandConditionKey, string.Empty);
                    }
                }
            }
            // Set through the property, so bound views get PropertyChanged, unlike the privacy
            // handler.
            TermHtmlSource = new HtmlWebViewSource { Html = data.ToString() };
            await PopupHelper.TermPopup(Resource.NORROVIOTermsAndConditions, command, TermHtmlSource, Resource.Done, Resource.Close);
        }

        /// <summary>
        /// Follows the same flow as HandleTermsandCondition with its own key and fetch, but the
        /// popup reuses the regular terms title and the shared TermHtmlSource.
        /// </summary>
        public async void HandleGuestTermsandCondition(Xamarin.Forms.Command command)
        {
            string data = string.Empty;

            if (Preferences.ContainsKey(ResourcePathConstants.GuestModeTermsandConditionKey))
            {
                data = Preferences.Get(ResourcePathConstants.GuestModeTermsandConditionKey, string.Empty).ToString();
            }
            else
            {
                data = await GetGuestModeTermsandConditionAPI(command);

                if (string.IsNullOrEmpty(data))
                {
                    if (Preferences.ContainsKey(ResourcePathConstants.GuestModeTermsandConditionKey))
                    {
                        data = Preferences.Get(ResourcePathConstants.GuestModeTermsandConditionKey, string.Empty);
                    }
                }
            }
            TermHtmlSource = new HtmlWebViewSource { Html = data.ToString() };
            await PopupHelper.TermPopup(Resource.NORROVIOTermsAndConditions, command, TermHtmlSource, Resource.Done, Resource.Close);
        }

        /// <summary>
        /// Mirrors GetPrivacyAPI with the terms tag and key. It returns an empty string on any
        /// failure and refreshes the stored copy on success.
        /// </summary>
        private async Task<string> GetTermsandConditionAPI(Command command)
        {
            string temp = string.Empty;
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                return string.Empty;
            }
            IsBusy = true;
            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.GetRemoteConfigDataAsync(ServiceEndpointConstants.RemoteConfigTermsTag);

            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                temp = (string)serviceHelperObj.HelperSuccessObject;
                if (Preferences.ContainsKey(ResourcePathConstants.TermsandConditionKey))
                {
                    Preferences.Remove(ResourcePathConstants.TermsandConditionKey);
                }
                Preferences.Set(ResourcePathConstants.TermsandConditionKey, temp);

                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                apiFailureResponse = serviceHelperObj.HelperFailureObject;
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? apiFailureResponse.ErrorMessage : apiFailureResponse.DisplayMessage, Resource.Error, command, Resource.Done, null, null, Resource.GotIt, null, null, null);
                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                IsBusy = false;
            }
            return temp;
        }

        /// <summary>
        /// Mirrors GetTermsandConditionAPI with the guest tag and key.
        /// </summary>
        private async Task<string> GetGuestModeTermsandConditionAPI(Command command)
        {
            string temp = string.Empty;
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                return string.Empty;
            }
            IsBusy = true;
            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.GetRemoteConfigDataAsync(ServiceEndpointConstants.RemoteConfigGuestModeTermsTag);

            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                temp = (string)serviceHelperObj.HelperSuccessObject;
                if (Preferences.ContainsKey(ResourcePathConstants.GuestModeTermsandConditionKey))
                {
                    Preferences.Remove(ResourcePathConstants.GuestModeTermsandConditionKey);
                }
                Preferences.Set(ResourcePathConstants.GuestModeTermsandConditionKey, temp);

                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                apiFailureResponse = serviceHelperObj.HelperFailureObject;
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? apiFailureResponse.ErrorMessage : apiFailureResponse.DisplayMessage, Resource.Error, command, Resource.Done, null, null, Resource.GotIt, null, null, null);
                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                IsBusy = false;
            }
            return temp;
        }

        protected async Task<List<CarParkModel>> GetSearchResult(string searchText)
        {
            // No connectivity check is made here, and a null response counts as the service being
            // unavailable. The list comes back empty on failure. String.Format inserts the search
            // text into the URL as given, with no escaping.
            List<CarParkModel> temp = new List<CarParkModel>();
            // This asks for at most 10 results, matching by text only.
            string Url = String.Format(NavigationConstants.SearchCarParkURL, AppConstants.RETRUN_SEARCH_COUNT, searchText);
            // SearchCarParkURL is formatted with two arguments here and with four in
            // GetCarParkSearchResult. String.Format throws FormatException when the pattern refers
            // to an index beyond those supplied, so this call works only if the pattern uses no
            // placeholder above {1}.
            IsBusy = true;
            // Sends the same car park API key as GetCarParkLocations.
            HttpResponseMessage response = await HttpService.HttpClientGetAsync(Url, null, AppSettingsManager.CarParkAPIKey);
            if (response != null)
            {

                if (response.IsSuccessStatusCode)
                {
                    string jsonResponse = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(jsonResponse))
                    {
                        temp = JsonConvert.DeserializeObject<List<CarParkModel>>(jsonResponse);
                        IsBusy = false;
                    }
                }
                else
                {
                    if (response.Content != null)
                    {
                        // The error body is read by blocking on Result rather than awaiting. It is
                        // then parsed as an APIResponseModel, and its ErrorMessage is preferred
                        // over DisplayMessage.
                        APIResponseModel ExceptionObj = JsonConvert.DeserializeObject<APIResponseModel>(response.Content.ReadAsStringAsync().Result);
                        await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(ExceptionObj.ErrorMessage) ? ExceptionObj.ErrorMessage : ExceptionObj.DisplayMessage, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.GotIt, null, null, null);
                    }
                    IsBusy = false;
                }
            }
            else
            {
                // A null response is reported as the service being unavailable.
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
            }
            return temp;
        }

        /// <summary>
        /// Returns a result object even on failure. CarParkLocations may be empty, and
        /// SearchLocation is set only when geocoding found a place.
        /// </summary>
        public async Task<CarParkSearchResult> GetCarParkSearchResult(string searchText)
        {
            // For example, "ab" has two characters and gets the EnterMoreInfo popup with no
            // request, while "kings road" goes on to the text query and the geocode. Duplicates
            // are removed both in the manager's list and in the returned list.
            CarParkSearchResult carParkSearchResult = new CarParkSearchResult();
            // A search needs at least three characters
            if (!string.IsNullOrEmpty(searchText) && searchText.Length > 2)
            {
                if (!SettingHelper.IsConnected())
                {
                    PopupHelper.InternetConnectionAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                    return carParkSearchResult;
                }
                // A new list replaces the manager's previous search results before any request is
                // made.
                ParkMapListManager.Instance.SearchParkingLocations = new List<CarParkModel>();
                IsBusy = true;
                // The map radius starts at 25. It drops to 3 only when the geocoded point already
                // has car parks within 3.
                int radiusFilter = 25;
                Position loc = ParkMapListManager.Instance.MyPosition;

                // The near-me query asks for up to 100 results around the position stored in
                // ParkMapListManager, which can differ from MyPosition.
                string url = String.Format(NavigationConstants.SearchCarParkURL, 100, searchText, loc.Latitude, loc.Longitude);
                // The first query uses the text and the stored position. Its list becomes
                // CarParkLocations, and the later AddRange appends to that same list object even
                // though result is reassigned below.
                var result = await GetCarParkLocations(url);
                carParkSearchResult.CarParkLocations = result;
                // The geocode runs after the text query and measures candidates from this view
                // model's MyPosition, not from the manager's position.
                var response = await getParkingLocationFromMaps(searchText);
                var carParksFromMaps = new List<CarParkModel>();
                // A default Position (0,0) means the geocoder found nothing. In that case only the
                // text-search results are used.
                if (response != default(Xamarin.Forms.Maps.Position))
                {
                    // For example, if the radius-3 query returns 2 car parks, those are kept and
                    // radiusFilter becomes 3. If it returns none, a radius-25 query runs and
                    // radiusFilter stays 25.
                    string urlMaps = string.Format(NavigationConstants.SearchLongLatCarParkURL, response.Latitude, response.Longitude, 3);
                    result = await GetCarParkLocations(urlMaps);
                    carParksFromMaps = result;
                    // If nothing is found within 3, the search widens to 25 around the geocoded
                    // point.
                    if (carParksFromMaps.Count == 0)
                    {
                        urlMaps = string.Format(NavigationConstants.SearchLongLatCarParkURL, response.Latitude, response.Longitude, 25);
                        result = await GetCarParkLocations(urlMaps);
                        carParksFromMaps = result;
                    }
                    else
                    {
                        radiusFilter = 3;
                    }

                    carParkSearchResult.SearchLocation = response;
                }
                // This merges the text-search results with the geocoded-area results. Duplicates
                // are removed later by CarParkEqualityComparer.
                carParkSearchResult.CarParkLocations.AddRange(carParksFromMaps);
                // An empty merge shows the Whoops popup, but the manager's radius and list are
                // still updated below.
                if (carParkSearchResult.CarParkLocations.Count == 0)
                {
                    await PopupHelper.ValidateAlertPopup(Resource.Whoops, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.Done, null, null, ResourcePathConstants.AlertIcon);
                    IsBusy = false;
                }
                // MapRadius is 25 unless the geocoded point had car parks within 3, which includes
                // the case where geocoding found nothing.
                ParkMapListManager.Instance.MapRadius = radiusFilter;
                ParkMapListManager.Instance.SearchParkingLocations.AddRange(carParkSearchResult.CarParkLocations);
                // SearchParkingLocations is cleared at the start of every search, so after this
                // line it holds only this search's distinct results.
                ParkMapListManager.Instance.SearchParkingLocations = ParkMapListManager.Instance.SearchParkingLocations.Distinct(new CarParkEqualityComparer()).ToList();
                IsBusy = false;
            }
            else
            {
                // Null text or text of fewer than three characters takes this branch, which makes
                // no request and leaves the manager's list and IsBusy unchanged.
                await PopupHelper.ValidateAlertPopup(Resource.EnterMoreInfo, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.AlertIcon);
            }
            // The search box is cleared whether or not the search ran.
            SearchCarParkText = string.Empty;
            //Remove Duplicates
            carParkSearchResult.CarParkLocations = carParkSearchResult.CarParkLocations.Distinct(new CarParkEqualityComparer()).ToList();
            return carParkSearchResult;
        }

        /// <summary>
        /// Returns an empty list on any failure. A 400 response is treated as "no results" and
        /// shows no popup, while other errors show the service alert.
        /// </summary>
        public async Task<List<CarParkModel>> GetCarParkLocations(string formattedURL)
        {
            // No IsBusy change and no connectivity check happen here, so the caller manages both.
            // A null response returns an empty list with no popup, unlike GetSearchResult.
            List<CarParkModel> carParkList = new List<CarParkModel>();
            // Sends the same key and helper as GetSearchResult.
            HttpResponseMessage response = await HttpService.HttpClientGetAsync(formattedURL, null, AppSettingsManager.CarParkAPIKey);
            if (response != null)
            {
                if (response.IsSuccessStatusCode)
                {
                    string jsonResponse = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(jsonResponse))
                    {
                        try
                        {
                            carParkList = JsonConvert.DeserializeObject<List<CarParkModel>>(jsonResponse);
                        }
                        catch (JsonException)
                        {
                            // Unparseable JSON leaves the empty list in place and shows the
                            // service alert.
                            PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);

                        }
                    }
                }
                else
                {
                    // A 400 response is the only non-success status that shows nothing.
                    if (response.StatusCode != System.Net.HttpStatusCode.BadRequest)
                        PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                }
            }
            return carParkList;
        }

        /// <summary>
        /// Geocodes the search text and returns the candidate nearest to MyPosition, or
        /// default(Position) if the request fails or returns no results.
        /// </summary>
        private async Task<Position> getParkingLocationFromMaps(string searchText)
        {
            // A new HttpClient is created and disposed for each call. Exceptions from GetAsync are
            // not caught, so they reach the awaiting caller.
            Position nearestLocation = default(Position);
            using (HttpClient client = new HttpClient())
            {
                // Spaces become '+' for the query string. No other characters are escaped.
                string url = string.Format(NavigationConstants.GoogleMapsCarParkingKey, searchText.Replace(' ', '+'));
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    GoogleSearchResults googlAddressResult = GoogleSearchResults.FromJson(await response.Content.ReadAsStringAsync());
                    // -1 marks "no candidate yet". Real distances are never negative, so the first
                    // result is always taken.
                    double nearestDistance = -1;

                    // For example, with candidates 4.2 and 1.5 miles away, the first is taken
                    // because nearestDistance is -1, then 1.5 < 4.2 replaces it. On a tie the
                    // earlier candidate stays, because the test is strict.
                    googlAddressResult.Results.ForEach(result =>
                    {
                        Position googleMapSearchLocation = new Position(result.Geometry.Location.Lat, result.Geometry.Location.Lng);
                        // Distance is measured from this instance's MyPosition, which holds the
                        // default position until its setter is called.
                        double currentDistance = ParkMapListManager.GetDistanceBetweenInMiles(MyPosition, googleMapSearchLocation);

                        if (nearestDistance == -1 || currentDistance < nearestDistance)
                        {
                            nearestLocation = googleMapSearchLocation;
                            nearestDistance = currentDistance;
                        }
                    });
                }
            }
            return nearestLocation;
        }

        public async Task<List<BarrierSessionModel>> GetParkingSessions(Command cmd, bool showPopup = true)
        {
            // Returns an empty list in every failure case. The request asks for up to 10 sessions
            // of the configured transaction type.
            List<BarrierSessionModel> temp = new List<BarrierSessionModel>();
            if (!SettingHelper.IsConnected())
            {
                // showPopup false lets background refreshes fail silently with an empty list.
                if (showPopup)
                    PopupHelper.InternetConnectionAlert(NavigationConstants.CheckInternetConnectionMsg, cmd);
                return temp;
            }
            // IsBusy is set only after the connection check, so offline calls never touch it.
            IsBusy = true;
            var custId = string.Empty;
            // The customer id comes from the in-memory session when one exists, otherwise from
            // secure storage.
            if (SessionManager.Instance.CustomerDetail != null)
                custId = SessionManager.Instance.CustomerDetail.CustomerId;
            else
                custId = await SettingHelper.GetSecureStorageValue(ResourcePathConstants.CUSTOMER_ID);

            // The request is serialized to JSON here and passed as a string. CheckFailedPayments
            // builds the same request, except that it always takes the id from the session.
            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.ReportCustomerAPI(JsonConvert.SerializeObject(new ReportCustomerRequest() { CustomerId = custId, SearchResultMaxCount = 10, TransactionType = NavigationConstants.TransactionType }));
            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                // A null success object is replaced by an empty list, so the Success branch never
                // returns null.
                List<BarrierSessionModel> parkingSummaryReport = ((List<BarrierSessionModel>)serviceHelperObj.HelperSuccessObject);
                temp = parkingSummaryReport == null ? new List<BarrierSessionModel>() : parkingSummaryReport;

                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                // IsBusy is cleared before the popup is awaited, unlike GetPrivacyAPI, so the busy
                // state ends while the message is still open.
                IsBusy = false;
                apiFailureResponse = serviceHelperObj.HelperFailureObject;
                if (showPopup)
                    await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? apiFailureResponse.ErrorMessage : apiFailureResponse.DisplayMessage, Resource.Error, cmd, Resource.Done, null, null, Resource.GotIt, null, null, null);
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                IsBusy = false;
                if (showPopup)
                    PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, cmd);
            }
            return temp;
        }

        /// <summary>
        /// Logout removes stored credentials and tokens, resets flags, empties the local tables and
        /// drops the singletons.
        /// </summary>
        protected void ClearUserData()
        {
            // Six secure-store entries are removed before any in-memory state is reset.
            SettingHelper.RemoveSecureStore(ResourcePathConstants.AccountReference);
            SettingHelper.RemoveSecureStore(ResourcePathConstants.HasPIN);
            SettingHelper.RemoveSecureStore(ResourcePathConstants.SessionToken);
            SettingHelper.RemoveSecureStore(ResourcePathConstants.CustomerId);
            SettingHelper.RemoveSecureStore(ResourcePathConstants.AccessToken);
            SettingHelper.RemoveSecureStore(ResourcePathConstants.RefreshToken);
            UserPreferences.ResetAll();
            ParkMapListManager.ClearData();
            App.HasPIN = false;
            App.HasTouchID = false;
            // The in-memory flags are cleared unconditionally, while the stored keys below change
            // only if they are present.
            App.IsPaymentSetuped = false;

            // Flags are overwritten to false only if they were already stored, so keys that were
            // never written stay absent. The fingerprint key is removed: a PIN change turns
            // fingerprint login on whenever that key exists.
            if (Preferences.ContainsKey(ResourcePathConstants.HasTouchID))
            {
                Preferences.Remove(ResourcePathConstants.HasTouchID);
            }
            if (Preferences.ContainsKey(ResourcePathConstants.HasPIN))
            {
                Preferences.Set(ResourcePathConstants.HasPIN, false);
            }
            if (Preferences.ContainsKey(ResourcePathConstants.IsGuest))
            {
                Preferences.Set(ResourcePathConstants.IsGuest, false);
            }
            // The three local tables are emptied through their singleton instances before
            // SessionManager and ParkMapListManager are set to null.
            ParkingSessionTable.Instance.DeleteAll();
            CustomerQrTable.Instance.DeleteAll();
            NotificationTable.Instance.DeleteAll();
            // The singletons are nulled last, because ParkMapListManager.ClearData runs above
            // while they still exist.
            SessionManager.Instance = null;
            ParkMapListManager.Instance = null;
        }

        /// <summary>
        /// This is async void: callers such as HandleQrCode and UpdateFavorite return right after
        /// starting it, without waiting for the popup.
        /// </summary>
        protected async void ShowInValidGuestMenuAlert(int menuID = 0)
        {
            await PopupHelper.ValidateAlertPopup(Resource.GuestMode, Resource.Error, BaseViewModelCommand, Resource.CANCEL, Resource.GuestModeMessage, Resource.Retry, Resource.LogInC, Resource.CreateAccount, Resource.NotNow, ResourcePathConstants.AlertIcon);
        }

        private void CloseGuestAlert()
        {
            CloseValidatorAlert();
        }

        /// <summary>
        /// Opens PaymentMethodPage with no parameters after starting the popup close.
        /// </summary>
        private void NavigateToAddPayment()
        {
            CloseValidatorAlert();
            NavigationService.NavigateAsync(new Uri(NavigationConstants.PaymentMethodPage, UriKind.Relative));
        }

        /// <summary>
        /// Follows the same pattern as NavigateToAddPayment, ending at LoginPage.
        /// </summary>
        private void NavigateToLoginFromAlert()
        {
            CloseValidatorAlert();
            NavigationService.NavigateAsync(new Uri(NavigationConstants.LoginPage, UriKind.Relative));
        }

        public async Task<MPPCustomerModel> GetMppCustomerDetail(string sessionID = null, string accountReference = null)
        {
            // Returns the first customer record on success, or null when the list is empty or the
            // call fails. Success also updates the session's vehicles and, when cards exist, the
            // card list and the payment flag.
            ServiceHelperAPIResponseModel serviceHelperObj = null;
            MPPCustomerModel customerRecord = null;
            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            // Null arguments fall back to the session's MPP account info, which must then be
            // non-null.
            string accountSession = sessionID == null ? SessionManager.Instance.CustomerDetail.MppAccountInfo.SessionToken : sessionID;
            string accountReference1 = accountReference == null ? SessionManager.Instance.CustomerDetail.MppAccountInfo.AccountReference : accountReference;
            // The two values go into the parameter dictionary under XMPPSession and XAccountRef.
            // An explicit argument skips the session lookup for that value only.
            dicParams.Add(NavigationConstants.XMPPSession, accountSession);
            dicParams.Add(NavigationConstants.XAccountRef, accountReference1);

            IsBusy = true;
            // IsBusy is set with no connectivity check first, and an unreachable service is
            // reported through the None state.
            serviceHelperObj = await ServiceHelper.MppCustomerAPI(NavigationConstants.MppCustomerDetailsPath, dicParams);
            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                List<MPPCustomerModel> customer = (List<MPPCustomerModel>)serviceHelperObj.HelperSuccessObject;

                if (customer.Count > 0)
                {
                    customerRecord = customer.FirstOrDefault();
                    // CustomerVehicle is overwritten with whatever the record holds, even null,
                    // while VehicleDetail changes only when the custom parameters contain a
                    // "Vehicles" key.
                    SessionManager.Instance.CustomerVehicle = customerRecord.Vehicles;
                    // Extensions.ToList converts the vehicles held in CustomParameters into a
                    // separate list, and VehicleDetail takes that list.
                    if (customerRecord.MppAccountInfo.CustomParameters.ContainsKey("Vehicles"))
                    {
                        List<VehicleModel> vehicleModelList = new List<VehicleModel>();
                        vehicleModelList = Extensions.ToList(customerRecord.MppAccountInfo.CustomParameters);
                        SessionManager.Instance.VehicleDetail = vehicleModelList;
                    }
                    // App.IsPaymentSetuped is set only when at least one card exists. It is never
                    // cleared here if there are none.
                    if (customerRecord.MppAccountInfo.PaymentDetails.PaymentDetails.Cards.Length > 0)
                    {
                        App.IsPaymentSetuped = true;
                        // CustomerHasValidCard reads this array. When the account has no cards,
                        // the array keeps its previous value.
                        SessionManager.Instance.CardDetails = customerRecord.MppAccountInfo.PaymentDetails.PaymentDetails.Cards;
                    }
                }
                // IsBusy is cleared even when the list was empty and no record is returned.
                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                IsBusy = false;

                apiFailureResponse = serviceHelperObj.HelperFailureObject;

                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? apiFailureResponse.ErrorMessage : apiFailureResponse.DisplayMessage, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.GotIt, null, null, null);
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
            }
            return customerRecord;
        }

        /// <summary>
        /// Prefers server time and falls back to the device's UTC clock when the server check does
        /// not succeed.
        /// </summary>
        public async Task<DateTime> GetCurrentTime()
        {
            DateTime regularTime = DateTime.UtcNow;

            // No connectivity check and no popup here: any state other than Success keeps the
            // device time.
            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.CheckServerTimeAsync();
            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                regularTime = (DateTime)serviceHelperObj.HelperSuccessObject;
            }
            // This normalises to UTC. A value that is already UTC is unchanged, while an
            // unspecified kind is treated as local time.
            DateTime universalTime = regularTime.ToUniversalTime();

            return universalTime;
        }
        /// <summary>
        /// Returns an empty TariffModel on failure, unlike GetTariffDetail, which returns null.
        /// </summary>
        public async Task<TariffModel> GetTariffs()
        {
            // Needs CustomerDetail and ParkMapListManager.Instance.SelectedCarPark to be set.
            // IsBusy is not touched, so the caller manages the busy state.
            TariffModel tariffShortDay = new TariffModel();
            DateTime universalTime = await GetCurrentTime();
            // When a session is being extended, the quote starts at the extension start time
            // instead of the server time.
            if (SessionManager.Instance.ExtendSession)
                universalTime = SessionManager.Instance.ExtensionStartTime;
            // string.Format with no arguments throws FormatException if the path contains a
            // placeholder, so the short-tariff path must contain none, and any doubled braces in
            // it come out single.
            var url = string.Format(NavigationConstants.ShortParkingTariffQuotePath);
            var id = SessionManager.Instance.CustomerDetail.CustomerId;
            List<string> savers = new List<string>();
            // Saver reference IDs come from the customer's promotions. Null or empty promotions
            // give an empty list.
            foreach (CustomerPromotion saver in SessionManager.Instance.CustomerDetail.Promotions?.Count > 0 ? SessionManager.Instance.CustomerDetail.Promotions : new List<CustomerPromotion>())
            {
                savers.Add(saver.SaverReferenceId.ToString());
            }
            // No EndDateTime is set, unlike GetTariffQuote, and the start time is formatted with
            // the shared DateFormat pattern.
            TariffRequestModel requestModel = new TariffRequestModel()
            {
                CustomerId = id,
                CompanyId = NavigationConstants.CompanyValue,
                Carparkcode = ParkMapListManager.Instance.SelectedCarPark.CarParkCode,
                StartDateTime = universalTime.ToString(NavigationConstants.DateFormat),
                SaverReferenceIds = savers
            };
            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.ParkingTariffQuoteAPI(url, requestModel);
            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                tariffShortDay = ((TariffModel)serviceHelperObj.HelperSuccessObject);
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                apiFailureResponse = serviceHelperObj.HelperFailureObject;
                // When ErrorMessage is present, a fixed connectivity message is shown in its
                // place, chosen by whether Message is null. Otherwise DisplayMessage is shown.
                var errormessageText = (apiFailureResponse.Message == null) ? NavigationConstants.CheckInternetConnectionMsg : NavigationConstants.CheckInternetConnectionMessage;
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? errormessageText : apiFailureResponse.DisplayMessage, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.GotIt, null, null, null);
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
            }

            // On Fail or None the new empty TariffModel is returned, so a null check cannot tell a
            // failure from a quote.
            return tariffShortDay;
        }

        /// <summary>
        /// Returns null on failure. It requires SelectedCarPark and CustomerDetail to be set.
        /// </summary>
        public async Task<TariffModel> GetTariffDetail()
        {
            // Builds the same request as GetTariffs but against the long-parking path. The Fail
            // popup shows the server's message directly, and the result starts as null.
            TariffModel tariffLongDay = null;
            DateTime universalTime = await GetCurrentTime();
            if (SessionManager.Instance.ExtendSession)
                universalTime = SessionManager.Instance.ExtensionStartTime;
            // The same no-placeholder rule as GetTariffs applies to the long-parking path.
            var url = string.Format(NavigationConstants.LongParkingTariffQuotePath);
            List<string> savers = new List<string>();
            foreach (CustomerPromotion saver in SessionManager.Instance.CustomerDetail.Promotions?.Count > 0 ? SessionManager.Instance.CustomerDetail.Promotions : new List<CustomerPromotion>())
            {
                savers.Add(saver.SaverReferenceId.ToString());
            }
            TariffRequestModel requestModel = new TariffRequestModel()
            {
                Carparkcode = ParkMapListManager.Instance.SelectedCarPark.CarParkCode,
                CompanyId = NavigationConstants.CompanyValue,
                CustomerId = SessionManager.Instance.CustomerDetail.CustomerId,
                StartDateTime = universalTime.ToString(NavigationConstants.DateFormat),
                SaverReferenceIds = savers
            };
            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.ParkingTariffQuoteAPI(url, requestModel);

            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                tariffLongDay = ((TariffModel)serviceHelperObj.HelperSuccessObject);

            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                apiFailureResponse = serviceHelperObj.HelperFailureObject;
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? apiFailureResponse.ErrorMessage : apiFailureResponse.DisplayMessage, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.GotIt, null, null, null);
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);

            }

            return tariffLongDay;
        }

        public async Task<TariffModel> GetTariffQuote(string carParkCode, DateTime startDateTime, DateTime endDateTime, string companyID, string customerId, List<string> savers)
        {
            // Both times are formatted as passed, with no UTC conversion and no extension-time
            // override, so the caller chooses their value and kind. IsBusy is only cleared here,
            // never set, so a caller that wants the busy state sets it first.
            TariffModel tempTariffModel = null;

            // Uses the short-parking path directly, without string.Format.
            string url = NavigationConstants.ShortParkingTariffQuotePath;
            TariffRequestModel requestModel = new TariffRequestModel()
            {
                Carparkcode = carParkCode,
                CompanyId = companyID,
                CustomerId = customerId,
                StartDateTime = startDateTime.ToString(NavigationConstants.DateFormat),
                EndDateTime = endDateTime.ToString(NavigationConstants.DateFormat),
                SaverReferenceIds = savers
            };

            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.ParkingTariffQuoteAPI(url, requestModel);

            if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                tempTariffModel = ((TariffModel)serviceHelperObj.HelperSuccessObject);
                IsBusy = false;
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                IsBusy = false;
                apiFailureResponse = serviceHelperObj.HelperFailureObject;
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? apiFailureResponse.ErrorMessage : apiFailureResponse.DisplayMessage, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.GotIt, null, null, null);
            }
            else if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
            }

            // Null on Fail or None, as in GetTariffDetail.
            return tempTariffModel;
        }

        /// <summary>
        /// Fire-and-forget: nothing awaits these fetches and their exceptions are not observed.
        /// </summary>
        internal void LoadStaticDataInBackground()
        {
            // BackgroundStaticDataWorker needs the hidden string table uz.afg and stays out of the
            // build (README), so its five fetches are not made:
            // BackgroundStaticDataWorker.FetchStaticData(ServiceEndpointConstants.RemoteConfigStaticDataTag);
            // BackgroundStaticDataWorker.FetchTermsAndConditions(ServiceEndpointConstants.RemoteConfigTermsTag);
            // BackgroundStaticDataWorker.FetchGuestModeTerms(ServiceEndpointConstants.RemoteConfigGuestModeTermsTag);
            // BackgroundStaticDataWorker.FetchContent(ServiceEndpointConstants.RemoteConfigContentTag);
            // BackgroundStaticDataWorker.FetchPrivacyPolicy(ServiceEndpointConstants.RemoteConfigPrivacyTag);
        }

        internal void LoadAccountDataInBackground()
        {
            // Left out with BackgroundStaticDataWorker (README):
            // Task.Run(() => BackgroundStaticDataWorker.FetchAccountData(SessionManager.Instance.AccountReference));
        }

        /// <summary>
        /// Looks at the last 10 sessions and sets ShowFailedPayments. When the session list is null
        /// it shows a popup and returns null, so callers must handle null.
        /// </summary>
        internal async Task<List<BarrierSessionModel>> CheckFailedPayments()
        {
            // Makes no connectivity check and does not touch IsBusy. The success object is read
            // whatever the response state, so any outcome that leaves it null gets the unavailable
            // popup and a null return.
            ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.ReportCustomerAPI(JsonConvert.SerializeObject(new ReportCustomerRequest() { CustomerId = SessionManager.Instance.CustomerDetail.CustomerId, SearchResultMaxCount = 10, TransactionType = NavigationConstants.TransactionType }));
            List<BarrierSessionModel> parkingSessions = (List<BarrierSessionModel>)serviceHelperObj.HelperSuccessObject;
            // For example, a failed session that ended 10 days ago sets ShowFailedPayments true,
            // while one that ended 20 days ago does not, and an empty list sets it false. DateTime
            // comparison ignores Kind, so a parsed local time is compared as if it were UTC.
            if (parkingSessions != null)
            {
                // A failed payment only counts if its transaction ended within the last 14 days of
                // device UTC time. DateTime.Parse throws on an end time it cannot read.
                SessionManager.Instance.ShowFailedPayments = parkingSessions.Any(x => x.Status == NavigationConstants.FailedPaymentStatus && DateTime.Parse(x.TransactionEndDateTime) >= DateTime.UtcNow.AddDays(-14));
            }
            else
            {
                await PopupHelper.ValidateAlertPopup(Resource.ParkingSessionsUnavailable, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, null);
            }
            return parkingSessions;
        }

        /// <summary>
        /// The task is neither kept nor awaited, so its result and exceptions are not observed.
        /// SessionManager.Instance.CustomerDetail is read when the task runs on the thread pool,
        /// not when this method is called.
        /// </summary>
        internal void RefreshCustomerDetailInBackground()
        {
            Task.Run(() => ServiceHelper.GetCustomerService(SessionManager.Instance.CustomerDetail.CustomerId));
        }

        /// <summary>
        /// Uses the same fire-and-forget pattern. RefreshFavorites below is the awaited form of the
        /// same call.
        /// </summary>
        internal void RefreshFavoritesInBackground()
        {
            Task.Run(() => ServiceHelper.GetFavouriteListAPI(null));
        }

        internal async Task RefreshFavorites()
        {
            await ServiceHelper.GetFavouriteListAPI(null);
        }

        /// <summary>
        /// This resets the per-session selections, including the extend flags that change the
        /// tariff start time.
        /// </summary>
        internal void ClearSelectedSession()
        {
            // ParentTransactionId and ParkingSessionId become empty strings, not null, so a null
            // test on them after this call finds a non-null empty value.
            SessionManager.Instance.SelectedCard = null;
            SessionManager.Instance.SelectedVehicle = null;
            SessionManager.Instance.SelectedTariff = null;
            SessionManager.Instance.ParentTransactionId = string.Empty;
            SessionManager.Instance.ParkingSessionId = string.Empty;
            SessionManager.Instance.ExtendPageInitialLoad = false;
            SessionManager.Instance.ExtendSession = false;
        }

        /// <summary>
        /// Each popup helper from here through AutoPayDisableNoCardPopup is async void and gives
        /// BaseViewModelCommand, Done and Cancel to the popup. They differ only in the title
        /// resource, the second text resource and the icon.
        /// </summary>
        public async void ShowAutoPayInfo()
        {
            await PopupHelper.ValidateAlertPopup(Resource.SetupAutoPay, Resource.LearnMoreAutoPay, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.AutoPayIcon);
        }

        public async void SiteHasNoPaymentMethodPopup()
        {
            await PopupHelper.ValidateAlertPopup(Resource.NoPaymentInfoTile, Resource.LearnMoreAutoPay, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.CardIcon);

        }

        public async void ActionNowAlert()
        {
            await PopupHelper.ValidateAlertPopup(Resource.ActionNow, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.AlertIcon);
        }

        public async void AutoPayEnableVRMInUsePopUp()
        {
            await PopupHelper.ValidateAlertPopup(Resource.EnableVRMInUse, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.CardIcon);
        }

        public async void ChangeVehicleNoSelectedVehiclePopUp()
        {
            await PopupHelper.ValidateAlertPopup(Resource.NoSelectedVehicle, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.CardIcon);
        }

        public async void AutoPayDisableExpiredCardPopup()
        {
            await PopupHelper.ValidateAlertPopup(Resource.DisableExpiredCardTitle, Resource.LearnMoreAutoPay, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.ExpiredCardIcon);
        }

        public async void AutoPayEnableExpiredCardPopup()
        {
            await PopupHelper.ValidateAlertPopup(Resource.AutoPayDisabledTitle, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.CardIcon);
        }

        public async void AutoPayEnableNoCardPopup()
        {
            await PopupHelper.ValidateAlertPopup(Resource.EnableAutoPayTitle, Resource.Error, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.CardIcon);
        }

        public async void AutoPayDisableNoCardPopup()
        {
            await PopupHelper.ValidateAlertPopup(Resource.DisableAutoPayTitle, Resource.LearnMoreAutoPay, BaseViewModelCommand, Resource.Done, null, null, Resource.Cancel, null, null, ResourcePathConstants.NoCardIcon);
        }

        /// <summary>
        /// Unlike the alerts above, this one is opened without await and passes the payment setup
        /// message constant.
        /// </summary>
        protected void ShowPaymentSetupAlert()
        {
            PopupHelper.AlertPaymentSetupAlert(NavigationConstants.PaymentSetupAlertMsg, BaseViewModelCommand);
        }

        /// <summary>
        /// The offline flow prefers the QR page when a stored code exists, then history when
        /// sessions are cached, and the QR page otherwise.
        /// </summary>
        protected async void HandleOfflineApplication()
        {
            // The offline flag is set before any lookup and nothing here sets it back, so later
            // navigation helpers show the offline menu.
            App.IsAppOffline = true;
            // A stored QR code takes precedence even when cached sessions also exist.
            var qrCode = await CustomerQrTable.Instance.GetQRCodeAsync();
            if (qrCode != null)
            {
                NavigationService.NavigateAsync(new Uri(NavigationConstants.QRCodePage, UriKind.Relative));
                return;
            }
            // For example, with no stored QR code and three cached sessions, the history page
            // opens, and with no code and no sessions the QR page opens anyway. History uses an
            // absolute URI and the QR page a relative one.
            var barierSessions = await ParkingSessionTable.Instance.GetParkingSessions();
            if (barierSessions.Count > 0)
            {
                NavigationService.NavigateAsync(new Uri(NavigationConstants.MyHistoryPage, UriKind.Absolute));
                return;
            }

            NavigationService.NavigateAsync(new Uri(NavigationConstants.QRCodePage, UriKind.Relative));
        }

        /// <summary>
        /// Toggles a car park's favourite state and returns the resulting state. On no connection,
        /// guest mode or a server failure the input state is returned unchanged.
        /// </summary>
        public async Task<bool> UpdateFavorite(bool isFavorite, CarParkModel carPark)
        {
            // The checks run in order: connection, then guest, then the toggle. Favourites are
            // matched by exact CarParkCode equality.
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                return isFavorite;
            }
            if (App.IsGuestUser)
            {
                ShowInValidGuestMenuAlert();
                return isFavorite;
            }

            if (isFavorite)
            {
                // Here isFavorite means "currently a favourite", so this branch removes the car
                // park. The whole updated list is sent to the server, and local state changes only
                // after success.
                if (SessionManager.Instance.Favorites.Any(u => u.CarParkCode == carPark.CarParkCode))
                {
                    // The copy lets the request be built without touching the session list, which
                    // changes only after the server reports success.
                    var favoritesTemp = SessionManager.Instance.Favorites.ToList();
                    var newCarPark = favoritesTemp.FirstOrDefault(u => u.CarParkCode == carPark.CarParkCode);
                    favoritesTemp.Remove(newCarPark);
                    // The whole list after the change, not just the one car park, is serialized
                    // with AddFavoriteKey.
                    string jsonPayload = JsonConvert.SerializeObject(Utilities.Extensions.ToList(favoritesTemp, NavigationConstants.AddFavoriteKey));
                    IsBusy = true;

                    ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.GetAccountDetailService(jsonPayload, null, null);
                    if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
                    {
                        // Removes the same object that was found by code in the copy above.
                        SessionManager.Instance.Favorites.Remove(newCarPark);
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                        return isFavorite;
                    }
                    isFavorite = false;
                }
                else
                {
                    // The car park was not actually in the local favourites, so false is returned
                    // as the new state without a server call.
                    return false;
                }
            }
            else
            {
                // The add branch is a no-op when the car park is already a favourite.
                if (SessionManager.Instance.Favorites.Any(u => u.CarParkCode == carPark.CarParkCode))
                {
                    // The car park is already present, so true is returned with no server call and
                    // no popup.
                    return true;
                }
                else if (SessionManager.Instance.Favorites.Count >= 5)
                {
                    // For example, with five favourites, adding a sixth shows the limit popup and
                    // returns false, while with four the car park is added and true is returned.
                    await PopupHelper.ValidateAlertPopup(Resource.FavoriteReachingLimitTitle, Resource.Error, BaseViewModelCommand, Resource.FavoriteReachingLimitDesc, Resource.Retry, null, Resource.Favorites, Resource.ViewFavorites, null, ResourcePathConstants.AlertIcon);
                    return isFavorite;
                }
                else
                {
                    var favoritesTemp = SessionManager.Instance.Favorites.ToList();
                    favoritesTemp.Add(new FavoriteModel() { CarParkCode = carPark.CarParkCode });
                    string jsonPayload = JsonConvert.SerializeObject(Utilities.Extensions.ToList(favoritesTemp, NavigationConstants.AddFavoriteKey));
                    IsBusy = true;

                    ServiceHelperAPIResponseModel serviceHelperObj = await ServiceHelper.GetAccountDetailService(jsonPayload, null, null);
                    if (serviceHelperObj.HelperResponseState == Utilities.ServiceResponseState.Success)
                    {
                        // The local entry also keeps the full car park object, while the payload
                        // built above carries only the code.
                        SessionManager.Instance.Favorites.Add(new FavoriteModel() { CarParkCode = carPark.CarParkCode, CarPark = carPark });
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;

                        PopupHelper.ServiceNotAvailableAlert(NavigationConstants.CheckInternetConnectionMsg, BaseViewModelCommand);
                        return isFavorite;
                    }
                    isFavorite = true;
                }
            }
            return isFavorite;
        }

        /// <summary>
        /// Returns Active, Expired or No_Card for the customer's default card, using the device
        /// clock in UTC.
        /// </summary>
        public CardStatus CustomerHasValidCard()
        {
            CardStatus cardStatus = CardStatus.No_Card;
            // GetMppCustomerDetail sets CardDetails when the account has at least one card.
            var cards = SessionManager.Instance.CardDetails;
            if (cards != null)
            {
                // Only default cards are checked, and the first one with an expiry date decides
                // the result. Later default cards are never looked at.
                foreach (var card in cards.Where(x => x.IsDefault))
                {
                    if (card.ExpiryDate != null)
                    {
                        // ExpiryDate is read through ToString. A four-digit year such as "07/2027"
                        // becomes year 202027, and the DateTime constructor rejects any year above
                        // 9999 with ArgumentOutOfRangeException.
                        int month;
                        int.TryParse(card.ExpiryDate.ToString().Split('/')[0], out month);
                        int year;
                        // Expiry is read as "MM/YY"; the year is prefixed with "20", so "07/27"
                        // gives month 7 and year 2027. A value without '/' throws
                        // IndexOutOfRangeException, and a part that fails to parse leaves 0
                        // behind.
                        int.TryParse("20" + card.ExpiryDate.ToString().Split('/')[1], out year);
                        // A card stays valid through the whole of its expiry month, so the cutoff
                        // is the first day of the next month. For "07/27" that is 1 Aug 2027.
                        month = month + 1;
                        // December rolls over into January of the next year. "12/26" gives a
                        // cutoff of 1 Jan 2027.
                        if (month > 12)
                        {
                            month = 1;
                            year = year + 1;
                        }
                        // This throws ArgumentOutOfRangeException if parsing left month or year at
                        // 0, for example when the expiry text is malformed.
                        DateTime cardExpiry = new DateTime(year, month, 1);

                        // The test is strict, so from 00:00 on the cutoff day, read from the
                        // device clock in UTC, the card counts as Expired. The cutoff has an
                        // unspecified Kind, and DateTime comparison ignores Kind.
                        if (cardExpiry > DateTime.UtcNow)
                        {
                            cardStatus = CardStatus.Active;
                            break;
                        }
                        else
                        {
                            cardStatus = CardStatus.Expired;
                            break;
                        }
                    }
                }
                // A card list with no default card dated is reported as Expired, not No_Card.
                // No_Card is returned only when CardDetails is null.
                if (cardStatus == CardStatus.No_Card)
                {
                    cardStatus = CardStatus.Expired;
                }
            }
            return cardStatus;
        }
        #endregion
    }
}
