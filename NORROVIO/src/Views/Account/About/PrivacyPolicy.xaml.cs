/*
 * Shows a privacy policy in a web view, passes mailto, tel and skype links to the device instead
 * of loading them, and on back press resets the menu state and returns to the main page.
 */
using System;
using NORROVIO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Account.About
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicy : ContentPage
    {
        public PrivacyPolicy()
        {
            InitializeComponent();
            // The web view exists only after InitializeComponent, so the handler is attached here.
            wvPrivacyPolicy.Navigating += OnWebViewNavigating;
        }

        void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) || e.Url.StartsWith("tel:", StringComparison.OrdinalIgnoreCase) || e.Url.StartsWith("skype:", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    Device.OpenUri(new System.Uri(e.Url));
                }
                catch (Exception)
                {
                }
                // Cancelled even when opening fails, so the web view never loads these schemes
                // itself.
                e.Cancel = true;
            }
        }
        protected override bool OnBackButtonPressed()
        {
            App.masterMenuState = "home";
            (BindingContext as BaseViewModel).NavigateBackToMainPage();
            // Returning true stops the default back navigation from also running.
            return true;
        }
    }
}
