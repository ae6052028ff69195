/*
 * Runs the sign-in screen. It checks the email and password, posts them to the login endpoint,
 * saves the session token and resource reference, then loads the customer record and routes the
 * user by account status and PIN state. It also handles the remember-me prefill and the
 * forgot-password request. Every popup is handed LoginCommand and a string parameter, and
 * LoginNavigationCommand dispatches those strings to small handlers. Those handlers close the
 * alert, clear the password, switch to offline mode or navigate. The secure-storage keys written
 * here (remember-me values, session token, resource reference, customer details) are the state
 * shared with the rest of the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using NORROVIO.Views;

using static NORROVIO.Utilities.Constants;
using static NORROVIO.Utilities.UserPreferences;


namespace NORROVIO.ViewModels
{
    public class LoginPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the parsed error body from the last failed login post; when parsing fails it falls
        /// back to the generic error message.
        /// </summary>
        APIResponseModel error;
        string email;
        /// <summary>
        /// Bound to the email entry; the change notification lets the remember-me prefill show up
        /// on screen after it is read from secure storage.
        /// </summary>
        public string Email
        {
            get => email;
            set
            {
                email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        string password;
        /// <summary>
        /// Bound to the password entry; ClearPasswordEntry and CloseNetworkAlert reset it to an
        /// empty string so the user must retype it.
        /// </summary>
        public string Password
        {
            get => password;
            set
            {
                password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        bool isRememberMe;
        /// <summary>
        /// Its value at the moment of a successful login decides whether the typed credentials or
        /// empty strings are written to secure storage.
        /// </summary>
        public bool IsRememberMe
        {
            get => isRememberMe;
            set
            {
                isRememberMe = value;
                RaisePropertyChanged(nameof(IsRememberMe));
            }
        }

        /// <summary>
        /// Set to true on every non-success login response, before any popup is shown.
        /// </summary>
        public bool IsShownAccountClosedAlert;

        public Command LoginCommand { get; set; }

        /// <summary>
        /// Clears the offline flag and creates LoginCommand before any popup can be given it.
        /// </summary>
        public LoginPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            App.IsAppOffline = false;
            Initialization();
        }

        #region ----------- Command ---------------

        /// <summary>
        /// Prefills the form each time the page is navigated to; async void because the navigation
        /// override returns void.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            await ReadAllRememberMeCredentials();
        }

        /// <summary>
        /// Always returns true; read failures are only written to the debug output. The branch
        /// depends on whether the stored flag parses as a bool, not on its value. If "False" was
        /// stored, the saved user name and password are still loaded (empty strings after a login
        /// without remember-me) and IsRememberMe becomes false. If nothing parses, the fields are
        /// left as they are.
        /// </summary>
        async Task<bool> ReadAllRememberMeCredentials()
        {

            try
            {
                var r_isRememberMe = bool.TryParse(await SecureStorage.GetAsync(_KeyIsRemeberMe), out bool _tempIsRemberMe);
                if (r_isRememberMe == true)
                {
                    var _tmpRememberMe_uName = await SettingHelper.GetSecureStorageValue(_KeyRememberMe_UserName);
                    Email = _tmpRememberMe_uName;
                    var _tmpRememberMe_pass = await SettingHelper.GetSecureStorageValue(_KeyRememberMe_Password);
                    Password = _tmpRememberMe_pass;

                    IsRememberMe = _tempIsRemberMe;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("------------- Failed to get the value of keyismemberme");
            }
            return true;
        }



        /// <summary>
        /// Every popup action and button on this page goes through this one command, so it must
        /// exist before the first popup is raised.
        /// </summary>
        private void Initialization()
        {
            LoginCommand = new Command(LoginNavigationCommand);
        }

        /// <summary>
        /// Dispatches on the string form of the command parameter, so a parameter is required.
        /// Unknown strings fall to the default and do nothing. For example, "ClearPasswordEntry"
        /// closes the alert and empties Password, while "CallLoginService" starts the login flow.
        /// </summary>
        private void LoginNavigationCommand(object obj)
        {
            switch (obj.ToString())
            {
                // A case label must be a compile-time constant, so this resource value shares a
                // branch with "CloseValidatorAlert".
                case AppResources.CancelCommandParameter:
                case "CloseValidatorAlert":
                    CloseValidatorAlert();
                    // Only this branch also resets IsShowAlert after closing the alert.
                    IsShowAlert = false;
                    break;
                case "CallLoginService":
                    LoginWithPassword();
                    break;
                case "ViewRegisterNavigation":
                    ViewRegisterNavigation();
                    break;
                case "ForgetPasswordNavigation":
                    FogetPasswordNavigation();
                    break;
                case "CloseAccountClosedAlert":
                    HandleAccountCloseOkGotIt();
                    break;
                case "OfflineMode":
                    HandleOfflineModeFromAlert();
                    break;
                // Guest mode from this page only closes the alert, with no navigation.
                case "GuestMode":
                    CloseValidatorAlert();
                    break;
                case "CloseAccountClosedAlert-Offline":
                    HandleAccountCloseOkGotIt();
                    break;
                case "CloseValidatorAlert-Offline":
                    CloseValidatorOfflineAlert();
                    break;
                case "OfflineMode-Offline":
                    HandleOfflineModeFromOfflineAlert();
                    break;
                case "GuestMode-Offline":
                    CloseGuestModeOfflineAlert();
                    break;
                case "ClearPasswordEntry":
                    ClearPasswordEntry();
                    break;
                case "CloseValidatorAlert-NetworkAlert":
                    CloseNetworkAlert();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same steps as HandleOfflineModeFromAlert: the alert is closed first, then the base
        /// offline handling runs.
        /// </summary>
        private void HandleOfflineModeFromOfflineAlert()
        {
            CloseValidatorAlert();
            HandleOfflineApplication();
        }

        private void CloseGuestModeOfflineAlert()
        {
            CloseValidatorAlert();
        }

        private void CloseValidatorOfflineAlert()
        {
            CloseValidatorAlert();
        }

        private void ClearPasswordEntry()
        {
            CloseValidatorAlert();
            Password = string.Empty;
        }

        private void HandleOfflineModeFromAlert()
        {
            CloseValidatorAlert();
            HandleOfflineApplication();
        }

        /// <summary>
        /// Used for the network and stolen-account popups; the password is cleared so the next
        /// attempt starts from an empty entry.
        /// </summary>
        private void CloseNetworkAlert()
        {
            Password = string.Empty;
            CloseValidatorAlert();
        }

        /// <summary>
        /// Resets the guest post-registration flag so the register flow treats this as a normal
        /// sign-up.
        /// </summary>
        private void ViewRegisterNavigation()
        {
            App.IsGuestPostRegisteration = false;
            NavigationService.NavigateAsync(NavigationKeys.RegisterNavigationPath);
        }

        /// <summary>
        /// Only the email is validated, and a validation popup stops the flow. With no connection
        /// it shows the connectivity alert and makes no request. A success response counts only if
        /// it casts to ResetPasswordModel and carries a Key. Any other outcome, including a failure
        /// state, shows the generic error popup.
        /// </summary>
        private async void FogetPasswordNavigation()
        {
            if (await ValidateEmail())
            {
                if (SettingHelper.IsConnected())
                {
                    IsBusy = true;
                    var serviceResponse = await ServiceHelper.ProceedForgetPasswordService(Email);
                    ResetPasswordModel resetResponse = null;
                    if (serviceResponse.HelperResponseState == ServiceResponseState.Success)
                    {
                        resetResponse = serviceResponse.HelperSuccessObject as ResetPasswordModel;
                    }
                    if (resetResponse?.Key != null)
                    {
                        // Any earlier forgot-password key is removed before the new one is stored,
                        // so only the latest request's key stays.
                        SettingHelper.RemoveSecureStore(SecureStorageConstants.FORGOT_PASSWORD_KEY);
                        await SettingHelper.StoreSecureStorageAsync(SecureStorageConstants.FORGOT_PASSWORD_KEY, resetResponse.Key);
                        // The busy indicator is cleared before the popup is awaited so the popup
                        // is not hidden behind it.
                        IsBusy = false;
                        await PopupHelper.ValidateAlertPopup(StringResource.ForgotPasswordEmailSentText, StringResource.ForgotPasswordButtonText, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseValidatorAlert_Offline, null, null, null, null, null, null, null, false, StringResource.NetworkErrorHeader);
                    }
                    else
                    {
                        IsBusy = false;
                        await PopupHelper.ValidateAlertPopup(APIConstants.GENERIC_ERROR_MSG, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseValidatorAlert_Offline, null, null, null, null, null, null, null, false, StringResource.NetworkErrorHeader);
                    }
                }
                else
                {
                    PopupHelper.InternetConnectionAlert(APIConstants.INTERNET_CONNECTIVITY_ALERT, LoginCommand);
                }
            }
        }

        /// <summary>
        /// Public, and reached from both the "CloseAccountClosedAlert" and
        /// "CloseAccountClosedAlert-Offline" parameters. It closes the alert and sends the user to
        /// the unregistered guest home page.
        /// </summary>
        public void HandleAccountCloseOkGotIt()
        {
            CloseValidatorAlert();
            NavigationService.NavigateAsync(new System.Uri(NavigationPageConstants._UnRegisteredGuestHome, System.UriKind.Relative));
        }
        #endregion // ---------- Command ---------------

        /// <summary>
        /// Login steps in order: validate, check connectivity, post the credentials, store the
        /// remember-me data and the session, then hand off to HandleLoginResponse. A null response
        /// means no reply was obtained and shows the service-not-available alert. A non-success
        /// status shows the generic error popup with the network-alert close parameter, which also
        /// clears the password.
        /// </summary>
        private async void LoginWithPassword()
        {
            if (await CheckValidator())
            {
                // Marked as not a guest as soon as validation passes, even if the connectivity
                // check then stops the flow.
                App.IsGuestUser = false;
                LoginModel loginModel = new LoginModel();
                loginModel.Email = email;
                loginModel.Password = password;

                if (!SettingHelper.IsConnected())
                {
                    PopupHelper.InternetConnectionAlert(APIConstants.INTERNET_CONNECTIVITY_ALERT, LoginCommand);
                    return;
                }

                IsBusy = true;
                // The body is the serialized LoginModel built from the backing fields. The false
                // and null arguments are passed through to the HTTP helper together with the base
                // URL.
                var response = await NORROVIO.Utilities.HttpService.HttpClientPostAsync(APIConstants.LOGIN_API, JsonConvert.SerializeObject(loginModel), false, null, APIConstants.BASE_URL);

                if (response != null)
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // The remember-me flag is stored as "True"/"False" text, which
                        // ReadAllRememberMeCredentials later reads with bool.TryParse.
                        await SecureStorage.SetAsync(_KeyIsRemeberMe, isRememberMe.ToString());
                        if (isRememberMe)
                        {
                            await SetupAuthCredentials(email, password);
                        }
                        else
                        {
                            // Empty strings overwrite any previously remembered credentials, so
                            // the next prefill shows blank fields.
                            await SetupAuthCredentials(string.Empty, string.Empty);
                        }

                        var content = await response.Content.ReadAsStringAsync();
                        LoginResponse loginResponse = JsonConvert.DeserializeObject<LoginResponse>(content);

                        // Both session keys are removed and then rewritten, so values from an
                        // earlier session don't outlive this login.
                        SettingHelper.RemoveSecureStore(SecureStorageConstants.SESSION_RESOURCE_REFERENCE);
                        SettingHelper.RemoveSecureStore(SecureStorageConstants.SESSION_TOKEN);
                        await SettingHelper.StoreSecureStorageAsync(SecureStorageConstants.SESSION_RESOURCE_REFERENCE, loginResponse.ResourceReference);
                        await SettingHelper.StoreSecureStorageAsync(SecureStorageConstants.SESSION_TOKEN, loginResponse.SessionToken);

                        // This call needs the token and resource reference just stored in the
                        // response object; it makes the second request that loads the customer.
                        await HandleLoginResponse(loginResponse);
                        loginResponse = null;
                    }
                    else
                    {
                        IsBusy = false;

                        IsShownAccountClosedAlert = true;
                        if (response.Content != null)
                        {
                            // Reads the body synchronously. If it is not valid JSON, the catch
                            // replaces error with the generic message.
                            var readTask = response.Content.ReadAsStringAsync().Result;
                            try
                            {
                                error = JsonConvert.DeserializeObject<APIResponseModel>(readTask);
                                // A case-insensitive match on the server's login-fail text swaps
                                // it for the app's own "unable to login" wording.
                                if (string.Compare(error.ErrorMessage, StringResource.LoginFailError, true) == 0)
                                {
                                    error.ErrorMessage = StringResource.UnableToLoginText;
                                }
                            }
                            catch (Exception)
                            {
                                error = new APIResponseModel { ErrorMessage = APIConstants.GENERIC_ERROR_MSG };
                            }
                            await PopupHelper.ValidateAlertPopup(APIConstants.GENERIC_ERROR_MSG, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseValidatorAlert_NetworkAlert, null, null, StringResource.AlertIcon, null, null, null, null, false, StringResource.NetworkErrorHeader);
                        }
                    }
                    response = null;
                }
                else
                {
                    IsBusy = false;

                    // BaseViewModelCommand is passed here instead of LoginCommand, so this popup's
                    // actions are dispatched by the base view model.
                    PopupHelper.ServiceNotAvailableAlert(APIConstants.INTERNET_CONNECTIVITY_ALERT, BaseViewModelCommand);
                }
            }

        }

        /// <summary>
        /// A verified customer who signed in with a password is a registered user of this phone.
        /// </summary>
        private void HandleUserAuthenticationState()
        {
            App.IsGuestUser = false;
            App.IsFirstTimeUser = false;
        }

        /// <summary>
        /// The side menu opens on the QR page or on home, as the customer chose.
        /// </summary>
        private void HandlerMasterMenuRedirection()
        {
            App.masterMenuState = ShowQRAsDefaultPage ? MasterMenuStates.QRMenuState : NORROVIO.Constants.Resources.ResourceLiterals.MenuHome;
        }

        /// <summary>
        /// Keeps the new session alive with the refresh timer.
        /// </summary>
        private void RegisterCurrentSession()
        {
            ServiceHelper.RefreshSessionTokenTimerStart();
        }

        private async Task SetupAuthCredentials(string email, string password)
        {
            await SettingHelper.StoreSecureStorageAsync(_KeyRememberMe_UserName, email);
            await SettingHelper.StoreSecureStorageAsync(_KeyRememberMe_Password, password);
        }

        /// <summary>
        /// Calls the customer-detail API with the session token and resource reference as headers.
        /// Only the first customer in the returned list is used. Its status, compared
        /// case-insensitively, picks the path: verified completes sign-in and navigates,
        /// not-verified and closed each show their own popup, and any other status ends with no
        /// popup or navigation.
        /// </summary>
        private async Task HandleLoginResponse(LoginResponse loginResponse)
        {
            IsBusy = true;
            Dictionary<string, string> headerDictionary = new Dictionary<string, string>();
            headerDictionary.Add(Constants.HeaderSessionKey, loginResponse.SessionToken);
            headerDictionary.Add(Constants.HeaderResourceRefenceString, loginResponse.ResourceReference);

            var response = await NORROVIO.Utilities.HttpService.HttpClientGetAsync(APIConstants.LOAD_CUSTOMER_DETAIL_API, headerDictionary, APIConstants.BASE_URL);

            if (response != null)
            {
                if (response.IsSuccessStatusCode)
                {
                    // Set to the QR state first; for a verified account
                    // HandlerMasterMenuRedirection then overwrites it from the user's QR-default
                    // preference.
                    App.masterMenuState = MasterMenuStates.QRMenuState;

                    var content = await response.Content.ReadAsStringAsync();
                    List<MPPCustomerModel> customerModel = JsonConvert.DeserializeObject<List<MPPCustomerModel>>(content);

                    if (customerModel != null && customerModel.Count > 0)
                    {
                        MPPCustomerModel cModel = null;
                        if (customerModel.Count > 0)
                        {
                            cModel = customerModel.FirstOrDefault();

                            SettingHelper.RemoveSecureStore(SecureStorageConstants.SESSION_CUSTOMER_DETAILS);
                            // The full JSON array is stored as text, not only the first customer,
                            // along with that customer's client user id.
                            await SettingHelper.StoreSecureStorageAsync(SecureStorageConstants.SESSION_CUSTOMER_DETAILS, content);

                            SettingHelper.RemoveSecureStore(SecureStorageConstants.SessionCustomerId);
                            await SettingHelper.StoreSecureStorageAsync(SecureStorageConstants.SessionCustomerId, cModel.MppAccountInfo.ClientUserId);
                        }

                        // The list is known to be non-empty here, so cModel was assigned above.
                        SettingHelper.RemoveSecureStore(SecureStorageConstants.SESSION_FIRST_NAME);
                        await SettingHelper.StoreSecureStorageAsync(SecureStorageConstants.SESSION_FIRST_NAME, cModel.MppAccountInfo.FirstName);

                        // The account reference goes into the session for every status, before the
                        // status is checked.
                        SessionManager.Instance.AccountReference = cModel.MppAccountInfo.AccountReference;

                        IsBusy = false;

                        if (string.Compare(cModel.MppAccountInfo.Status, MppAccountStateConstants.MPP_VERIFIED, true) == 0)
                        {
                            SessionManager.Instance.CustomerDetail = cModel;
                            SessionManager.Instance.CustomerVehicle = cModel.Vehicles;
                            HandleUserAuthenticationState();
                            HandlerMasterMenuRedirection();
                            RegisterCurrentSession();
                            // The busy flag is raised around the parking-session fetch. It is
                            // raised again afterwards and stays raised through the storage writes
                            // and navigation that follow.
                            IsBusy = true;
                            await GetParkingSessions(LoginCommand, false);
                            IsBusy = true;
                            SettingHelper.RemoveSecureStore(SecureStorageConstants.SESSION_CUSTOMER_CONTACT_NUMBER);
                            // The value stored under the contact-number key is the customer's
                            // CustomerId.
                            await SettingHelper.StoreSecureStorageAsync(SecureStorageConstants.SESSION_CUSTOMER_CONTACT_NUMBER, SessionManager.Instance.CustomerDetail.CustomerId);
                            // Favorites are loaded only when the custom parameters contain the
                            // favorites key; otherwise the session's favorites are left untouched.
                            if (cModel.MppAccountInfo.CustomParameters.ContainsKey(Constants.Favorites))
                            {
                                var favoriteString = cModel.MppAccountInfo.CustomParameters.GetFavorites();
                                SessionManager.Instance.Favorites = favoriteString;
                                RefreshFavoritesInBackground();
                            }
                            // At least one stored card marks payment as set up, both in the App
                            // flag and in persisted preferences, and the cards are kept in the
                            // session.
                            if (cModel.MppAccountInfo.PaymentDetails.PaymentDetails.Cards.Length > 0)
                            {
                                App.IsPaymentSetuped = true;
                                Preferences.Set(_Key_IsPaymentEnabled, true);
                                SessionManager.Instance.CardDetails = cModel.MppAccountInfo.PaymentDetails.PaymentDetails.Cards;
                            }
                            Extensions.StartSyncSession();
                            var showQRAsDefaultPage = UserPreferences.ShowQRAsDefaultPage;

                            // Route for a verified user. With a PIN: an active barrier session
                            // goes to the stay page, else an available PD session goes to the QR
                            // landing page, else the QR-default preference chooses between the
                            // stay page and home-no-session. Without a PIN the user is sent to set
                            // one up. For example, HasPIN true, no barrier session, PD session
                            // available leads to the QR landing page.
                            if (App.HasPIN)
                            {
                                if (cModel.IsBarrierSessionActive)
                                {
                                    await NavigationService.NavigateAsync(new System.Uri(NavigationKeys.StayPageNavigationPath, System.UriKind.Relative));
                                }
                                else if (cModel.IsPDSessionAvailable)
                                {
                                    await NavigationService.NavigateAsync(new System.Uri(NavigationPageConstants.QRCodeLandingPage, System.UriKind.Relative));
                                }
                                else
                                {
                                    if (showQRAsDefaultPage)
                                    {
                                        await NavigationService.NavigateAsync(new System.Uri(NavigationKeys.StayPageNavigationPath, System.UriKind.Relative));
                                    }
                                    else
                                    {
                                        await NavigationService.NavigateAsync(new System.Uri(NavigationKeys.MasterHomeNoSessionPageNavigationPath, System.UriKind.Relative));
                                    }
                                }
                            }
                            else
                            {
                                // Cleared so the PIN setup page treats this as a login rather than
                                // a registration.
                                App.IsFromRegister = false;

                                await NavigationService.NavigateAsync(new System.Uri(NavigationKeys.RequirePINNavigationPath, System.UriKind.Relative));
                            }
                        }
                        else if (string.Compare(cModel.MppAccountInfo.Status, MppAccountStateConstants.MPP_NOTVERIFIED, true) == 0)
                        {
                            // Its close parameter maps to HandleAccountCloseOkGotIt, which sends
                            // the user to the unregistered guest home.
                            await PopupHelper.ValidateAlertPopup(StringResource.NotVerifiedHeader, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseAccountClosedAlert, null, null, StringResource.AlertIcon, null, null, null, null, false, StringResource.NetworkErrorHeader);
                        }
                        else if (string.Compare(cModel.MppAccountInfo.Status, MppAccountStateConstants.MPP_CLOSED, true) == 0)
                        {
                            // The closed-account popup uses the "-Offline" close parameter, which
                            // reaches the same guest-home handler.
                            await PopupHelper.ValidateAlertPopup(StringResource.ClosedHeader, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseAccountClosedAlert_Offline, null, null, null, null, null, null, null, false, StringResource.NetworkErrorHeader);
                        }

                        cModel = null;
                    }
                    else
                    {
                        // Reached when the body deserializes to null or to an empty list.
                        await PopupHelper.ValidateAlertPopup(StringResource.UnableToLoginText, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.GuestMode, null, null, StringResource.AlertIcon, null, null, null, null, false, StringResource.NetworkErrorHeader);
                    }
                }
                else
                {
                    IsBusy = false;

                    if (response.Content != null)
                    {
                        // The message shown prefers ErrorMessage and falls back to DisplayMessage
                        // when ErrorMessage is null or empty.
                        APIResponseModel errorResponse = ServiceHelper.ResolveAPIResponseModel(response.Content);
                        var message = (!string.IsNullOrEmpty(errorResponse.ErrorMessage)) ? errorResponse.ErrorMessage : errorResponse.DisplayMessage;
                        // A case-sensitive match of DisplayMessage against the stolen-user message
                        // gives a popup whose close clears the password. Any other error offers
                        // the offline-mode action.
                        if (string.Compare(errorResponse.DisplayMessage, APIConstants.USER_STOLEN_ERROR_MSG) == 0)
                        {
                            await PopupHelper.ValidateAlertPopup(message, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseValidatorAlert_NetworkAlert, null, null, null, null, null, null, null, false, StringResource.NetworkErrorHeader);
                        }
                        else
                        {
                            await PopupHelper.ValidateAlertPopup(message, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.OfflineMode, null, null, null, null, null, null, null, false, StringResource.NetworkErrorHeader);
                        }
                    }
                }
            }
            else
            {
                IsBusy = false;

                PopupHelper.ServiceNotAvailableAlert(APIConstants.INTERNET_CONNECTIVITY_ALERT, BaseViewModelCommand);
            }
        }

        /// <summary>
        /// Checks in a fixed order and stops at the first failure, so at most one popup is shown
        /// per attempt: email (through ValidateEmail), then empty password, then password format.
        /// </summary>
        private async Task<bool> CheckValidator()
        {
            if (!await ValidateEmail())
            {
                return false;
            }
            else if (string.IsNullOrEmpty(Password))
            {
                await PopupHelper.ValidateAlertPopup(StringResource.EmptyPassword, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseValidatorAlert, null, null, null, null, null, null, null, false, StringResource.NetworkErrorHeader);
                return false;
            }
            else if (!Validator.isValidPassword(Password))
            {
                await PopupHelper.ValidateAlertPopup(StringResource.InvalidPassword, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseValidatorAlert, null, null, StringResource.AlertIcon, null, null, null, null, false, StringResource.NetworkErrorHeader);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Shared by login and forgot-password. An empty or null email and a badly formed email
        /// each get their own popup and return false.
        /// </summary>
        private async Task<bool> ValidateEmail()
        {
            if (string.IsNullOrEmpty(Email))
            {
                await PopupHelper.ValidateAlertPopup(StringResource.EmailEmptyText, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseValidatorAlert, null, null, null, null, null, null, null, false, StringResource.NetworkErrorHeader);
                return false;
            }
            else if (!Validator.isValidEmail(Email))
            {
                await PopupHelper.ValidateAlertPopup(StringResource.EmailInvalidText, StringResource.CloseButton, LoginCommand, StringResource.GotItText, null, null, ApplicationCommands.CloseValidatorAlert, null, null, null, null, null, null, null, false, StringResource.NetworkErrorHeader);
                return false;
            }
            else
            {
                return true;
            }
        }

        #region ------------ Navigation Method ------------
        /// <summary>
        /// Navigates to home-no-session with the base class's NavigationPageParameters, unlike the
        /// parameterless navigations above.
        /// </summary>
        private void NavigateHomeNoSession()
        {
            NavigationService.NavigateAsync(new System.Uri(NavigationKeys.MasterHomeNoSessionPageNavigationPath, System.UriKind.Relative), NavigationPageParameters);
        }

        /// <summary>
        /// Navigates to the unregistered guest home, passing the same NavigationPageParameters.
        /// </summary>
        private void NavigateLandingPage()
        {
            NavigationService.NavigateAsync(new System.Uri(NavigationPageConstants._UnRegisteredGuestHome, System.UriKind.Relative), NavigationPageParameters);
        }

        #endregion ------------ Navigation Method ------------
    }
}
