/*
 * Hosts a web view whose phone, mail and web links open through the device instead of inside the
 * page, and whose back button returns to the main page through the bound view model.
 */
using System;
using NORROVIO.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Account.About
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImportantInfo : ContentPage
    {
        #region -- Public constructor --

        public ImportantInfo()
        {
            InitializeComponent();
            wvImportantInfo.Navigating += WvImportantInfoNavigating;
        }

        #endregion

        void WvImportantInfoNavigating(object sender, WebNavigatingEventArgs e)
        {
            // The "http" prefix also matches "https" links, since only the start of the URL is
            // compared.
            if (e.Url.StartsWith("tel:", StringComparison.OrdinalIgnoreCase) ||
                e.Url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ||
                e.Url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    Device.OpenUri(new Uri(e.Url));
                }
                catch (Exception) { }
                // The web view's own navigation is cancelled even when opening the link failed.
                e.Cancel = true;
            }
        }

        #region -- Overrides --

        protected override bool OnBackButtonPressed()
        {
            App.masterMenuState = Constants.AccountMenuState;
            (BindingContext as BaseViewModel).NavigateBackToMainPage(null);
            // Returning true stops the default back navigation.
            return true;
        }
        #endregion
    }
}
