/*
 * Code-behind for a vehicle page that defers back-button handling and popup closing to its view
 * model, taken from the binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NORROVIO.Translate;
using NORROVIO.Entities;
using NORROVIO.Helper;

namespace NORROVIO.Views.Vehicle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewVehicle : ContentPage
    {
        ViewModels.Vehicle.ViewVehicleViewModel viewModel = null;

        public ViewVehicle()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The view model is only read here, so it stays null until the page first appears.
            viewModel = BindingContext as ViewModels.Vehicle.ViewVehicleViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // While a validation popup is open, back closes it instead of navigating; returning
            // true stops the default back navigation.
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }
            else
            {
                // Back can arrive before OnAppearing has run, so the view model is fetched again
                // if still unset.
                if (viewModel == null) viewModel = BindingContext as ViewModels.Vehicle.ViewVehicleViewModel;
                viewModel.HandleGoBack();
                return true;
            }
        }

        /// <summary>
        /// Clearing the selection lets the same row raise ItemSelected again.
        /// </summary>
        private void listViewVehicle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
