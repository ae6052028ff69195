/*
 * Forwards a swipe gesture to its view model to post, and handles the hardware back button itself.
 * The view model is read from BindingContext when the page appears, so both handlers depend on
 * OnAppearing having run first.
 */
using System;
using NORROVIO.Controls;
using NORROVIO.Helper;
using NORROVIO.Utilities;
using NORROVIO.ViewModels.Account.PaymentDetail;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Account.PaymentDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostQRCodePage : ContentPage
    {
        PostQRCodePageViewModel viewModel;

        public PostQRCodePage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // If BindingContext is not this view model type, viewModel stays null and the handlers
            // below would throw.
            viewModel = BindingContext as PostQRCodePageViewModel;
        }
        void Handle_SwipeEnded(object sender, System.EventArgs e)
        {
            viewModel.HandleSwipetoPost();
        }

        protected override bool OnBackButtonPressed()
        {
            // While progress is shown and a validation popup is open, back is swallowed without
            // closing the popup.
            if (viewModel.IsProgress)
                if (PopupHelper.validateAlertPopup != null)
                    return true;
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }
            App.masterMenuState = MasterMenuState.QuickPayment;
            viewModel.NavigateBackToMainPage(null);
            // Returning true on every path cancels default back handling, so the page leaves only
            // through NavigateBackToMainPage.
            return true;
        }
    }
}
