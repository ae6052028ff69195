/*
 * Drives a payment-method web page. On navigation it builds PaymentMethodUrl from a format string,
 * the customer id read from secure storage, and a source-page marker. Results from the web flow
 * arrive as strings in CallBackFromBrowser, which updates Preferences and App.IsPaymentSetuped,
 * fetches customer details, and either navigates on or shows a popup. Page taps and popup buttons
 * come in as string parameters on PaymentMethodCommand. IsCallFromParkingDetail decides how
 * SessionManager's selected card is restored or replaced.
 */
using System;
using System.Linq;
using NORROVIO.DB;
using NORROVIO.CustomControls;
using NORROVIO.Helper;
using NORROVIO.Interfaces;
using NORROVIO.Models;
using NORROVIO.Resources;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppResources = NORROVIO.Resources.AppResources;
using NORROVIO.Utilities;
using System.Threading.Tasks;

namespace NORROVIO.ViewModels.Authentication
{
    public class PaymentMethodPageViewModel : BaseViewModel
    {


        #region Constructor

        public PaymentMethodPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            PaymentMethodCommand = new Command<string>(PaymentPageTappedCommand);
        }

        #endregion

        #region Public Properties

        private string _paymentMethodUrl;
        private bool isShowSecondaryHeader;
        public string PaymentMethodUrl
        {
            get
            {
                return _paymentMethodUrl;
            }
            set
            {
                _paymentMethodUrl = value;
                RaisePropertyChanged(nameof(PaymentMethodUrl));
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
        /// <summary>
        /// Set to true only in the merge branch of OnNavigatedTo; nothing here sets it back to
        /// false.
        /// </summary>
        public bool IsCallFromParkingDetail { get; set; }
        /// <summary>
        /// Declared as Command but assigned a Command&lt;string&gt;, so the parameters passed to it
        /// must be strings.
        /// </summary>
        public Command PaymentMethodCommand { get; set; }
        #endregion

        #region NavigationAware

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The busy flag is cleared on every arrival at the page.
            this.IsBusy = false;
            // The merge screen is chosen only when NavigationParam matches
            // PaymentMethodNavigation, ignoring case. Any other value, or a missing parameter,
            // falls back to the plain payment screen.
            if (parameters.Count > 0 && parameters.ContainsKey(AppResources.NavigationParam))
            {
                var val = parameters[AppResources.NavigationParam].ToString();
                if (string.Compare(val, AppResources.PaymentMethodNavigation, true) == 0)
                {
                    // ShowPaymentMethod is async void and starts with a delay, so the two flags
                    // below are set before the URL is assigned.
                    ShowPaymentMethod(AppResources.MergeScreen);
                    IsShowSecondaryHeader = true;
                    IsCallFromParkingDetail = true;
                }
                else
                {
                    IsShowSecondaryHeader = false;
                    ShowPaymentMethod(AppResources.PaymentScreen);
                }
            }
            else
            {
                IsShowSecondaryHeader = false;
                ShowPaymentMethod(AppResources.PaymentScreen);
            }
        }



        /// <summary>
        /// Method to show payment WebView
        /// </summary>
        /// <param name="sourcePage"> Defines from which page payment method opened. To set specific header in page</param>
        private async void ShowPaymentMethod(string sourcePage)
        {
            // The caller resumes at this await, and the URL is assigned only after the 500 ms
            // delay and the storage read.
            await Task.Delay(500);
            string customerId = await SettingHelper.GetSecureStorageValue(AppResources.MppCustomerId);

            // customerId and sourcePage are format arguments 0 and 1 of the resource format
            // string.
            PaymentMethodUrl = String.Format(AppResources.PaymentMethodUrl, customerId, sourcePage);
            RaisePropertyChanged(nameof(PaymentMethodUrl));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Dispatches on the string parameter; NextScreen and ConnectPPButtonClick share one
        /// branch, and unmatched values do nothing.
        /// </summary>
        private void PaymentPageTappedCommand(string param)
        {
            switch (param)
            {
                case AppResources.NextScreen:
                case AppResources.ConnectPPButtonClick:
                    // The navigation is not awaited, so the two flag resets below run immediately.
                    NavigationService.NavigateAsync(AppResources.TermsAndConditionPageNavigation);
                    // Clears the same two payment flags that a successful callback sets to true.
                    Preferences.Set(AppResources.ChangePaymentDetail, false);
                    App.IsPaymentSetuped = false;
                    break;
                case AppResources.BtnGoBack:
                    HandleGoBack();
                    break;
                case AppResources.ShowSuccessPopup:
                    ShowSuccessPopupWithReset();
                    break;
                case AppResources.Home:
                    OnHomeButtonTapped();
                    break;
                case AppResources.powered:
                    OnPoweredLogoTapped();
                    break;
               
            }
        }

        /// <summary>
        /// Closes the alert first, then leaves the page.
        /// </summary>
        private void OnHomeButtonTapped()
        {
            CloseValidatorAlert();
            NavigationService.GoBackAsync();
            return;
        }

        /// <summary>
        /// Handles the powered button of the information popup by closing that popup.
        /// </summary>
        private void OnPoweredLogoTapped()
        {
            PopupHelper.CloseInformationPopup();
        }

        /// <summary>
        /// Targets the terms-and-conditions route, the same one as the NextScreen branch.
        /// </summary>
        void GoToHomeScreen()
        {
            NavigationService.NavigateAsync(AppResources.TermsAndConditionPageNavigation);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Goes back to previous screen
        /// </summary>
        public void HandleGoBack()
        {
            // When the page was opened through the merge path, the card chosen before leaving is
            // restored from PreviousSelectedCard.
            NavigationService.GoBackAsync();
            if (IsCallFromParkingDetail)
            {
                SessionManager.Instance.SelectedCard = SessionManager.Instance.PreviousSelectedCard;
            }
        }

        /// <summary>
        /// Compares data case-insensitively against four result markers; any other value is
        /// ignored.
        /// </summary>
        public async void CallBackFromBrowser(string data)
        {
            if (string.Compare(data, AppResources.WebTrue, true) == 0)
            {
                IsBusy = false;
                Preferences.Set(AppResources.ChangePaymentDetail, true);
                App.IsPaymentSetuped = true;
                // In this branch the returned details are not used; only the awaited call itself
                // matters before navigating.
                await GetMppCustomerDetail();
                // Runs the navigation on the UI thread.
                Device.BeginInvokeOnMainThread(GoToHomeScreen);
            }

            else if (string.Compare(data, AppResources.WebWithMerge, true) == 0)
            {
                IsBusy = false;
                Preferences.Set(AppResources.ChangePaymentDetail, true);
                App.IsPaymentSetuped = true;
                // firstName becomes null if the result or its account info is null; string.Format
                // then inserts it as an empty string.
                string firstName = (await GetMppCustomerDetail())?.MppAccountInfo?.FirstName;
                if (IsCallFromParkingDetail)
                {
                    // FirstOrDefault picks the first card, or null when CardDetails is empty.
                    SessionManager.Instance.SelectedCard = SessionManager.Instance.CardDetails.FirstOrDefault();
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    string title;
                    string body = string.Format(AppResources.WelcomeBackMessage, firstName);
                    // Guest users get a different title, and their body is replaced by
                    // loginMessage, formatted with no arguments.
                    if (App.IsGuestUser)
                    {
                        title = AppResources.PleaseMakeNoteOfMppAccountTitle;
                        body = string.Format(AppResources.loginMessage, Array.Empty<object>());
                    }
                    else
                    {
                        title = AppResources.MergeSuccessDescription;
                    }
                    // PaymentPageTappedCommand has a Home branch that closes the alert and goes
                    // back.
                    await PopupHelper.ValidateAlertPopup(title, AppResources.UpdateSucessfullTitle,
                       PaymentMethodCommand, AppResources.Ok, null, null, AppResources.Home, null, null,
                       body);
                });
            }
            else if (string.Compare(data, AppResources.WebError, true) == 0)
            {
                // An error only clears the busy flag; the payment flags are left unchanged.
                IsBusy = false;
            }
            else if (string.Compare(data, AppResources.WebSignUpTrue, true) == 0)
            {
                // A sign-up success shows the information popup without touching the payment
                // flags.
                ShowSuccessPopupWithReset();
            }
        }

        /// <summary>
        /// Shows the success popup on the UI thread, wired to PaymentMethodCommand with Ok and
        /// powered buttons; the powered branch closes it again.
        /// </summary>
        private void ShowSuccessPopupWithReset()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopupHelper.InformationPopup(AppResources.SuccessPopupMessage, PaymentMethodCommand,
          AppResources.Ok, AppResources.powered, AppResources.SuccessPopupTitle);
            });
        }
        #endregion
    }
}
