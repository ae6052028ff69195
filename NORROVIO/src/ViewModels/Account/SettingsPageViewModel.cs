/*
 * Exposes one user setting, whether the QR page is shown by default, as a bindable property that
 * writes through to Settings on every change. Its starting value is read from UserPreferences when
 * the view model is created. The command handler recognises Save and Cancel but takes no action
 * for either.
 */
using NORROVIO.DB;
using NORROVIO.CustomControls;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Resources;
using NORROVIO.Utilities;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Settings = NORROVIO.Utilities.Settings;

namespace NORROVIO.ViewModels.Account
{
    public class SettingsPageViewModel : BaseViewModel
    {
        #region Private Properties

        /// <summary>
        /// Read once per instance, when the field initializer runs.
        /// </summary>
        bool showQRAsDefault = UserPreferences.ShowQRAsDefaultPage;

        #endregion

        #region Public Properties

        public bool ShowQRAsDefault
        {
            get { return showQRAsDefault; }
            set
            {
                // The chained assignment stores the value in both the field and Settings before
                // notifying, so there is no separate save step.
                Settings.ShowQRAsDefaultPage = showQRAsDefault = value;
                RaisePropertyChanged(nameof(ShowQRAsDefault));
            }
        }

        public Command<string> SettingsPageCommand { get; set; }


        #endregion

        #region Constructor

        public SettingsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            SettingsPageCommand = new Command<string>(SettingsPageCommandTapped);
        }

        #endregion

        #region Public Methods


        void SettingsPageCommandTapped(string param)
        {
            switch (param)
            {
                case AppResources.Save:
                    break;
                case AppResources.Cancel:
                    break;
            }
        }


        #endregion

    }
}
