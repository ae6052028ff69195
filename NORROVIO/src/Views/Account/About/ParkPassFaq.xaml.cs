/*
 * Keeps social-site links out of the page's web view by handing them to the device, and makes the
 * back button reset the menu state and return to the main page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Account.About
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkPassFaq : ContentPage
    {
        public ParkPassFaq()
        {
            InitializeComponent();

            wvParkPassFaq.Navigating += WvParkPassFaq_Navigating;
        }

        void WvParkPassFaq_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The prefix match ignores case, so deeper links on these sites are caught too.
            if (e.Url.StartsWith(Constants.TwitterLink, StringComparison.OrdinalIgnoreCase)
                || e.Url.StartsWith(Constants.FacebookLink, StringComparison.OrdinalIgnoreCase)
                || e.Url.StartsWith(Constants.TikTokLink, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    Device.OpenUri(new Uri(e.Url));
                }
                catch (Exception)
                {

                }
                // This is cancelled even if opening failed, so these pages never load in the web
                // view.
                e.Cancel = true;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            App.masterMenuState = Constants.ForYouMasterMenu;
            (BindingContext as ViewModels.BaseViewModel).NavigateBackToMainPage(null);
            // Returning true stops the default back navigation.
            return true;
        }
    }
}
