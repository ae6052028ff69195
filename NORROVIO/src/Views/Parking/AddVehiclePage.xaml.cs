/*
 * Takes its view model from BindingContext when shown, formats entry text as it changes, and sends
 * the hardware back button to the view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NORROVIO.ViewModels.Parking;
using NORROVIO.Helper;
using NORROVIO.Utilities;

namespace NORROVIO.Views.Parking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddVehiclePage : ContentPage
    {
        AddVehiclePageViewModel viewModel;

        public AddVehiclePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast yields null if BindingContext is not this view model type.
            viewModel = BindingContext as AddVehiclePageViewModel;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            (sender as Entry).FormatText(e.NewTextValue);
        }

        protected override bool OnBackButtonPressed()
        {
            // While a validation popup is open, the back press only closes it.
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }

            // If the field is still null, BindingContext is read again.
            if (viewModel == null)
            {
                viewModel = BindingContext as AddVehiclePageViewModel;
            }

            viewModel.HandleGoBackButton();
            // Returning true suppresses default navigation.
            return true;
        }
    }
}
