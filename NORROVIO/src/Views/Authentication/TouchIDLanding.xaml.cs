/*
 * Routes the hardware back button to whichever view-model popup is open, consuming the press, and
 * leaves the page only when none of the checked popups is showing.
 */
using NORROVIO.Helper;
using NORROVIO.ViewModels.Authentication;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TouchIDLanding : ContentPage
    {
        public TouchIDLanding()
        {
            InitializeComponent();
        }
        
        protected override bool OnBackButtonPressed()
        {
            var bindingContext = BindingContext as TouchIDLandingViewModel;
            if (bindingContext.isValidatePopupShowing && PopupHelper.validateAlertPopup!=null)
            {
                // While the validation popup is open, back runs the too-many-attempts handling
                // instead of leaving.
                bindingContext.HandleTooManyAttempt();
                return true;
            }
            
            if ((bindingContext.isInitTouchIDPopupShowing || bindingContext.isInitTouchIDSuccessPopupShowing) && PopupHelper.touchIDPopup!=null)
            {
                // Either Touch ID setup popup is closed first, then the success alert follows.
                PopupHelper.CloseTouchIDPopup();
                bindingContext.successAlert();
                return true;
            }
            
            if (bindingContext.isSuccessPopupShowing && PopupHelper.registerSuccessPopup!=null)
            {
                // The register-success popup blocks back entirely.
                return true;
            }
            // Default navigation happens only here.
            return base.OnBackButtonPressed();
        }
    }
}
