/*
 * Shows the important-information page as HTML held in HtmlSource. OnNavigatedTo first looks for a
 * copy under AppConstants.AppImportantInformation in Xamarin.Essentials Preferences. Only when no
 * copy exists does it call CallServiceToImportantInfo, which fetches remote config data and stores
 * a successful result under that key. Either way, the chosen string goes to SetImportantInfo,
 * which wraps it in a new HtmlWebViewSource. Offline, failed or unavailable fetches show a popup
 * and produce an empty string, so the page then shows blank HTML.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using NORROVIO.Helper;
using NORROVIO.Utilities;
using Prism.Navigation;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Account.About
{
    public class ImportantInfoViewModel : BaseViewModel
    {
        #region ------ Properties --------------------------------


        private HtmlWebViewSource htmlSource;
        /// <summary>
        /// The setter raises a change notification on every assignment, so each SetImportantInfo
        /// call is announced.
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
        /// Unlike a typed command, this one takes an object parameter, which ValidateAlertCommand
        /// has to cast itself.
        /// </summary>
        public Command ImportantInfoCommnad { get; set; }

        /// <summary>
        /// Only the Fail branch of CallServiceToImportantInfo fills and reads this failure payload.
        /// </summary>
        Models.APIResponseModel apiDealFailureResponse;

        #endregion

        #region ------ Constructor -------------------------------

        public ImportantInfoViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            ImportantInfoCommnad = new Command(ValidateAlertCommand);
        }

        #endregion

        #region ------ Overrides ---------------------------------

        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            string response = string.Empty;

            // A stored entry is used as is; the service is never called while the key exists, even
            // if the stored value is empty.
            if (Preferences.ContainsKey(AppConstants.AppImportantInformation))
            {
                response = Preferences.Get(AppConstants.AppImportantInformation, string.Empty);
            }
            else
            {
                response = await CallServiceToImportantInfo();
            }

            // If the fetch gave nothing, a stored value is used instead; otherwise an empty string
            // reaches SetImportantInfo.
            if (string.IsNullOrEmpty(response) && Preferences.ContainsKey(AppConstants.AppImportantInformation))
            {
                response = Preferences.Get(AppConstants.AppImportantInformation, string.Empty);
            }

            SetImportantInfo(response);
        }

        #endregion

        #region ------ Helpers ----------------------------------

        void ValidateAlertCommand(object param)
        {
            // The as cast turns any non-string parameter into null, and null is rejected by the
            // next check.
            var currentParam = param as string;
            // Only AppConstants.OK closes the alert; for example, AppConstants.RETRY, null or a
            // number leave it open.
            if (currentParam != null && currentParam == AppConstants.OK)
            {
                CloseValidatorAlert();
            }
        }

        void SetImportantInfo(string response)
        {
            // Building a new source object each time makes the HtmlSource setter fire even for the
            // same HTML text.
            HtmlSource = new HtmlWebViewSource()
            {
                Html = response
            };
        }

        async Task<string> CallServiceToImportantInfo()
        {
            string response = string.Empty;

            // With no connection, the method returns the empty string at once and never sets
            // IsBusy.
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(AppConstants.INTERNET_ERROR_MESSAGE, BaseViewModelCommand);
                return response;
            }

            // IsBusy is set before the await, and each of the three handled states sets it back to
            // false.
            IsBusy = true;
            var serviceHelperResponseModel = await ServiceHelper.GetRemoteConfigDataAsync(AppConstants.IMPORTANT_INFORMATION_API);

            if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                // The success payload is cast straight to string; a payload of another type throws
                // at this point.
                response = (string)serviceHelperResponseModel.HelperSuccessObject;

                if (Preferences.ContainsKey(AppConstants.AppImportantInformation))
                {
                    Preferences.Remove(AppConstants.AppImportantInformation);
                }

                // Saving here makes the next OnNavigatedTo take the cached branch instead of
                // calling the service.
                Preferences.Set(AppConstants.AppImportantInformation, response);
                IsBusy = false;

            }
            else if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                apiDealFailureResponse = serviceHelperResponseModel.HelperFailureObject;

                // The message is ErrorMessage when it is non-empty, and DisplayMessage otherwise.
                // ImportantInfoCommnad goes with AppConstants.RETRY and AppConstants.OK, and the
                // returned response stays empty.
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiDealFailureResponse.ErrorMessage) ? apiDealFailureResponse.ErrorMessage : apiDealFailureResponse.DisplayMessage,
                                                   AppConstants.RETRY, ImportantInfoCommnad, Views.AppIcons.RedBorderTickIcon, null, null, AppConstants.OK, null, null);

                IsBusy = false;

            }
            else if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                // The None state shows the service-unavailable alert with the internet error text
                // and returns an empty string.
                PopupHelper.ServiceNotAvailableAlert(AppConstants.INTERNET_ERROR_MESSAGE, BaseViewModelCommand);

                IsBusy = false;
            }

            return response;
        }

        #endregion
    }
}
