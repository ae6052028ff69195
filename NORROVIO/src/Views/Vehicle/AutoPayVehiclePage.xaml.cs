/*
 * Page showing vehicles with auto-pay switches, routing the back button and switch toggles to a
 * ViewVehicleViewModel read from the binding context when the page appears.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels.Vehicle;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Vehicle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoPayVehiclePage : ContentPage
    {
        ViewVehicleViewModel viewModel;
        public AutoPayVehiclePage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-read on every appearance; stays null if the binding context is not a
            // ViewVehicleViewModel.
            viewModel = BindingContext as ViewVehicleViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // An open validation alert takes priority: back closes it instead of leaving the page.
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }
            if (viewModel == null)
                viewModel = BindingContext as ViewVehicleViewModel;
            viewModel.HandleGoBack();
            return true;
        }
        private void ItemsListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (ListView)sender;
            // Clearing the selection keeps tapped rows from staying highlighted.
            item.SelectedItem = null;
            return;
        }
        void AutoPaySwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // Reaches the row's CustomerVehicle by climbing three parents to the ViewCell, so it
            // depends on the switch's nesting depth in the XAML.
            var currentVRM = ((sender as Xamarin.Forms.Switch).Parent.Parent.Parent as Xamarin.Forms.ViewCell).BindingContext as NORROVIO.Models.CustomerVehicle;
            // A null vehicle makes this comparison false, so no command runs.
            if ((e.Value == currentVRM?.AutoPayEnabled))
            {
                viewModel.EnableAutoPayCommand.Execute(currentVRM.VRM);
            }
           
        }
    }
}
