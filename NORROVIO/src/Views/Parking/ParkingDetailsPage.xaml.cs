/*
 * Code-behind for a parking details page that fetches its view model when shown, passes scroll
 * events to the view model's swipe-to-pay handling, and makes the back button close an open
 * validator alert.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels.Parking;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Parking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkingDetailsPage : ContentPage
    {
        ParkingDetailsPageViewModel viewModel;
        public ParkingDetailsPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The binding context is read on each appearance, so viewModel stays null until the
            // page first appears.
            viewModel = (BindingContext as ParkingDetailsPageViewModel);
        }
        void sv_Scrolled(object sender, EventArgs e)
        {
            viewModel.HandleSwipetoPay();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press: while in progress, an open alert stays up.
            if (viewModel.IsProgress && PopupHelper.validateAlertPopup != null)
                return true;
            else if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
