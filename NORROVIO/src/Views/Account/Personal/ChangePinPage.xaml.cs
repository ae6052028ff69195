/*
 * Code-behind for a PIN change page that fetches its view model when shown and sends the back
 * button either to closing an open validation popup or back to the main page. Each of the three
 * entries passes its new text to a shared character check.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NORROVIO.Statics;
using NORROVIO.Helper;
using NORROVIO.ViewModels.Account.Personal;

namespace NORROVIO.Views.Account.Personal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangePinPage : ContentPage
	{
        ChangePinPageViewModel viewModel;

		public ChangePinPage ()
		{
			InitializeComponent ();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Read on every appearance rather than in the constructor; if the binding context is
            // another type, this is null.
            viewModel = BindingContext as ChangePinPageViewModel;

        }
        protected override bool OnBackButtonPressed()
        {
            // An open validation popup takes priority, so back closes it and the page stays.
            if(PopupHelper.validateAlertPopup != null)
            {
                PopupHelper.CloseValidateAlertPopup();
                return true;
            }

            App.masterMenuState = MenuStateEnum.hide;
            (this.BindingContext as ViewModels.BaseViewModel).NavigateBackToMainPage();
            // Returning true stops the platform's default back navigation, because navigation was
            // already done explicitly above.
            return true;
        }

        private void Entry1_TextChanged(object sender, TextChangedEventArgs e)
        {
            NORROVIO.Utilities.Extensions.checkEntryCharacters(sender as Entry, e.NewTextValue);
        }

        private void Entry2_TextChanged(object sender, TextChangedEventArgs e)
        {
            NORROVIO.Utilities.Extensions.checkEntryCharacters(sender as Entry, e.NewTextValue);
        }

        private void Entry3_TextChanged(object sender, TextChangedEventArgs e)
        {
            NORROVIO.Utilities.Extensions.checkEntryCharacters(sender as Entry, e.NewTextValue);
        }
    }
}
