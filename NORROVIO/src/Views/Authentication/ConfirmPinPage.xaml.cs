/*
 * Code-behind for a PIN confirmation screen: it focuses the PIN control when shown, passes the
 * entered PIN to the bound ConfirmPinPageViewModel for checking, and intercepts the back button
 * while certain popups are open. BindingContext must be that view model, or the casts yield null
 * and the calls throw.
 */
using NORROVIO.Controls;
using NORROVIO.Helper;
using NORROVIO.ViewModels.Authentication;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPinPage : ContentPage
    {
        public ConfirmPinPage()
        {
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focus is set on every appearance, so input reopens when the page comes back into
            // view.
            confirmPinCtrl.SetFocus();
        }

        private async void ConfirmPinCtrl_Completed(object sender, EventArgs e)
        {
            // After a failed check, the header text changes and the entered digits are cleared for
            // a retry. A passing PIN leaves the page untouched here.
            if (!await (BindingContext as ConfirmPinPageViewModel).ValidateSetupPin(confirmPinCtrl.Pin))
            {
                ConfirmPinHeader.Text = Constants.ValidatingSetupPinHeader;
                confirmPinCtrl.ResetPin();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (PopupHelper.validateAlertPopup != null)
            {
                (BindingContext as ConfirmPinPageViewModel).NavigateBackToSetupPin();
                // Returning true consumes the back press, so the platform does not pop the page
                // itself.
                return true;
            }
            else if (PopupHelper.registerSuccessPopup != null)
            {
                // Back is swallowed entirely while the success popup is showing.
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
