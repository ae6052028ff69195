using System;
using NORROVIO.ViewModels.Authentication;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Authentication
{
    /// <summary>
    /// Sign-in on a later start: the fingerprint when it is set up, else the PIN.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPinPage : ContentPage
    {
        public LoginPinPage()
        {
            InitializeComponent();
        }

        async void Handle_Completed(object sender, EventArgs e)
        {
            var pin = loginPinCtrl.Pin;
            loginPinCtrl.ResetPin();
            await (BindingContext as LoginPinPageViewModel).ValidateLoginPin(pin);
        }
    }
}
