/*
 * Code-behind for a vehicle list page that routes hardware back presses through its view model,
 * which it reads from the binding context.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels.Parking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Parking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeVehiclePage : ContentPage
    {
        private ChangeVehiclePageViewModel viewModel;

        public ChangeVehiclePage()

        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Stays null if the binding context is not this view model type.
            viewModel = BindingContext as ChangeVehiclePageViewModel;
        }

        /// <summary>
        /// Clearing the selection keeps rows from staying highlighted and lets the same row be
        /// picked again.
        /// </summary>
        private void listViewChangeVehicle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // An open validation alert takes priority, so back closes it instead of navigating.
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }

            // Covers back presses before OnAppearing has cached the view model.
            if (viewModel == null)
            {
                this.viewModel = BindingContext as ChangeVehiclePageViewModel;
            }

            viewModel.HandleGoBack();
            // Returning true stops the default navigation, leaving it to the view model.
            return true;
        }
    }
}
