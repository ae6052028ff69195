/*
 * Runs the fingerprint or face enrollment step that follows registration, then moves on to the
 * app's landing page. OnNavigatedTo keeps the incoming parameters and shows the first prompt.
 * Every popup button sends a string through TouchIDLandingCommand, and the button handler picks
 * the next step from it. ShowTouchIDPopup asks the device to authenticate and shows a success,
 * too-many-attempts or failure popup. Every button choice ends in successAlert. It either shows
 * the registration success popup, which a timer closes on its own, or navigates straight away. The
 * shared state is the timer field, the stored navigation parameters and the static App flags.
 */
using System;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Timers;
using NORROVIO.Helper;
using NORROVIO.Utilities;

namespace NORROVIO.ViewModels.Authentication
{
    /// <summary>
    /// Touch ID Landing View
    /// </summary>
    public class TouchIDLandingViewModel : BaseViewModel
    {
        #region Declarations
        /// <summary>
        /// Created by StartDisposeTimer and disposed either when it first elapses or when the user
        /// closes the success popup by hand.
        /// </summary>
        private Timer successMessageDisposeTimer;
        #endregion


        #region Properties
        /// <summary>
        /// Each of these four flags is set to true when the matching popup is opened.
        /// </summary>
        public bool isInitTouchIDPopupShowing { get; set; }
        public bool isInitTouchIDSuccessPopupShowing { get; set; }
        public bool isSuccessPopupShowing { get; set; }
        public bool isValidatePopupShowing { get; set; }
        public Command TouchIDLandingCommand { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for Touch ID Landing Page
        /// </summary>
        /// <param name="navigationService"></param>
        public TouchIDLandingViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The popups get this command and pass one of the AppResources action strings as its
            // parameter, so one handler serves every button.
            TouchIDLandingCommand = new Command<string>(TouchIDLandingButtonClick);
        }

        #endregion

        #region Navigation
        /// <summary>
        /// Stores the navigation parameters and shows the initial touch ID popup
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Kept so PostTouchIDRegistration can pass them on to the QR code page.
            this.NavigationPageParameters = parameters;
            ShowInitTouchIDPopup();

           
        }
        #endregion

        #region Command's Helper Methods

        /// <summary>
        /// Buttonc Click function
        /// </summary>
        /// <param name="param"></param>
        private void TouchIDLandingButtonClick(string param)
        {
            // Using AppResources values as case labels requires them to be constants; a parameter
            // that matches no case does nothing.
            switch (param)
            {
                case AppResources.TouchIDSetting:
                    ShowTouchIDPopup();
                    break;
                case AppResources.CancelAction:
                    HideTouchIDPopup();
                    break;
                case AppResources.OkAction:
                    CloseTouchIDPopupAndContinue();
                    break;
                case AppResources.SkipAction:
                    HandleTooManyAttempt();
                    break;
                case AppResources.TryTouchIDAgain:
                    CloseValidatePopupAndContinue();
                    break;
                // Disposing the timer first stops its Elapsed handler from running the same
                // navigation a second time after the user has already closed the popup.
                case AppResources.CloseSuccessMessage:
                    //Disposing timer
                    if (successMessageDisposeTimer != null)
                        successMessageDisposeTimer.Dispose();

                    AutoHideSuccessMessage();
                    break;           
            }
        }

        /// <summary>
        /// Used by the failure popup's TryTouchIDAgain button; it closes the popup and continues
        /// the flow rather than asking for the fingerprint again.
        /// </summary>
        private void CloseValidatePopupAndContinue()
        {
            PopupHelper.CloseValidateAlertPopup();
            successAlert();
        }

        /// <summary>
        /// Used by the Skip button on the too-many-attempts popup; it continues the flow without
        /// storing the biometric preference.
        /// </summary>
        public void HandleTooManyAttempt()
        {
            PopupHelper.CloseValidateAlertPopup();
            successAlert();
        }

        private void CloseTouchIDPopupAndContinue()
        {
            PopupHelper.CloseTouchIDPopup();
            successAlert();
        }

        #endregion

        #region Display Messages

        /// <summary>
        /// This function will display the registeration alert message
        /// </summary>
        public async void successAlert()
        {
            //App is going to be registered as guest user 
            App.IsGuestUser = false;

            // The success popup appears only after a registration; in every other case the flow
            // goes straight to navigation on the main thread.
            if (App.IsFromRegister || App.IsGuestPostRegisteration)
            {
                isSuccessPopupShowing = true;
                // The timer starts before the secure-storage read is awaited, so the auto-close
                // interval is counted from this point and not from when the popup appears.
                StartDisposeTimer();
                var pin = await SettingHelper.GetSecureStorageValue(AppResources.SetupPin);
                string welcome = AppResources.Welcome;
                string registerationSuccessMessageBody = AppResources.RegisterationSuccessMessageBody;
                string customerPin = string.Format(AppResources.CustomerPin, pin);

                // The popup's close button sends CloseSuccessMessage through the same command,
                // which ends the timer and navigates.
                await PopupHelper.ResisterSuccessAlert(welcome, registerationSuccessMessageBody, TouchIDLandingCommand, AppResources.CloseSuccessMessage, customerPin, false, AppResources.AnimationSuccessUrl);
            }
            else
            {
                AutoHideSuccessMessage();
            }
        }

        #endregion

        #region Navigation

        /// <summary>
        /// This function will close the success alert and navigate according to the session state
        /// </summary>
        private async void PostTouchIDRegistration()
        {
            PopupHelper.CloseRegisterSuccessAlert();
            // The checks run in order and the first match wins; for example, if both a barrier
            // session and a PD session are active, the product listing page opens, not payment
            // details.
            if (SessionManager.Instance.CustomerDetail.IsBarrierSessionActive)
            {
                await NavigationService.NavigateAsync(new Uri(AppResources.ProductListingPage, UriKind.Absolute));
            }
            else if (SessionManager.Instance.CustomerDetail.IsPDSessionAvailable)
            {
                await NavigationService.NavigateAsync(new Uri(AppResources.PaymentDetailsPage, UriKind.Absolute));
            }
            else if (UserPreferences.ShowQRAsDefaultPage)
            {
                await NavigationService.NavigateAsync(new Uri(AppResources.ProductListingPage, UriKind.Absolute));
            }
            else
            {
                // Only this route forwards the parameters received in OnNavigatedTo.
                await NavigationService.NavigateAsync(new Uri(AppResources.QrCodePage, UriKind.Absolute), NavigationPageParameters);
            }


        }

        #endregion

        #region Timer To Hide Success Alert

        /// <summary>
        /// Starts the dispose timer.
        /// </summary>
        private void StartDisposeTimer()
        {
            // The field is replaced by the new timer without disposing the previous one.
            successMessageDisposeTimer = new Timer();
            successMessageDisposeTimer.Interval = AppConstants.SUCCESS_MESSAGE_TIMER_INTERVAL; // In Milliseconds
            successMessageDisposeTimer.Elapsed += AutoHideSuccessMessage;
            successMessageDisposeTimer.Start();
        }

        /// <summary>
        /// This function will hide the alert of success and advance with the flow according to application requirement
        /// </summary>
        private void AutoHideSuccessMessage()
        {
            // A System.Timers.Timer raises Elapsed on a pool thread, so closing the popup and
            // navigating are marshalled to the UI thread.
            Device.BeginInvokeOnMainThread(PostTouchIDRegistration);
        }

        /// <summary>
        /// This function will hide the alert of success and advance with the flow according to application requirement
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void AutoHideSuccessMessage(object source, ElapsedEventArgs e)
        {
            if (successMessageDisposeTimer != null)
            {
                // The timer repeats by default, so disposing it on the first tick makes the
                // auto-close fire once.
                successMessageDisposeTimer.Dispose();
                AutoHideSuccessMessage();
            }
        }
        #endregion

        async void ShowInitTouchIDPopup()
        {
           isInitTouchIDPopupShowing = true;
            var titleMessage = string.Empty;
            var titleMessageBody = string.Empty;
            // On any platform other than Android or iOS, both texts stay empty.
            if (Device.RuntimePlatform == AppResources.PlatformAndroid)
            {
                titleMessage = AppResources.AndroidEnableFingerPrintTitle;
                titleMessageBody = AppResources.AndroidinitTouchIDTitleMessage;
            }
            else if (Device.RuntimePlatform == AppResources.PlatformiOS)
            {
                titleMessage = AppResources.iOSEnableFingerPrintTitle;
                titleMessageBody = AppResources.iOSinitTouchIDTitleMessage;
            }
            // The confirm button sends TouchIDSetting, which leads to ShowTouchIDPopup; "not now"
            // sends CancelAction, which leads to HideTouchIDPopup.
            await PopupHelper.TouchIDPopup(titleMessage, AppResources.AnimationTouchIDInitUrl, TouchIDLandingCommand, AppResources.EnableFaceID, AppResources.NotNowAction, AppResources.TouchIDSetting, AppResources.CancelAction, titleMessageBody);
        }


        void HideTouchIDPopup()
        {
            // Declining records that biometrics are not in use, and the flow then goes on to the
            // success step.
            App.HasTouchID = false;
            PopupHelper.CloseTouchIDPopup();
            successAlert();
        }

        async void ShowTouchIDPopup()
        {
            // The first popup is closed before the system prompt opens so the two do not overlap.
            PopupHelper.CloseTouchIDPopup();
            
            var title = string.Empty;
            if (Device.RuntimePlatform == AppResources.PlatformAndroid)
            {
                title = AppResources.AndroidValidationFingerprintTitle;
            }
            else if (Device.RuntimePlatform == AppResources.PlatformiOS)
            {
                title = AppResources.iOSValidationFingerprintTitle;
            }
            // With alternative authentication turned off and an empty fallback title, the device
            // passcode cannot stand in for the biometric check.
            var request = new AuthenticationRequestConfiguration(AppResources.TouchPasswordProtectedFeatureValidation, title)
            {
                CancelTitle = AppResources.BackButtonTitle,
                FallbackTitle = string.Empty,
                AllowAlternativeAuthentication = false
            };
            var result = await CrossFingerprint.Current.AuthenticateAsync(request);

            // A successful check stores the preference, and the popup's OK button sends OkAction,
            // which closes it and runs successAlert.
            if (result.Authenticated)
            {
                //Convey to the user that login is successful and user account is enabled now.
                isInitTouchIDSuccessPopupShowing = true;
                Preferences.Set(AppResources.IsBioMetricsForPdRegistered, true);
                string titleSuccessMsg = string.Empty;
                if (Device.RuntimePlatform == AppResources.PlatformAndroid)
                {
                    titleSuccessMsg = AppResources.AndroidinitTouchIDSucccessTitleMessage;
                }
                else if (Device.RuntimePlatform == AppResources.PlatformiOS)
                {
                    titleSuccessMsg = AppResources.iOSinitTouchIDSucccessTitleMessage;
                }
                await PopupHelper.TouchIDPopup(titleSuccessMsg, AppResources.TouchIDSuccessMessage, TouchIDLandingCommand, AppResources.HQ, null, AppResources.OkAction, null, AppResources.TouchIDSuccessMessageBody);

            }
            else if (result.Status == FingerprintAuthenticationResultStatus.TooManyAttempts)
            {
                string titleMsg = string.Empty;
                if (Device.RuntimePlatform == AppResources.PlatformAndroid)
                {
                    titleMsg = AppResources.AndroidTooManyAttemptsMessage;
                }
                else if (Device.RuntimePlatform == AppResources.PlatformiOS)
                {
                    titleMsg = AppResources.iOSTooManyAttemptsMessage;
                }
                isValidatePopupShowing = true;
                await PopupHelper.ValidateAlertPopup(titleMsg, AppResources.NotificationMessageTitle, TouchIDLandingCommand, AppResources.HQ, null, null, AppResources.SkipAction,null,null,AppResources.AnimationAuthFailedUrl);
               
            }
            else if (result.Status == FingerprintAuthenticationResultStatus.Canceled ||
                    result.Status == FingerprintAuthenticationResultStatus.NotAvailable ||
                    result.Status == FingerprintAuthenticationResultStatus.UnknownError
                    || result.Status == FingerprintAuthenticationResultStatus.Unknown ||
                    result.Status == FingerprintAuthenticationResultStatus.Failed ||
                    result.Status == FingerprintAuthenticationResultStatus.Denied ||
                    result.Status == FingerprintAuthenticationResultStatus.FallbackRequested)
            {
                isValidatePopupShowing = true;
                string titleMsg = string.Empty;
                if (Device.RuntimePlatform == AppResources.PlatformAndroid)
                {
                    titleMsg = AppResources.AndroidAuthenticationFailureMessage;
                }
                else if (Device.RuntimePlatform == AppResources.PlatformiOS)
                {
                    titleMsg = AppResources.iOSAuthenticationFailureMessage;
                }
                await PopupHelper.ValidateAlertPopup(titleMsg, AppResources.NotificationMessageTitle, TouchIDLandingCommand, AppResources.HQ, null, null, AppResources.TryTouchIDAgain,null,null, AppResources.AnimationAuthFailedUrl);

            }
        }

    }
}
