/*
 * Shows the app FAQ as HTML by building an HtmlWebViewSource from a string. That string comes from
 * Xamarin.Essentials Preferences when a copy is stored, or otherwise from one call to
 * ServiceHelper.GetRemoteConfigDataAsync. OnNavigatedTo drives the flow: it picks the cached or
 * fetched string and hands it to SetAppFAQ, which replaces HtmlSource. A successful fetch writes
 * the HTML back under AppConstants.App_FAQ, so later visits skip the network. Failures show a
 * popup and leave the HTML empty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Prism.Navigation;
using Xamarin.Forms;
using NORROVIO.Helper;
using NORROVIO.Utilities;

namespace NORROVIO.ViewModels.Account.About
{
    public class AppFaqViewModel : BaseViewModel
    {
        #region ------------- Properties --------------------

        private HtmlWebViewSource htmlSource;
        /// <summary>
        /// Each assignment raises a change notification for HtmlSource, even when the same instance
        /// is assigned again.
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
        /// Passed to the failure popup; the constructor binds it to ValidateAlertCommand with a
        /// string parameter.
        /// </summary>
        public Command AppFaqCommnad { get; set; }

        /// <summary>
        /// Holds the failure payload of the last failed fetch; only the Fail branch of
        /// CallAppFAQService writes and reads it.
        /// </summary>
        Models.APIResponseModel apiDealFailureResponse;

        #endregion

        #region ------------- Constructor -------------------

        public AppFaqViewModel(INavigationService navigationService)
       : base(navigationService)
        {
            AppFaqCommnad = new Command<string>((command) => ValidateAlertCommand(command));
        }

        #endregion

        #region -------------- Overrides --------------------

        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            string response = string.Empty;

            // A stored copy wins outright: while the key exists, this page never calls the
            // service, so server changes are not fetched.
            if (Preferences.ContainsKey(AppConstants.App_FAQ))
            {
                response = Preferences.Get(AppConstants.App_FAQ, string.Empty);
            }
            else
            {
                response = await CallAppFAQService();
            }

            // An empty result falls back to the stored value; with nothing stored, the empty
            // string still goes on and the page gets blank HTML.
            if (string.IsNullOrEmpty(response) && Preferences.ContainsKey(AppConstants.App_FAQ))
            {
                response = Preferences.Get(AppConstants.App_FAQ, string.Empty);
            }

            SetAppFAQ(response);
        }

        #endregion

        #region --------------- Helpers ---------------------

        void SetAppFAQ(string response)
        {
            // A new instance is built on every call, so the HtmlSource setter always raises its
            // notification.
            HtmlSource = new HtmlWebViewSource()
            {
                Html = response
            };
        }

        /// <summary>
        /// Acts only on AppConstants.OK; any other value, including AppConstants.RETRY, does
        /// nothing here.
        /// </summary>
        void ValidateAlertCommand(string param)
        {
            if (param == AppConstants.OK)
            {
                CloseValidatorAlert();
            }
        }

        async Task<string> CallAppFAQService()
        {
            string response = string.Empty;

            // When offline, an alert is shown and an empty string is returned before IsBusy is
            // touched.
            if (!SettingHelper.IsConnected())
            {
                PopupHelper.InternetConnectionAlert(AppConstants.INTERNET_ERROR_MESSAGE, BaseViewModelCommand);
                return response;
            }

            IsBusy = true;
            var serviceHelperResponseModel = await ServiceHelper.GetRemoteConfigDataAsync(AppConstants.APP_FAQ_API);

            if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.Success)
            {
                // The success object is cast directly to string, so a non-string payload throws
                // here.
                response = (string)serviceHelperResponseModel.HelperSuccessObject;

                if (Preferences.ContainsKey(AppConstants.App_FAQ))
                {
                    Preferences.Remove(AppConstants.App_FAQ);
                }

                // Storing the HTML under App_FAQ is what lets OnNavigatedTo take the cached branch
                // on the next visit.
                Preferences.Set(AppConstants.App_FAQ, response);
                IsBusy = false;

            }
            else if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.Fail)
            {
                apiDealFailureResponse = serviceHelperResponseModel.HelperFailureObject;

                // ErrorMessage is preferred; for example, an empty ErrorMessage with
                // DisplayMessage "Try again" shows "Try again". The response stays empty on this
                // path.
                await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(apiDealFailureResponse.ErrorMessage) ? apiDealFailureResponse.ErrorMessage : apiDealFailureResponse.DisplayMessage,
                                                    AppConstants.RETRY, AppFaqCommnad, Views.AppIcons.RedBorderTickIcon, null, null, AppConstants.OK, null, null);

                IsBusy = false;

            }
            else if (serviceHelperResponseModel.HelperResponseState == Utilities.ServiceResponseState.None)
            {
                // For the None state, the service-unavailable alert reuses the internet error
                // text, and the empty response is returned.
                PopupHelper.ServiceNotAvailableAlert(AppConstants.INTERNET_ERROR_MESSAGE, BaseViewModelCommand);

                IsBusy = false;
            }

            return response;
        }

        #endregion

    }
}
