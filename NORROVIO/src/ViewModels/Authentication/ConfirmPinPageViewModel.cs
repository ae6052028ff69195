/*
 * Confirms a PIN the user types again against the PIN passed in on navigation, stores it, and
 * sends the user on to the next page. OnNavigatedTo captures the first PIN and resets the mismatch
 * counter. ValidateSetupPin compares the entry and, on a match, opens fingerprint setup or calls
 * CustomerExistSucess. ConfirmPinCommand is handed to the popups shown here and dispatches the
 * "yes", "okay" and "back" choices. Registered users see a success popup that a
 * System.Timers.Timer later closes, and every route onward ends in CloseFailedDialog, which
 * StartFailedTimer runs on the main thread.
 */
using System;
using System.Timers;
using NORROVIO.DB;
using NORROVIO.Helper;
using NORROVIO.Utilities;
using Plugin.Fingerprint;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using NORROVIO.Services;
using System.Threading.Tasks;
using NORROVIO.Models;
using Plugin.LatestVersion;

namespace NORROVIO.ViewModels.Authentication
{
    public class ConfirmPinPageViewModel : BaseViewModel
    {
        #region Private member
        private string confirmPinHeaderText;
        /// <summary>
        /// Created only in SuccessTimerAction and disposed either by its own Elapsed handler or by
        /// the "okay" command; the field is never cleared, so both paths may call Dispose on the
        /// same instance, which has no further effect.
        /// </summary>
        private Timer successMessageDisposeTimer;
        #endregion

        #region Public Properties
        public string ConfirmPinHeaderText
        {
            get { return confirmPinHeaderText; }
            set
            {
                confirmPinHeaderText = value;
                RaisePropertyChanged(nameof(ConfirmPinHeaderText));
            }
        }

        /// <summary>
        /// Counts mismatched attempts in ValidateSetupPin; set back to 0 on each arrival at this
        /// page and when going back to the PIN setup page.
        /// </summary>
        int ValidationCount { get; set; }

        #endregion

        #region Commands
        public Command ConfirmPinCommand { get; set; }
        #endregion

        #region SetPin properties
        /// <summary>
        /// The PIN chosen on the previous page, read in OnNavigatedTo; if that parameter is missing
        /// it stays empty, and no 4-character entry can then match.
        /// </summary>
        string setupPin { get; set; } = string.Empty;
        #endregion

        public ConfirmPinPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The command takes a string naming the chosen action; any value other than "yes",
            // "okay" or "back" is ignored by ConfirmPinCommandAction.
            ConfirmPinCommand = new Command<string>(ConfirmPinCommandAction);
            ConfirmPinHeaderText = AppResources.Confirm_Pin_Desc;
        }

        void ConfirmPinCommandAction(string type)
        {
            switch (type)
            {
                case "yes":
                    ConfirmPinValidateSuccess();
                    break;
                case "okay":
                    // Disposing a pending success timer first stops it from also running
                    // CloseFailedDialog later, after this tap has already navigated.
                    if ((successMessageDisposeTimer != null))
                    {
                        successMessageDisposeTimer.Dispose();
                    }
                    StartFailedTimer();
                    break;
                case "back":
                    NavigateBackToSetupPin();
                    break;
            }
        }
       
        /// <summary>
        /// use to navigate to setup pin page on back button tapped
        /// </summary>
        public async void NavigateBackToSetupPin()
        {
            // Closes any open mismatch popup before leaving and clears the counter, so a later
            // attempt starts from zero.
            PopupHelper.CloseValidateAlertPopup();
            ValidationCount = 0;
            await NavigationService.GoBackAsync();
        }

        void ConfirmPinValidateSuccess()
        {
            CustomerExistSucess();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            ValidationCount = 0; // reset count

            // Kept so the same parameters can be forwarded to the fingerprint setup page and the
            // home page.
            NavigationPageParameters = parameters;
            if (parameters.ContainsKey(ParameterKeys.SetupPin))
            {
                setupPin = parameters.GetValue<string>(ParameterKeys.SetupPin);
            }
        }

        #region Private and Protected Methods

        /// <summary>
        /// to validate setup pin
        /// </summary>
        /// <param name="confirmPin"></param> string
        /// <returns></returns> bool
        public async Task<bool> ValidateSetupPin(string confirmPin)
        {
            // Example with setupPin "1234": entering "1234" takes this branch. A first wrong entry
            // finds ValidationCount 0, skips both branches, raises it to 1 and returns false. A
            // second wrong entry finds 1 and shows the not-matched popup. The count is not raised
            // there, so every later mismatch shows the popup again. confirmPin must not be null,
            // because its Length is read first.
            if (confirmPin.Length == 4 && setupPin.Equals(confirmPin))
            {
                // First-time setup is marked done and the PIN is stored before any navigation, so
                // both are saved whichever route follows.
                Preferences.Set(DbKeys.IsFirstTime, true);
                App.IsFirstTimeUser = false;
                await SecureStorage.SetAsync(DbKeys.IsUserPressedBack, false.ToString());
                await SettingHelper.StoreSecureStorageAsync(DbKeys.SetupPin, confirmPin);

                // Check if fingerprint is available to the device or not
                bool isFingerprintAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);
                // On Android the plugin's availability check is enough; other platforms also need
                // IBiometricTypeService.IsFingerPrintAvailable to return true, or the user goes on
                // as if already logged in.
                if (isFingerprintAvailable && 
                    (Device.RuntimePlatform == Device.Android 
                    || DependencyService.Get<IBiometricTypeService>().IsFingerPrintAvailable()))
                {
                    await NavigationService.NavigateAsync(new Uri(NavigationConstants.SetupFingerPrintVCRelativePath, UriKind.Relative), NavigationPageParameters);
                }
                else
                {
                    // Logged in 
                    CustomerExistSucess();
                }
                return true;
            }
            else if (ValidationCount == 1)
            {
                await PopupHelper.ValidateAlertPopup(
                    AppConstants.Confirm_Pin_Not_Matched_Error, AppConstants.Okay,
                    ConfirmPinCommand, AppConstants.Close, null, null, NavigationConstants.BackText, null, null, 
                    AppConstants.Once_More);
                // Returns true even though the PIN did not match; false comes back only for the
                // first mismatch.
                return true;
            }
            ValidationCount++;
            return false;
        }

        private async void CustomerExistSucess()
        {
            App.IsGuestUser = false;
            // Only users coming from registration see the success popup; everyone else goes on at
            // once through StartFailedTimer.
            if (App.IsFromRegister || App.IsGuestPostRegisteration)
            {
                // The timer starts before the popup is awaited, so the automatic close and
                // navigation happen even if the popup is never tapped.
                SuccessTimerAction();
                string email = await SettingHelper.GetSecureStorageValue(DbKeys.Username);
                await PopupHelper.ResisterSuccessAlert(AppConstants.RegisterSuccessTitle,
                    AppConstants.RegisterSuccessMessage, ConfirmPinCommand, NavigationConstants.OkText,
                    string.Format(AppConstants.RegisterSuccessSubText, email), false);
            }
            else
            {
                StartFailedTimer();
            }
        }

        /// <summary>
        /// timer used to navigate on home page after 3 second
        /// </summary>
        void SuccessTimerAction()
        {
            // Elapsed fires on a thread-pool thread, which is why CloseSuccessDialog goes through
            // StartFailedTimer to reach the main thread.
            successMessageDisposeTimer = new System.Timers.Timer();
            successMessageDisposeTimer.Interval = AppConstants.SUCCESS_MESSAGE_TIMER_INTERVAL;
            successMessageDisposeTimer.Elapsed += CloseSuccessDialog;
            successMessageDisposeTimer.Start();
        }

        /// <summary>
        /// to close the success popup and navigate on the main thread
        /// </summary>
        void StartFailedTimer()
        {
            // Queues CloseFailedDialog on the UI thread and returns at once, so it can be called
            // from the timer's background thread.
            Device.BeginInvokeOnMainThread(CloseFailedDialog);
        }

        /// <summary>
        /// timeron callback method
        /// </summary>
        /// <param name="sender"></param> object
        /// <param name="e"></param> ElapsedEventArgs
        void CloseSuccessDialog(object sender, ElapsedEventArgs e)
        {
            if ((successMessageDisposeTimer != null))
            {
                // Disposing inside the first Elapsed call stops the timer's default auto-reset
                // from firing again and navigating a second time.
                successMessageDisposeTimer.Dispose();
                StartFailedTimer();
            }
        }

        /// <summary>
        /// close the register success popup and navigate to the next page
        /// </summary>
        void CloseFailedDialog()
        {
            PopupHelper.CloseRegisterSuccessAlert();
            // Destination order: an active barrier session comes first, then an available PD
            // session, then home. Only the home navigation carries NavigationPageParameters, and
            // none of these navigations are awaited.
            if (SessionManager.Instance.CustomerDetail.IsBarrierSessionActive)
            {
                NavigationService.NavigateAsync(new Uri(NavigationConstants.BarrierCheckInOutVCRelativePath, UriKind.Relative));
            }
            else if (SessionManager.Instance.CustomerDetail.IsPDSessionAvailable)
            {
                NavigationService.NavigateAsync(new Uri(NavigationConstants.PayNOWAuthorisationVCRelativePath, UriKind.Relative));
            }
            else
            {
                NavigationService.NavigateAsync(new Uri(NavigationConstants.HomeVCRelativePath, UriKind.Relative), NavigationPageParameters);
            }
        }
        #endregion
    }
}
