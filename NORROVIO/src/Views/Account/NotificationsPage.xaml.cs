/*
 * Notifications page code-behind that caches its view model when shown and uses it to turn
 * hardware back into a return to the main page.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels.Account;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
    {
        NotificationsPageViewModel viewModel;

        public NotificationsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cached for the back handler; null if the binding context is some other type.
            viewModel = BindingContext as NotificationsPageViewModel;
        }

        /// <summary>
        /// Clearing the selection lets the same row be tapped again.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            ((ListView)sender).SelectedItem = null;
        }
        protected override bool OnBackButtonPressed()
        {
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
            }
            App.masterMenuState = MasterMenuVM.State.IDLE;
            viewModel.NavigateBackToMainPage(null);
            // Returning true cancels the default page pop, since the view model navigates instead.
            return true;
        }
    }
}
