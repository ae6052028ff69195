/*
 * Code-behind for a car park list page. It takes its view model from the binding context and
 * passes each tapped car park to that view model. The back button is handled here too: it either
 * closes an open validation alert or sets the menu state and navigates back to the main page.
 */
using NORROVIO.Helper;
using NORROVIO.Localization;
using NORROVIO.Messages;
using NORROVIO.Models;
using NORROVIO.ViewModels.Parking;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Parking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkListPage : ContentPage
    {
        ParkListPageViewModel viewModel;

        public ParkListPage()
        {
            InitializeComponent();
            viewModel = this.BindingContext == null ? null : this.BindingContext as ParkListPageViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The binding context is read again on each appearance, so a context assigned after
            // construction is picked up.
            viewModel = this.BindingContext == null ? null : this.BindingContext as ParkListPageViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // While a validation alert is open, the back press only closes it, and returning true
            // suppresses the default back navigation.
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }
            App.masterMenuState = MasterMenuState.GoBackParking;
            (this.BindingContext as ViewModels.BaseViewModel).NavigateBackToMainPage(null);
            return true;
        }

        private void lvCarParkList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if(viewModel == null)
                viewModel = this.BindingContext == null ? null : this.BindingContext as ParkListPageViewModel;

            CarParkModel cardParkItem = e.Item as CarParkModel;
            // Taps on items that are not CarParkModel are ignored.
            if (cardParkItem != null)
            {
                // The selection is stored on the view model before its handler runs.
                viewModel.SelectedParkingItem = cardParkItem;

                viewModel.HandleSelectedParkingItem(cardParkItem);
            }
        }
    }
}
