/*
 * Code-behind for a duration and price list page: it takes its view model from the binding context
 * set in XAML, sends taps on disabled tariffs to a view model command, and lets the back button
 * close an open validation alert instead of leaving.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels.Parking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Parking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DurationPricePage
    {
        DurationPricePageViewModel viewModel;
        public DurationPricePage()
        {
            InitializeComponent();
            viewModel = BindingContext as DurationPricePageViewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if ((e.SelectedItem as Models.DurationModel)?.TariffDisabled == true)
                (BindingContext as DurationPricePageViewModel)?.TariffDisabledCommand.Execute(null);
            ((ListView)sender).SelectedItem = null;
        }
        protected override bool OnBackButtonPressed()
        {
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                // Returning true consumes the back press, so the page stays open while only the
                // alert closes.
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
    }
}
