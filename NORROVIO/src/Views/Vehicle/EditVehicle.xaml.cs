/*
 * Code-behind for a vehicle edit page: it reads its view model from the binding context, focuses
 * the vehicle number entry, hands hardware back presses to the view model and reformats that
 * entry's text as it changes.
 */
using NORROVIO.Utilities;
using NORROVIO.ViewModels.Vehicle;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Vehicle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditVehicle : ContentPage
    {
        private AddEditVehicleViewModel viewModel;

        public EditVehicle()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Becomes null if the binding context is not an AddEditVehicleViewModel.
            viewModel = BindingContext as AddEditVehicleViewModel;
            entVehicleNo.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            // An open validation popup is closed first, without leaving the page.
            if (Helper.PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }
            if (viewModel == null)
            {
                viewModel = BindingContext as AddEditVehicleViewModel;
            }
            // Returning true cancels the default navigation, so the view model decides whether to
            // leave.
            viewModel.HandleGoBack();
            return true;
        }
        
        private void entVehicleNoChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            var val = e.NewTextValue;
            entry.FormatText(val);
        }       
    }
}
