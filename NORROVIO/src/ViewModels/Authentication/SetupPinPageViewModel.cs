using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;
using System.Timers;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;

namespace NORROVIO.ViewModels.Authentication
{
    /// <summary>
    /// Setup Pin Page ViewModel
    /// </summary>
    public class SetupPinPageViewModel : BaseViewModel
    {
        #region Declarations

        #endregion

        #region Properties

        /// <summary>
        /// Created anew each time the success alert opens; the close action and the elapsed handler
        /// both dispose it, so whichever runs first ends the countdown.
        /// </summary>
        private Timer successMessageDisposeTimer;

        public Command SetupPinCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Setup Pin Page ViewModel constructor
        /// </summary>
        /// <param name="navigationService"></param>
        public SetupPinPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The command takes a string parameter and routes it, so one command serves the next
            // button and the alert's close button.
            SetupPinCommand = new Command<string>(SetUpPinCommand);
        }

        #endregion

        #region Command's Helper Methods

        /// <summary>
        /// This function will execute the command for next and close button
        /// action will either be done calling functions of Next/Close Button
        /// according to parameter.
        /// </summary>
        /// <param name="param">action to be executed</param>
        private void SetUpPinCommand(string param)
        {
            // Only two parameter values are handled; any other string is ignored without error.
            if (param == AppResources.NextAction)
            {
                NextButtonTapped();
                return;
            }

            // A manual close disposes the timer first so the elapsed handler cannot navigate a
            // second time after the user has already closed the alert.
            if (param == AppResources.CloseSuccessMessage)
            {

                //Disposing timer
                if (successMessageDisposeTimer != null)
                    successMessageDisposeTimer.Dispose();

                // Runs the same hide-and-navigate path the timer would, so a manual close and an
                // automatic close end in the same place.
                AutoHideSuccessMessage();
            }
        }
        #endregion

        #region Navigation Methods
        /// <summary>
        /// Performs navigation and parameter checking when page navigation is 
        /// being done away from this view.
        /// </summary>
        /// <param name="parameters">navigation parameters</param>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }
        #endregion

        #region Validation
        /// <summary>
        /// Performs validation checks on the setup pin text and navigates
        /// to the confirmation page once the pin is complete.
        /// </summary>
        public void ValidateSetupPin(string setupPin)
        {

            // Navigation happens only at exactly four characters; shorter input does nothing, and
            // a null pin would throw here.
            if (setupPin.Length == 4)
            {
                NavigationPageParameters = new NavigationParameters();
                // The chosen pin travels to the confirmation page as a navigation parameter under
                // this key.
                NavigationPageParameters.Add(AppResources.NavigationSetupPin, setupPin);
                NavigationService.NavigateAsync(AppResources.CONFIRM_SETUP_PIN, NavigationPageParameters);
            }
        }
        #endregion

        #region Display Messages
        /// <summary>
        /// This function will display the registeration alert message
        /// </summary>
        /// <returns>response after awaiting alert</returns>
        private async Task SuccessAlert()
        {
            //start the success message disposing timer
            StartTimerToHideSuccessMessageAlert();

            // The pin shown in the alert is read back from secure storage, not taken from the
            // entry, so it reflects whatever was last saved there.
            var pin = await SettingHelper.GetSecureStorageValue(AppResources.SetupPin);
            string welcome = AppResources.Welcome;
            string registerationSuccessMessageBody = AppResources.RegisterationSuccessMessageBody;
            string customerPin = string.Format(AppResources.CustomerPin, pin);

            await PopupHelper.ResisterSuccessAlert(welcome, registerationSuccessMessageBody, SetupPinCommand, AppResources.CloseSuccessMessage, customerPin, false, AppResources.AnimationSuccessUrl);
        }
        #endregion

        #region Navigation

        /// <summary>
        /// This function will display the registration success alert on the button action.
        /// </summary>
        private async void NextButtonTapped()
        {
            // async void because it is called from a command; exceptions from the alert are not
            // observed by the caller.
            await SuccessAlert();
        }
        #endregion

        #region Timer To Hide Success Alert
        private void StartTimerToHideSuccessMessageAlert()
        {
            if (successMessageDisposeTimer != null)
                successMessageDisposeTimer.Dispose();
            successMessageDisposeTimer = new Timer();
            // The alert closes itself and moves on after 3000 ms, that is three seconds, unless
            // the user closes it sooner.
            successMessageDisposeTimer.Interval = AppConstants.SUCCESS_MESSAGE_TIMER_INTERVAL; // In Milliseconds
            successMessageDisposeTimer.Elapsed += AutoHideSuccessMessage;
            successMessageDisposeTimer.Start();
        }
        private void AutoHideSuccessMessage()
        {
            // The timer fires on a thread-pool thread, so popup and navigation work is marshalled
            // onto the UI thread.
            Device.BeginInvokeOnMainThread(HideSuccessMessageAlert);
        }
        
        /// <summary>
        /// This function will hide the alert of success and advance with the flow according to application requirement
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void AutoHideSuccessMessage(object source, ElapsedEventArgs e)
        {
            // Disposing inside the handler makes the timer fire only once instead of every three
            // seconds.
            if (successMessageDisposeTimer != null)
            {
                successMessageDisposeTimer.Dispose();
                AutoHideSuccessMessage();
            }
        }

        /// <summary>
        /// This function will hide the alert of success and advance with the flow according to application requirement
        /// </summary>
        private void HideSuccessMessageAlert()
        {
            //Pop up Auth Page       
            PopupHelper.CloseRegisterSuccessAlert();
            // With the QR-as-default preference on, the product listing page opens; otherwise the
            // QR code page opens.
            if (UserPreferences.ShowQRAsDefaultPage)
            {
                NavigationService.NavigateAsync(new Uri(AppResources.ProductListingPage, UriKind.Absolute));
            }
            else
            {
                NavigationService.NavigateAsync(new Uri(AppResources.QrCodePage, UriKind.Absolute));
            }

        }
        #endregion
    }
}
