/*
 * Xamarin.Forms page code-behind that picks up its view model from the binding context on
 * appearing, so a hardware back press can first close an open validation alert.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NORROVIO.ViewModels.Account.Personal;
using NORROVIO.Helper;
using NORROVIO.Views.Warranty;
using NORROVIO.Views.Shipping;

namespace NORROVIO.Views.Account.Personal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditNamePage : ContentPage
    {
        private AddEditNamePageViewModel viewModel;
        public AddEditNamePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The as cast gives null for any other binding context type.
            viewModel = BindingContext as AddEditNamePageViewModel;

        }

        protected override bool OnBackButtonPressed()
        {
            if (PopupHelper.validateAlertPopup != null)
            {
                // Default back handling below still runs after closing.
                viewModel.CloseValidatorAlert();
            }
            return base.OnBackButtonPressed();
        }
    }
}
