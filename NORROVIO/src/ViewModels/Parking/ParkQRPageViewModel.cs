/*
 * Shows the customer's parking QR code and routes the page's menu actions. The constructor
 * captures screen brightness, fills CustomerID from the session or the local QR table, and starts
 * get_CustomerQrCode without awaiting it. That method uses a stored base64 QR image when there is
 * one. Otherwise it fetches the image from the service, shows it, and saves it to secure storage
 * and the local store, with failures reported through popups. OnNavigatedTo sets header and menu
 * visibility from the incoming parameters and the loaded park locations, and shows the
 * failed-payments alert once per raised flag.
 */
using System;
using System.IO;
using Prism.Navigation;
using Xamarin.Forms;
using NORROVIO.DB;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Services;
using NORROVIO.Utilities;
using Plugin.Fingerprint;
using Plugin.LatestVersion;

namespace NORROVIO.ViewModels.Parking
{
    public class ParkQRPageViewModel : BaseViewModel
    {
        #region Private members                       
        /// <summary>
        /// Read from UserPreferences, while the setter writes to Settings, so a change is saved as
        /// well as announced.
        /// </summary>
        private bool showQRAsDefault = UserPreferences.ShowQRAsDefaultPage;
        private ImageSource customerQRCode;
        private string customerID;
        private bool isShowSecondaryHeader = false;
        private bool carParkListMenuVisible = true;
        #endregion

        #region Public Properties
        public bool ShowQRAsDefault
        {
            get
            {
                return showQRAsDefault;
            }
            set
            {
                Settings.ShowQRAsDefaultPage = showQRAsDefault = value;
                RaisePropertyChanged(nameof(ShowQRAsDefault));
            }
        }

        public bool CarParkListMenuVisible
        {
            get
            {
                return carParkListMenuVisible;
            }
            set
            {
                carParkListMenuVisible = value;
                RaisePropertyChanged(nameof(CarParkListMenuVisible));
            }
        }

        public ImageSource CustomerQRCode
        {
            get
            {
                return customerQRCode;
            }
            set
            {
                customerQRCode = value;
                RaisePropertyChanged(nameof(CustomerQRCode));
            }
        }

        public string CustomerID
        {
            get
            {
                return customerID;
            }
            set
            {
                customerID = value;
                RaisePropertyChanged(nameof(CustomerID));
            }
        }

        public bool IsShowSecondaryHeader
        {
            get
            {
                return isShowSecondaryHeader;
            }
            set
            {
                isShowSecondaryHeader = value;
                RaisePropertyChanged(nameof(IsShowSecondaryHeader));
            }
        }

        #endregion

        #region Command       
        public Command ParkQRCommand { get; set; }
        #endregion

        public ParkQRPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Only need to be called once.
            if (SessionManager.Instance.ResetQRPageBrightness == null
                || !SessionManager.Instance.ResetQRPageBrightness.QRPage)
            {
                // Read when no value is held yet or its QRPage flag is false, so it is fetched
                // again on each construction until that flag is set.
                SessionManager.Instance.ResetQRPageBrightness =
                    DependencyService.Get<IBrightnessService>().GetBrightness();
            }

            ParkQRCommand = new Command<string>(ParkingQRCommandAction);
            // If user update customer id, it should be displayed according the latest value for customer ID
            if (SessionManager.Instance.CustomerDetail != null)
            {
                CustomerID = SessionManager.Instance.CustomerDetail.AccountNumber;
            }
            else
            {
                // Blocks on the async table read through .Result and assigns the backing field
                // directly, so no change notification is raised for this value.
                var customer = CustomerQrTable.Instance.GetQRCodeAsync().Result;
                customerID = customer?.CustomerID;
            }
            // async void: the constructor returns before the image is loaded, and the image
            // appears later through the CustomerQRCode change notification.
            get_CustomerQrCode();

            // Tags the page's navigation parameters with the customer QR type.
            NavigationPageParameters.Add(NavigationKeys.QRType, QRType.CustomerQR);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.ContainsKey(ParameterKeys.ComingFrom))
            {
                // Compared case-insensitively; the secondary header is only ever switched on here,
                // never back off.
                if (string.Compare(parameters.GetValue<string>(ParameterKeys.ComingFrom), NavigationConstants.ParkQRVC, true) == 0)
                {
                    IsShowSecondaryHeader = true;
                }
            }

            // A null ParkLocations makes the lifted comparison false, so the menu is hidden both
            // when there is no list and when the list is empty.
            if (ParkMapListManager.Instance.ParkLocations?.Count > 0)
            {
                CarParkListMenuVisible = true;
            }
            else
            {
                CarParkListMenuVisible = false;
            }

            if (SessionManager.Instance.ShowFailedPayments)
            {
                // Show Alert
                ActionNowAlert();
                // Cleared after the alert so it shows once for each time the flag is raised, not
                // on every return to the page.
                SessionManager.Instance.ShowFailedPayments = false;
            }
        }

        private async void get_CustomerQrCode()
        {
            string localQRCode = null;
            var customer = await CustomerQrTable.Instance.GetQRCodeAsync();
            localQRCode = customer?.QRCode;

            if (!string.IsNullOrEmpty(localQRCode))
            {
                // The lambda decodes the base64 string into a new MemoryStream each time the image
                // source asks for a stream, so no stream is shared between reads.
                CustomerQRCode = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(localQRCode)));
            }
            else
            {
                // Offline with no stored code: show the alert and return early, which also skips
                // the Android permission check below.
                if (!SettingHelper.IsConnected())
                {
                    PopupHelper.InternetConnectionAlert(AppConstants.InternetNotAvailable, BaseViewModelCommand);
                    return;
                }
                IsBusy = true;
                var helperResult = await ServiceHelper.GetMppPhotoByClientUserIdService(SessionManager.Instance.AccountReference);
                if (helperResult.HelperResponseState.Equals(ServiceResponseState.Success))
                {
                    // On success the helper object is cast directly to the base64 QR string.
                    var qrCode = (string)helperResult.HelperSuccessObject;
                    CustomerQRCode = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(qrCode)));

                    // Save Data
                    SettingHelper.RemoveSecureStore(DbKeys.CustomerQrKey);
                    // The old secure-storage entry is removed before the new code is written, and
                    // the code is then also saved through Extensions.SaveQRCode.
                    await SettingHelper.StoreSecureStorageAsync(DbKeys.CustomerQrKey, qrCode);
                    await Extensions.SaveQRCode(qrCode);
                    IsBusy = false;
                }
                else if (helperResult.HelperResponseState.Equals(ServiceResponseState.Fail))
                {
                    apiFailureResponse = helperResult.HelperFailureObject;
                    // Uses ErrorMessage, or DisplayMessage when ErrorMessage is null or empty.
                    var failureMessage = !string.IsNullOrEmpty(apiFailureResponse.ErrorMessage) ? apiFailureResponse.ErrorMessage : apiFailureResponse.DisplayMessage;
                    // The popup is given ParkQRCommand and NavigationConstants.BackText, and
                    // ParkingQRCommandAction answers that value by closing the validator alert.
                    await PopupHelper.ValidateAlertPopup(failureMessage, AppConstants.Okay, ParkQRCommand, AppConstants.Close, null, null, NavigationConstants.BackText);
                    IsBusy = false;
                }
                else if (helperResult.HelperResponseState.Equals(ServiceResponseState.None))
                {
                    PopupHelper.ServiceNotAvailableAlert(AppConstants.ServiceNotAvailable, BaseViewModelCommand);
                    IsBusy = false;
                }
                objBrightness.QRPage = true;
            }
            // On iOS this permission is not required, check this block only for Android
            if (Device.RuntimePlatform == Device.Android &&
                                !DependencyService.Get<IPermissionsService>().CheckPermission(AndroidPermisionType.WRITE_SETTINGS))
            {
                PopupHelper.ShowWriteSettingsRequiredAlert(AppConstants.WriteSttingsPermissionRequired, BaseViewModelCommand);
            }
        }

        private void ParkingQRCommandAction(string type)
        {
            switch (type)
            {
                // "ok" and any unknown value do nothing; the navigations in this switch are not
                // awaited.
                case "map_list_menu":
                    CarParkListMenuButtonTapped();
                    break;
                case "search":
                    OpenMapSearch();
                    break;
                case "post_qr":
                    NavigationService.NavigateAsync(AppConstants.NAVIGATE_POSTQRCODEPAGE);
                    break;
                case "settings":
                    NavigationService.NavigateAsync(AppConstants.NAVIGATE_SETTINGSPAGE);
                    break;
                case "ok":
                    break;
                case NavigationConstants.BackText:
                    CloseValidatorAlert();
                    break;
                default:
                    break;
            }
        }

        // Move on search list page with new design.
        void CarParkListMenuButtonTapped()
        {
            // Any open validator alert is closed before moving to the map search page.
            CloseValidatorAlert();
            NavigationService.NavigateAsync(NavigationConstants.MapSearchVCRelativePath);
        }
    }
}
