/*
 * Shows the parking sessions list, clears each row selection at once, and sends the hardware back
 * button through the view model instead of default navigation.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels.Parking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Parking
{
    /// <summary>
    /// Page to display parking sessions
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingSessionsPage : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Stays null until the first back press, when it is read from BindingContext.
        /// </summary>
        private ParkingSessionsPageViewModel viewModel;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ParkingSessionsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resetting SelectedItem lets a later tap on the same row fire again.
        /// </summary>
        private void OnParkingSessionItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        protected override bool OnBackButtonPressed()
        {
            if (viewModel == null)
            {
                viewModel = this.BindingContext as ParkingSessionsPageViewModel;
            }
            PopupHelper.CloseValidateAlertPopup();
            viewModel.HandleGoBackButton();
            // Returning true stops the platform's own back navigation.
            return true;
        }
    }
}
