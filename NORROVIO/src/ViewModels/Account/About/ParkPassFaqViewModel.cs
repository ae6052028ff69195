/*
 * Shows the park pass FAQ as HTML held in HtmlSource. On navigation it reads the HTML from
 * Xamarin.Essentials Preferences under AppConstants.ParkPassFAQ, or fetches it through
 * ServiceHelper.GetRemoteConfigDataAsync when no copy is stored. A successful fetch is saved under
 * the same key, so the network is used at most until one success is stored. SetParkPassFAQ wraps
 * whichever string was chosen in a new HtmlWebViewSource. On failure or no connection, a popup is
 * shown and the string stays empty.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using NORROVIO.Helper;
using NORROVIO.Utilities;
using Prism.Navigation;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Account.About
{
    public class ParkPassFaqViewModel : BaseViewModel
    {
        #region -------------------- Properties ---------------

        private HtmlWebViewSource htmlSource;
        /// <summary>
        /// Every assignment raises a change notification for HtmlSource, whether or not the value
        /// changed.
        /// </summary>
        public HtmlWebViewSource HtmlSource
        {
            get
            {
                return htmlSource;
            }
            set
            {
                htmlSource = value;
                RaisePropertyChanged("HtmlSource");
            }
        }

        /// <summary>
        /// Passed to the failure popup; the constructor wires it to ValidateAlertCommand as a
        /// Command&lt;string&gt;.
        /// </summary>
        public Command ParkPassFaqCommnad { get; set; }

        /// <summary>
        /// Written and read only in the Fail branch of CallParkPassFAQService.
        /// </summary>
        Models.APIResponseModel apiDealFailureResponse;

        #endregion

        #region -------------------- Constructor --------------

        public ParkPassFaqViewModel(INavigationService navigationService)
         : base(navigationService)
        {
            ParkPassFaqCommnad = new Command<string>((command) => ValidateAlertCommand(command));
        }

        #endregion

        #region -------------- Overrides ----------------------

        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            string response = string.Empty;

            // A stored copy short-circuits the service call, so content fetched once is shown on
            // every later visit.
            if (Preferences.ContainsKey(AppConstants.ParkPassFAQ))
            {
                response = Preferences.Get(AppConstants.ParkPassFAQ, string.Empty);
            }
            else
            {
                response = await CallParkPassFAQService();
            }

            // On an empty result a stored value is used if one exists; if none does, blank HTML is
            // shown.
            if (string.IsNullOrEmpty(response) && Preferences.ContainsKey(AppConstants.ParkPassFAQ))
            {
                response = Preferences.Get(AppConstants.ParkPassFAQ, string.Empty);
            }

            SetParkPassFAQ(response);
        }

        #endregion

        #region -------------- Commands Method ----------------

        /// <summary>
        /// Only AppConstants.OK leads to CloseValidatorAlert; AppConstants.RETRY and every other
        /// value are ignored.
        /// </summary>
        void ValidateAlertCommand(string param)
        {
            if (param == AppConstants.OK)
            {
                CloseValidatorAlert();

            }
        }

        #endregion

        #region -------------- Helpers -----------------------

        void SetParkPassFAQ(string response)
        {
            // A new HtmlWebViewSource per call guarantees the setter runs and raises its
            // notification.
            HtmlSource = new HtmlWebViewSource()
            {
                Html = response
            };
        }


        private async Task<string> CallParkPassFAQService()
        {

            string response = string.Empty;

            // No connection means an alert and an immediate empty return, with IsBusy left
            // unchanged.
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(AppConstants.INTERNET_ERROR_MESSAGE, BaseViewModelCommand);
                return response;
            }

            // IsBusy is raised only after the connection check, and each handled response state
            // lowers it again.
            IsBusy = true;
            var serviceHelperResponseModel = await ServiceHelper.GetRemoteConfigDataAsync(AppConstants.PARK_PASS_FAQ_API);

            if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                // The success object must be a string; the direct cast throws for any other type.
                response = (string)serviceHelperResponseModel.HelperSuccessObject;

                if (Preferences.ContainsKey(AppConstants.ParkPassFAQ))
                {
                    Preferences.Remove(AppConstants.ParkPassFAQ);
                }

                // This stored copy is what OnNavigatedTo reads on the next visit instead of
                // calling the service.
                Preferences.Set(AppConstants.ParkPassFAQ, response);
                IsBusy = false;

            }
            else if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                apiDealFailureResponse = serviceHelperResponseModel.HelperFailureObject;

                // When ErrorMessage is null or empty, DisplayMessage is shown; for example,
                // ErrorMessage "" with DisplayMessage "Try again" shows "Try again". The returned
                // response stays empty.
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiDealFailureResponse.ErrorMessage) ? apiDealFailureResponse.ErrorMessage : apiDealFailureResponse.DisplayMessage,
                                                    AppConstants.RETRY, ParkPassFaqCommnad, Views.AppIcons.RedBorderTickIcon, null, null, AppConstants.OK, null, null);

                IsBusy = false;

            }
            else if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                // The None state reuses the internet error text for the service-unavailable alert
                // and returns an empty string.
                PopupHelper.ServiceNotAvailableAlert(AppConstants.INTERNET_ERROR_MESSAGE, BaseViewModelCommand);

                IsBusy = false;
            }

            return response;
        }

        #endregion

    }
}
