/*
 * Shows an FAQ page in a web view, handing links to one fixed site, mail links and phone links to
 * the device instead of loading them inside the page, and returns to the main page on the back
 * button.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace NORROVIO.Views.Account.About
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppFaq : ContentPage
    {
        public AppFaq()
        {
            InitializeComponent();
            wvAppFaq.Navigating += WvAppFaq_Navigating;
        }

        private void WvAppFaq_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The prefix checks ignore case; any other URL falls through and the web view loads it
            // normally.
            if (e.Url.StartsWith("https://www.carrier.example", System.StringComparison.OrdinalIgnoreCase)
                || e.Url.StartsWith("mailto:", System.StringComparison.OrdinalIgnoreCase)
                || e.Url.StartsWith("tel:", System.StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    Device.OpenUri(new Uri(e.Url));
                }
                catch (Exception)
                {
                }
                // Cancelling keeps the web view on the FAQ even when opening the link externally
                // failed and the exception was swallowed.
                e.Cancel = true;
                return;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            App.masterMenuState = "AppTabbedPage";
            (BindingContext as ViewModels.BaseViewModel).NavigateBackToMainPage(null);
            // Returning true stops the default back handling.
            return true;
        }
    }
}
