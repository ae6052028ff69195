/*
 * Makes the back button dismiss any open alert, checked in a fixed order, before allowing normal
 * back navigation.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            var viewModel = base.BindingContext as LoginPageViewModel;
            // The account-closed case runs the view model's acknowledgement handler instead of
            // only closing the popup; returning true swallows the back press.
            if (viewModel.IsShownAccountClosedAlert && PopupHelper.validateAlertPopup != null)
            {
                viewModel.HandleAccountCloseOkGotIt();
                return true;
            }
            if (PopupHelper.validateAlertPopup != null)
            {
                PopupHelper.CloseValidateAlertPopup();
                return true;
            }
            // Reached only when no validation popup is open, so the view model's own alert flag is
            // cleared last.
            if ((base.BindingContext as LoginPageViewModel).IsShowAlert)
            {
                (base.BindingContext as LoginPageViewModel).IsShowAlert = false;
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
