/*
 * Backs a vehicle-entry page: it takes its view model from the binding context, focuses the
 * vehicle number field, and sends hardware back presses and text edits to shared helpers.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels.Vehicle;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Vehicle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddVehicle : ContentPage
    {
        AddEditVehicleViewModel viewModel;
        public AddVehicle()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel = BindingContext as AddEditVehicleViewModel;
            entVehicleNo.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            // An open validation popup is closed first, so one back press does not also leave the
            // page.
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }
            if (viewModel == null)
                viewModel = BindingContext as AddEditVehicleViewModel;
            viewModel.HandleGoBack();
            // Returning true keeps the platform from popping the page itself.
            return true;
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            NORROVIO.Utilities.Extensions.FormatText(sender as Entry, e.NewTextValue);
        }
    }
}
