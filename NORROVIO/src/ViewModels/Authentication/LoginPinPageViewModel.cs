/*
 * Runs the quick sign-in screen. On arrival it offers a biometric prompt if one is set up and
 * available; otherwise it asks for the stored PIN or sends the user to the full login page. A
 * matching PIN or a passed biometric check refreshes the session from the stored client user id,
 * saves the new session token and resource reference, and then fetches the customer record. The
 * record's status decides the outcome: an active account fills the shared session state and opens
 * a barrier, PD session or home page, while a closed or suspended account clears user data and
 * shows an alert. Each alert gets LoginPinCommand with a notifier string, and
 * ExecuteLoginPinCommand maps that string to the next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;

using Prism.Navigation;

using NORROVIO.Models;
using NORROVIO.Views;
using NORROVIO.Helper;
using NORROVIO.Services;

namespace NORROVIO.ViewModels.Authentication
{
    public class LoginPinPageViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// After a PIN or fingerprint sign-in the side menu opens on home.
        /// </summary>
        private void CallHomeLandingPage()
        {
            App.masterMenuState = NORROVIO.Constants.Resources.ResourceLiterals.MenuHome;
        }

        /// <summary>
        /// Keeps the signed-in session alive with the refresh timer.
        /// </summary>
        private void UpdateCustomerSession()
        {
            // Called from one place only, the active-account branch of GetCustomerDetails, so the
            // timer starts only after the customer record confirms the account.
            ServiceHelper.RefreshSessionTokenTimerStart();
        }

        /// <summary>
        /// A customer signed in with a PIN gets the registered user's menu.
        /// </summary>
        private void UpdateMenuItems()
        {
            App.IsGuestUser = false;
        }

        public bool isInitTouchIDPopupShowing = false;
        /// <summary>
        /// Holds the failure object from the last failed session refresh; its ErrorMessage becomes
        /// the popup text in PerformGetProfileSuspension.
        /// </summary>
        APIResponseModel apiResponse;
        /// <summary>
        /// Set to true just before a biometric error popup is shown.
        /// </summary>
        public bool isValidatePopupShowing = false;

        /// <summary>
        /// Wrong-PIN counters, kept for the life of this view model and never reset on success.
        /// With pinThreshold 2, the first two wrong PINs only count up, the third shows the warning
        /// popup and drops ValidationCount to 1, the fourth counts to 2 again, and the fifth clears
        /// user data.
        /// </summary>
        int ValidationCount { get; set; } = 0;
        int thresholdReachedCount { get; set; } = 0;
        int pinThreshold = 2;
        /// <summary>
        /// Starts true and is switched off whenever the flow falls back to the PIN or the login
        /// page; the setter raises PropertyChanged so bound views update.
        /// </summary>
        bool isFingerPrintLogin = true;
        public bool IsFingerPrintLogin
        {
            get { return isFingerPrintLogin; }
            set { isFingerPrintLogin = value; RaisePropertyChanged(nameof(IsFingerPrintLogin)); }
        }

        public Command LoginPinCommand { get; set; }
        #endregion

        #region Constructor

        public LoginPinPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // A string-typed command, so every notifier handed to a popup with it must be a string
            // that ExecuteLoginPinCommand matches.
            LoginPinCommand = new Command<string>(ExecuteLoginPinCommand);
        }

        #endregion

        #region Override Method

        /// <summary>
        /// The await hands control back to the navigation caller, so base navigation carries on and
        /// the biometric check starts about 50 ms later.
        /// </summary>
        async public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            await Task.Delay(50);
            FingerPrintHandler();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
        #endregion

        #region Method

        /// <summary>
        /// Each case matches a notifier string that this class hands to a popup together with
        /// LoginPinCommand; a string that matches no case does nothing.
        /// </summary>
        void ExecuteLoginPinCommand(string param)
        {
            switch (param)
            {
                case Constants.TRY_AGAIN_NOTIFIER:
                    NavigateToLoginPage();
                    break;
                // Clears stored user data first, then returns to the full login page.
                case AppMessages.LOGOUT_ALERT_CARD:
                    HandleClearSessionNavigationHandler();
                    break;
                case AppMessages.PASSWORD_VALIDATION_LIMIT_REACHED:
                    // ClearUserData runs before navigating, so the login page opens with no saved
                    // user.
                    ClearUserData();
                    NavigateToLoginPage();
                    break;
                case Constants.TOUCH_ID_TAPPED_NOTIFIER:
                    HandlerTouchIDFail();
                    break;
                case AppMessages.TOUCH_ID_DECLINED_TAPPED:
                    HandlerFingerPrintCallDeclinedTapped();
                    break;
                // The locked case and the too-many-attempts case end the same way: fingerprint
                // mode off, stored data cleared, and the login page.
                case AppMessages.TOUCH_ID_LOCKED_TAPPED:
                    IsFingerPrintLogin = false;
                    HandleTouchIDToManyAttempt();
                    break;
                case AppMessages.TOUCH_ID_TO_MANY_ATTEMPTS_TAPPED:
                    IsFingerPrintLogin = false;
                    HandleTouchIDToManyAttempt();
                    break;
                // Both parameters only close the popup and leave the user on the PIN page, so the
                // wrong-PIN counters keep their values.
                case AppResources.CancelCommandParameter:
                case Constants.VALIDATION_PIN_CLOSE:
                    ClosePinValidationPopup();
                    break;
                // Reached after the fifth wrong PIN, when ValidateLoginPin has already cleared
                // user data; this closes the popup and leaves for the login page.
                case Constants.PASSWORD_VALIDATION_CLOSE:
                    ClosePinValidationPopup();
                    NavigateToLoginPage();
                    break;
                case AppMessages.OTHER_EXCEPTION_TAPPED:
                    HandleOtherExceptionTapped();
                    break;
                // Closed and suspended accounts share one handler, which ends on the nudge
                // statement page.
                case AppMessages.ACC_CLOSED_ACCEPT_BUTTON_NOTIFIER:
                    HandleAccountCloseOkGotIt();
                    break;
                case AppMessages.ACC_SUSPENDED_EXCEPTION_NOTIFIER:
                    HandleAccountCloseOkGotIt();
                    break;
                case AppMessages.BARRIER_OFFLINE_ACCEPT_TAPPED:
                    HandleBarrierOfflineAcceptTapped();
                    break;
                case Constants.NO_CHANGE_EXCEPTION_CANCEL:
                    HandleNoChangeExceptionCancel();
                    break;
                case AppMessages.OTHER_BARRIER_EXCEPTION_NOTIFIER:
                    OnBarrierTypeAppIconLoginInvalidPopupTapped();
                    break;
            }
        }

        void OnBarrierTypeAppIconLoginInvalidPopupTapped()
        {
            // Posts the fingerprint value on the biometric message key before the alert closes;
            // unlike HandleBarrierOfflineAcceptTapped, this does not call
            // HandleOfflineApplication.
            MessagingCenter.Send<string>(Constants.BIOMETRIC_MESSAGE_CENTER_KEY, StringResource.FingerPrint);
            CloseValidatorAlert();
        }

        void HandleNoChangeExceptionCancel()
        {
            // Closes the alert and goes to the offline path without posting the biometric message.
            CloseValidatorAlert();
            HandleOfflineApplication();
        }

        void HandleBarrierOfflineAcceptTapped()
        {
            MessagingCenter.Send<string>(Constants.BIOMETRIC_MESSAGE_CENTER_KEY, StringResource.FingerPrint);
            CloseValidatorAlert();
            HandleOfflineApplication();
        }

        void ClosePinValidationPopup()
        {
            PopupHelper.CloseValidateAlertPopup();
        }

        void HandleOtherExceptionTapped()
        {
            // Same three steps as HandleBarrierOfflineAcceptTapped, but the alert closes before
            // the message is posted.
            CloseValidatorAlert();
            MessagingCenter.Send<string>(Constants.BIOMETRIC_MESSAGE_CENTER_KEY, StringResource.FingerPrint);
            HandleOfflineApplication();
        }

        /// <summary>
        /// Navigates to Nudge on confirmation process if account is closed
        /// </summary>
        public void HandleAccountCloseOkGotIt()
        {
            CloseValidatorAlert();
            NavigationService.NavigateAsync(new Uri(Constants.NUDGE_STATEMENT_PAGE, UriKind.Relative));
        }

        void HandleClearSessionNavigationHandler()
        {
            ClearUserData();
            NavigateToLoginPage();
        }

        /// <summary>
        /// Handles the error popup if touch ids are exceed threshold level
        /// </summary>
        public void HandleTouchIDToManyAttempt()
        {
            // Closes the alert, clears stored user data and goes to the login page, so a
            // locked-out biometric user has to sign in again in full.
            PopupHelper.CloseValidateAlertPopup();
            ClearUserData();
            NavigateToLoginPage();
        }

        void HandlerFingerPrintCallDeclinedTapped()
        {
            // Fingerprint mode is turned off before choosing a fallback, so the PIN view is shown
            // when a PIN exists.
            IsFingerPrintLogin = false;

            PopupHelper.CloseTouchIDPopup();

            // With a stored PIN the page is told to switch to PIN entry; without one the only way
            // left is the full login page.
            if (App.HasPIN)
            {
                MessagingCenter.Send<string>(Constants.BIOMETRIC_MESSAGE_CENTER_KEY, Constants.USE_PIN_NOTIFIER);
            }
            else
            {
                NavigateToLoginPage();
            }
        }

        /// <summary>
        /// Shows the system biometric prompt and routes its result: success signs in, too many
        /// attempts or other errors raise an alert, and cancel falls back to the PIN.
        /// </summary>
        async void HandlerTouchIDFail()
        {
            PopupHelper.CloseTouchIDPopup();
            string authReason = string.Empty;
            // On a platform that is neither iOS nor Android, the prompt reason stays empty.
            if (Device.RuntimePlatform.Equals(Constants.AppiOSPlatform))
            {
                authReason = AppMessages.TOUCH_ID_STAFF_PIN_MESSAGE_IOS;
            }
            else if (Device.RuntimePlatform.Equals(Constants.AppAndroidPlatform))
            {
                authReason = AppMessages.TOUCH_ID_STAFF_PIN_MESSAGE_DROID;
            }
            // Alternative device authentication is off, so the device passcode is not offered; the
            // fallback button is labelled with the PIN text, and tapping it returns
            // FallbackRequested, which the last branch below handles.
            var promptConfig = new Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration("Authenticate", authReason) { CancelTitle = "Cancel", FallbackTitle = Constants.PIN, AllowAlternativeAuthentication = false, };
            var authResult = await Plugin.Fingerprint.CrossFingerprint.Current.AuthenticateAsync(promptConfig);
            // Success takes the same route as a correct PIN, through PerformGetProfileSuspension.
            if (authResult.Authenticated)
            {
                PerformGetProfileSuspension();
            }
            else if (authResult.Status == Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.TooManyAttempts)
            {
                string tooManyAttemptsMessage = string.Empty;
                if (Device.RuntimePlatform.Equals(Constants.AppiOSPlatform))
                {
                    tooManyAttemptsMessage = AppMessages.TOUCH_ID_TOO_MANY_TIMES_END_NOTIFIER_MESSAGE_IOS;
                }
                else if (Device.RuntimePlatform.Equals(Constants.AppAndroidPlatform))
                {
                    tooManyAttemptsMessage = AppMessages.TOUCH_ID_TOO_MANY_TIMES_END_NOTIFIER_MESSAGE_DROID;
                }
                // The popup's notifier leads to HandleTouchIDToManyAttempt, which clears stored
                // data and returns to the login page.
                isValidatePopupShowing = true;
                await PopupHelper.ValidateAlertPopup(tooManyAttemptsMessage, AppMessages.OK_CAPS, LoginPinCommand, AppMessages.TRY_AGAIN, null, null, AppMessages.TOUCH_ID_TO_MANY_ATTEMPTS_TAPPED);
            }
            else if (authResult.Status == Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Canceled)
            {
                // A cancelled prompt takes the same path as the declined button: PIN entry if a
                // PIN exists, otherwise the login page.
                HandlerFingerPrintCallDeclinedTapped();
            }
            else if (authResult.Status == Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.NotAvailable ||
            authResult.Status == Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.UnknownError ||
            authResult.Status == Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Unknown ||
            authResult.Status == Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Failed ||
            authResult.Status == Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Denied ||
            authResult.Status == Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.FallbackRequested)
            {
                // Each listed status, fallback included, ends at the locked notifier and so on the
                // login page with stored data cleared. A status not in this list shows nothing.
                isValidatePopupShowing = true;

                await PopupHelper.ValidateAlertPopup(StringResource.OK, AppMessages.OK_CAPS, LoginPinCommand,
                    AppMessages.TRY_AGAIN, null, null, AppMessages.TOUCH_ID_LOCKED_TAPPED);

            }
        }

        /// <summary>
        /// Decides the first screen state: the biometric prompt, PIN entry, or the login page, in
        /// that order of preference.
        /// </summary>
        async void FingerPrintHandler()
        {
            // Availability is checked without alternative authentication. On Android the
            // dependency service must also report that a fingerprint is available; on iOS the
            // plugin check alone is enough.
            if (await Plugin.Fingerprint.CrossFingerprint.Current.IsAvailableAsync(false) &&
                (Device.RuntimePlatform.Equals(Constants.AppiOSPlatform) || DependencyService.Get<IBiometricTypeService>().IsFingerPrintAvailable()))
            {
                // When biometrics are available but not set up for this app, the code falls
                // through to the PIN check below.
                if (App.HasTouchID)
                {
                    HandlerTouchIDFail();
                    return;
                }
            }
            if (App.HasPIN)
            {

                MessagingCenter.Send<string>(Constants.BIOMETRIC_MESSAGE_CENTER_KEY, Constants.USE_PIN_NOTIFIER);
                IsFingerPrintLogin = false;
                return;
            }
            // Reached when no biometric prompt is shown and no PIN is stored.
            NavigateToLoginPage();
        }

        /// <summary>
        /// Resets the biometric popup flag, turns fingerprint mode off and closes the biometric
        /// popup.
        /// </summary>
        public void UserCancelTouchID()
        {
            isInitTouchIDPopupShowing = false;
            IsFingerPrintLogin = false;
            PopupHelper.CloseTouchIDPopup();
        }

        /// <summary>
        /// Returns true and starts sign-in when the entered PIN matches the stored one; otherwise
        /// it moves the wrong-attempt counters and may show the warning or limit popup.
        /// </summary>
        public async Task<bool> ValidateLoginPin(string setupPin)
        {
            string localPinsetup = await SettingHelper.GetSecureStorageValue(Constants.SECURE_PROFILE_PIN_KEY);
            // An exact, case-sensitive string comparison against the PIN kept in secure storage.
            if (localPinsetup.Equals(setupPin))
            {
                PerformGetProfileSuspension();
                return true;
            }
            else
            {
                // First time the count reaches the threshold: the warning popup is shown and
                // ValidationCount drops to 1, so one more wrong PIN brings it back to the
                // threshold.
                if (thresholdReachedCount == 0 && ValidationCount == pinThreshold)
                {
                    thresholdReachedCount = 1;
                    ValidationCount = 1;
                    await PopupHelper.ValidateAlertPopup(AppMessages.VALIDATE_MESSAGE_FOR_ATTEMPTS, AppMessages.OK_CAPS,
                            LoginPinCommand, AppMessages.TRY_AGAIN, null, null, Constants.VALIDATION_PIN_CLOSE);
                    return false;
                }
                else if (thresholdReachedCount == 1 && ValidationCount == pinThreshold)
                {
                    // Second time at the threshold, user data is cleared before the limit popup is
                    // shown. Because the counters are not changed here, each later wrong PIN
                    // repeats this branch.
                    ClearUserData();

                    await PopupHelper.ValidateAlertPopup(AppMessages.PIN_VALIDATION_LIMIT_EXCEEDED_MESSAGE, AppMessages.OK_CAPS,
                            LoginPinCommand, AppMessages.TRY_AGAIN, null, null, Constants.PASSWORD_VALIDATION_CLOSE);
                    return false;
                }
                else
                {
                    // Below the threshold a wrong PIN only raises the count and shows nothing.
                    ValidationCount += 1;
                    return false;
                }
            }
        }

        /// <summary>
        /// Shared by the PIN and biometric paths: it refreshes the session, then hands the new
        /// tokens to GetCustomerDetails.
        /// </summary>
        async void PerformGetProfileSuspension()
        {
            // With no connection it stops after the internet alert, before any stored value is
            // read.
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(Utilities.APIConstants.INTERNET_CONNECTIVITY_ALERT, LoginPinCommand);
                return;
            }
            App.IsGuestUser = false;
            // Reads the client user id that GetCustomerDetails saved on an earlier sign-in and
            // uses it as the refresh value.
            string sessionToken = await SettingHelper.GetSecureStorageValue(Constants.MPP_CLIENT_USER_ID_KEY);
            // IsBusy stays true on success and is carried into GetCustomerDetails; only the
            // failure branches clear it here.
            IsBusy = true;
            ServiceHelperAPIResponseModel serviceHelperResponseModel = await ServiceHelper.RefreshSessionTokenByValueService(sessionToken);
            if (serviceHelperResponseModel.HelperResponseState == NORROVIO.Utilities.ServiceResponseState.Success)
            {
                LoginResponse loginResponse = serviceHelperResponseModel.HelperSuccessObject as LoginResponse;

                // Old entries are removed before the new values are stored, so both keys hold the
                // freshly issued pair.
                SettingHelper.RemoveSecureStore(Constants.SECURE_RESOURCE_REFERENCE_KEY);
                SettingHelper.RemoveSecureStore(Constants.SECURE_SESSION_TOKEN_KEY);

                await SettingHelper.StoreSecureStorageAsync(Constants.SECURE_RESOURCE_REFERENCE_KEY, loginResponse.ResourceReference);
                await SettingHelper.StoreSecureStorageAsync(Constants.SECURE_SESSION_TOKEN_KEY, loginResponse.SessionToken);

                await GetCustomerDetails(loginResponse);
            }
            else if (serviceHelperResponseModel.HelperResponseState == NORROVIO.Utilities.ServiceResponseState.Fail)
            {
                // A failed refresh shows the server's error message, and its notifier leads to the
                // offline handling.
                IsBusy = false;
                apiResponse = serviceHelperResponseModel.HelperFailureObject;
                await PopupHelper.ValidateAlertPopup(apiResponse.ErrorMessage, AppMessages.OK_CAPS, LoginPinCommand, AppMessages.TRY_AGAIN, null, null, AppMessages.OTHER_EXCEPTION_TAPPED, null, null, null);
            }
            else if (serviceHelperResponseModel.HelperResponseState == NORROVIO.Utilities.ServiceResponseState.None)
            {
                IsBusy = false;
                // A response in the None state gets the generic service alert wired to the base
                // class command.
                PopupHelper.ServiceNotAvailableAlert(AppResources.ServiceError, BaseViewModelCommand);
            }
        }

        /// <summary>
        /// Fetches the customer record with the new token pair, saves it, and acts on the account
        /// status. Errors and an empty list end with an alert.
        /// </summary>
        async Task GetCustomerDetails(LoginResponse loginResponse)
        {
            IsBusy = true;
            var headers = new Dictionary<string, string>();
            // The session token and resource reference go in as request headers for the customer
            // endpoint.
            headers.Add(Constants.MPP_SESSION_TOKEN, loginResponse.SessionToken);
            headers.Add(Constants.MPP_RESOURCE_REFERENCE, loginResponse.ResourceReference);
            var response = await NORROVIO.Utilities.HttpService.HttpClientGetAsync(Constants.MPP_CUSTOMER, headers, Constants.APPLICATION_JSON);
            if (response != null)
            {
                if (response.IsSuccessStatusCode)
                {
                    IsBusy = false;
                    string result = await response.Content.ReadAsStringAsync();
                    MPPCustomerModel currentCustomer = null;

                    // The body is read as a list, and only its first customer is used.
                    var customers = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<MPPCustomerModel>>(result);

                    // If the list is empty, the service-unavailable alert is shown and nothing
                    // further is read from the customer.
                    if (customers.Count > 0)
                    {
                        currentCustomer = customers.FirstOrDefault();

                        SettingHelper.RemoveSecureStore(Constants.MPP_ACCOUNT);
                        // The raw JSON is stored whole, and the client user id is saved under the
                        // key that the next PerformGetProfileSuspension reads.
                        await SettingHelper.StoreSecureStorageAsync(Constants.MPP_ACCOUNT, result);

                        SettingHelper.RemoveSecureStore(Constants.MPP_CLIENT_USER_ID_KEY);
                        await SettingHelper.StoreSecureStorageAsync(Constants.MPP_CLIENT_USER_ID_KEY, currentCustomer.MppAccountInfo.ClientUserId);
                    }
                    else
                    {
                        PopupHelper.ServiceNotAvailableAlert(AppResources.ServiceError, BaseViewModelCommand);
                        return;
                    }
                    // These steps run for any status, including ones matched by no branch below,
                    // which then end with no navigation or alert.
                    App.IsAppOffline = false;
                    SettingHelper.RemoveSecureStore(Constants.SECURE_FIRST_NAME_KEY);
                    await SettingHelper.StoreSecureStorageAsync(Constants.SECURE_FIRST_NAME_KEY, currentCustomer.MppAccountInfo.FirstName);

                    NORROVIO.Utilities.SessionManager.Instance.AccountReference = currentCustomer.MppAccountInfo.AccountReference;
                    // Status checks ignore case, so a value like "ACTIVE" matches the same as
                    // "active", depending on the constant.
                    if (string.Compare(currentCustomer.MppAccountInfo.Status, Constants.SUPPRESSION_STATUS_ACTIVE, true) == 0)
                    {
                        #region Login Successful

                        NORROVIO.Utilities.SessionManager.Instance.CustomerDetail = currentCustomer;
                        NORROVIO.Utilities.SessionManager.Instance.CustomerVehicle = currentCustomer.Vehicles;
                        SettingHelper.RemoveSecureStore(Constants.SECURE_CUSTOMER_ID_KEY);
                        await SettingHelper.StoreSecureStorageAsync(Constants.SECURE_CUSTOMER_ID_KEY, NORROVIO.Utilities.SessionManager.Instance.CustomerDetail.CustomerId);

                        // The menu state, session timer and guest flag are set only for an active
                        // account.
                        CallHomeLandingPage();
                        UpdateCustomerSession();
                        UpdateMenuItems();
                        IsBusy = true;
                        // IsBusy is set to true both before and after loading parking sessions, so
                        // the page stays busy up to navigation.
                        await GetParkingSessions(null, false);
                        IsBusy = true;
                        // Vehicles and favourites are read from custom parameters only when their
                        // keys are present; otherwise the earlier session values are left as they
                        // were.
                        if (currentCustomer.MppAccountInfo.CustomParameters.ContainsKey(Sybelia.Common.Service.CustomParameter.Vehicles))
                        {
                            var vehicles = NORROVIO.Utilities.Extensions.ToList(currentCustomer.MppAccountInfo.CustomParameters);
                            NORROVIO.Utilities.SessionManager.Instance.VehicleDetail = vehicles;
                        }

                        if (currentCustomer.MppAccountInfo.CustomParameters.ContainsKey(Sybelia.Common.Service.CustomParameter.LastFavourightedLocations))
                        {
                            var favorites = NORROVIO.Utilities.Extensions.GetFavorites(currentCustomer.MppAccountInfo.CustomParameters);
                            NORROVIO.Utilities.SessionManager.Instance.Favorites = favorites;

                            RefreshFavoritesInBackground();
                        }

                        // The payment flag is saved both in App state and in Preferences, so it
                        // outlasts the process; with no cards it is left unchanged.
                        if (currentCustomer.MppAccountInfo.PaymentDetails.PaymentDetails.Cards.Length > 0)
                        {
                            App.IsPaymentSetuped = true;
                            Preferences.Set(Constants.IS_PAYMENT_SETUP_FOR_ACCOUNT, true);

                            NORROVIO.Utilities.SessionManager.Instance.CardDetails = currentCustomer.MppAccountInfo.PaymentDetails.PaymentDetails.Cards;
                        }

                        NORROVIO.Utilities.Extensions.SetPreferences();
                        // Navigation priority: the QR default setting, then an active barrier
                        // session, then a PD session, then home. For example, with the QR default
                        // off, no barrier session and a PD session available, the PD session page
                        // opens.
                        if (NORROVIO.Utilities.UserPreferences.ShowQRAsDefaultPage)
                        {
                            await NavigationService.NavigateAsync(new Uri(Constants.BARRIER_SESSION_PAGE, UriKind.Relative));
                        }
                        else if (currentCustomer.IsBarrierSessionActive)
                        {
                            await NavigationService.NavigateAsync(new Uri(Constants.BARRIER_SESSION_PAGE, UriKind.Relative));
                        }
                        else if (currentCustomer.IsPDSessionAvailable)
                        {
                            await NavigationService.NavigateAsync(new Uri(Constants.PD_SESSION_PAGE, UriKind.Relative));
                        }
                        else
                        {
                            await NavigationService.NavigateAsync(new Uri(Constants.HOME_LANDING_PAGE, UriKind.Relative));
                        }

                        #endregion
                    }
                    else if (string.Compare(currentCustomer.MppAccountInfo.Status, Constants.SUPPRESSION_STATUS_CLOSED, true) == 0)
                    {
                        #region Account is closed

                        // A closed account clears user data before the alert; its notifier leads
                        // to the nudge statement page.
                        IsBusy = false;
                        ClearUserData();
                        await PopupHelper.ValidateAlertPopup(AppMessages.ACC_CLOSED_REMINDER_NOTIFIER_MESSAGE, AppMessages.OK_CAPS,
                            LoginPinCommand, AppMessages.TRY_AGAIN, null, null, AppMessages.ACC_CLOSED_ACCEPT_BUTTON_NOTIFIER);

                        #endregion
                    }
                    else
                    {
                        #region Account suspended

                        // Only an exact status match, ignoring case, shows the suspended alert;
                        // any other status gets no alert.
                        if (string.Compare(currentCustomer.MppAccountInfo.Status, Constants.SUPPRESSION_STATUS_SUSPENDED, true) == 0)
                        {
                            IsBusy = false;
                            ClearUserData();
                            await PopupHelper.ValidateAlertPopup(AppMessages.ACC_SUSPENDED_EXCEPTION_NOTIFIER_MESSAGE, AppMessages.OK_CAPS,
                            LoginPinCommand, AppMessages.TRY_AGAIN, null, null, AppMessages.ACC_SUSPENDED_EXCEPTION_NOTIFIER, null, null, null);
                        }
                        #endregion
                    }
                    currentCustomer = null;
                }
                else
                {
                    IsBusy = false;

                    if (response.Content != null && response.Content != null)
                    {
                        // On a failed status code the body is turned into a response model, and
                        // its ErrorMessage is shown, or DisplayMessage when that is empty.
                        var reponseModel = ServiceHelper.ResolveAPIResponseModel(response.Content);

                        // A case-sensitive match on the barrier-offline display text selects the
                        // barrier notifier, which posts the biometric message and closes the alert
                        // without the offline handling.
                        if (string.Compare(reponseModel.DisplayMessage, Constants.BARRIER_OFFLINE_EXCEPTION) == 0)
                        {
                            await PopupHelper.ValidateAlertPopup(string.IsNullOrEmpty(reponseModel.ErrorMessage) ? reponseModel.DisplayMessage : reponseModel.ErrorMessage, AppMessages.OK_CAPS, LoginPinCommand, AppMessages.TRY_AGAIN, null, null, AppMessages.OTHER_BARRIER_EXCEPTION_NOTIFIER, null, null, null);
                        }
                        else
                        {
                            await PopupHelper.ValidateAlertPopup(string.IsNullOrEmpty(reponseModel.ErrorMessage) ? reponseModel.DisplayMessage : reponseModel.ErrorMessage, AppMessages.OK_CAPS, LoginPinCommand, AppMessages.TRY_AGAIN, null, null, AppMessages.OTHER_EXCEPTION_TAPPED, null, null, null);

                        }
                    }
                }
            }
            else
            {
                // A null response is treated as the service being unavailable.
                IsBusy = false;
                PopupHelper.ServiceNotAvailableAlert(AppResources.ServiceError, BaseViewModelCommand);
            }
        }

        void NavigateToHomeLandingPage()
        {
            // Passes the base class's NavigationPageParameters, while the home navigation in
            // GetCustomerDetails passes none.
            NavigationService.NavigateAsync(new Uri(Constants.HOME_LANDING_PAGE, UriKind.Relative), NavigationPageParameters);
        }
        #endregion
    }
}
