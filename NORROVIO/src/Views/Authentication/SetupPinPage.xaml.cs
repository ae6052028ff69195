/*
 * Code-behind for a PIN setup screen: each time the page appears it clears the PIN control and
 * focuses it, and on completion passes the entered PIN to the bound view model for validation.
 */
using System;
using NORROVIO.ViewModels.Authentication;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetupPinPage : ContentPage
    {
        public SetupPinPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing before focusing means every visit starts with an empty PIN.
            ResetSetupPin();
            setupPinCtrl.SetFocus();
        }

        /// <summary>
        /// Reads the control's current Pin and hands it to ValidateSetupPin on the BindingContext.
        /// </summary>
        void Handle_Completed(object sender, EventArgs e)
        {
            (BindingContext as SetupPinPageViewModel).ValidateSetupPin(setupPinCtrl.Pin);
        }

        public void ResetSetupPin()
        {
            setupPinCtrl.ResetPin();
        }
    }
}
