/*
 * Shows the privacy policy as HTML in a web view bound to HtmlSource. On navigation it reads the
 * cached preference value when the key exists. Otherwise it fetches the content from the service
 * and caches it on success. Failures show popups: a validation alert closed through
 * PrivacyPolicyCommnad, a service-unavailable alert, or an internet-connection alert when offline.
 * Whatever string results, possibly empty, is wrapped in a new HtmlWebViewSource.
 */
using System.Threading.Tasks;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using NORROVIO.Validators.Static;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NORROVIO.ViewModels.Account.About
{
    public class PrivacyPolicyViewModel : BaseViewModel
    {
        private HtmlWebViewSource htmlSource;

        public HtmlWebViewSource HtmlSource
        {
            get { return htmlSource; }

            // A fresh source object plus the change notification is what makes a bound web view
            // reload its content.
            set
            {
                htmlSource = value;
                RaisePropertyChanged(nameof(HtmlSource));
            }
        }

        #region - Commands -

        public Command PrivacyPolicyCommnad { get; set; }

        #endregion Commands

        public PrivacyPolicyViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The string parameter lets exceuteCommand tell the popup's close action apart from
            // other values.
            PrivacyPolicyCommnad = new Command<string>(exceuteCommand);
        }

        private void exceuteCommand(string parameter)
        {
            // Only the value that getPrivacyPolicyString passes to the failure popup as its action
            // parameter closes the alert; any other parameter is ignored.
            if (parameter == uz.afg.jz())
            {
                CloseValidatorAlert();
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            var privacyPolicyString = string.Empty;
            // When a cached entry exists, no network call is made, so the cached text is shown
            // until BackgroundStaticDataWorker.updatePrivacyPolicyDetail or a fetch replaces it.
            if (Preferences.ContainsKey(uz.afg.pM()))
            {
                privacyPolicyString = Preferences.Get(uz.afg.pM(), string.Empty);
            }
            else
            {
                privacyPolicyString = await getPrivacyPolicyString();
                // An empty result means the fetch failed or the device was offline, so the cache
                // is checked again in case the key was written during the await.
                if (string.IsNullOrEmpty(privacyPolicyString) && Preferences.ContainsKey(uz.afg.pM()))
                {
                    privacyPolicyString = Preferences.Get(uz.afg.pM(), string.Empty);
                }
            }
            // This also runs with an empty string, which leaves the web view with a blank page.
            privacyPolicyStringUpdation(privacyPolicyString);
        }

        private void privacyPolicyStringUpdation(string privacyPolicyString)
        {
            HtmlSource = new HtmlWebViewSource
            {
                Html = privacyPolicyString
            };
        }

        private async Task<string> getPrivacyPolicyString()
        {
            var privacyPolicyString = string.Empty;
            if (SettingHelper.IsConnected())
            {
                // IsBusy is set only on the connected path, and each handled response state clears
                // it.
                this.IsBusy = true;
                var result = await ServiceHelper.getAboutUsDetailAsync(uz.afg.pN());
                if (result.HelperResponseState == ServiceResponseState.Success)
                {
                    privacyPolicyString = (string)result.HelperSuccessObject;
                    // Caching here lets the next navigation take the cached branch without a
                    // network request.
                    if (Preferences.ContainsKey(uz.afg.pM()))
                    {
                        Preferences.Remove(uz.afg.pM());
                    }
                    Preferences.Set(uz.afg.pM(), privacyPolicyString);
                    this.IsBusy = false;
                }
                else if (result.HelperResponseState == ServiceResponseState.Fail)
                {
                    restrictServiceFailure = result.HelperFailureObject;
                    // A non-empty ErrorMessage is preferred over DisplayMessage; uz.afg.jz() is
                    // the parameter that PrivacyPolicyCommnad checks to close this alert.
                    await PopupHelper.ValidateAlertPopup(!string.IsNullOrEmpty(restrictServiceFailure.ErrorMessage) ? restrictServiceFailure.ErrorMessage : restrictServiceFailure.DisplayMessage,
                                        uz.afg.pK(), PrivacyPolicyCommnad, uz.afg.HQ(), null, null, uz.afg.jz(), null, null, null, null, null, null, null, false, uz.afg.mQ());
                    this.IsBusy = false;
                }
                else if (result.HelperResponseState == ServiceResponseState.None)
                {
                    PopupHelper.ServiceNotAvailableAlert(uz.afg.kV(), BaseViewModelCommand);
                    this.IsBusy = false;
                }
            }
            else
            {
                PopupHelper.InternetConnectionAlert(uz.afg.kV(), BaseViewModelCommand);
            }
            // Every path other than Success returns an empty string.
            return privacyPolicyString;
        }
    }
}
