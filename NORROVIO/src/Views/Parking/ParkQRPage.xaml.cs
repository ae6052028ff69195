/*
 * Code-behind for a parking QR page that hands stored brightness to the platform brightness
 * service on appearing and disappearing, and takes over the hardware back button. The saved
 * brightness object lives in SessionManager and is flagged QRPage true or false before each
 * SetBrightness call.
 */
using NORROVIO.ViewModels.Parking;
using NORROVIO.Helper;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NORROVIO.ViewModels;
using NORROVIO.Utilities;

namespace NORROVIO.Views.Parking
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ParkQRPage : ContentPage
	{
		private ParkQRPageViewModel viewModel;

		public ParkQRPage ()
		{
			InitializeComponent ();
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// The cast yields null if BindingContext is not a ParkQRPageViewModel.
			viewModel = BindingContext as ParkQRPageViewModel;

			// When nothing is stored yet, current brightness is only captured, not changed.
			if (SessionManager.Instance.ResetQRPageBrightness != null) {
				SessionManager.Instance.ResetQRPageBrightness.QRPage = true;
				DependencyService.Get<NORROVIO.Services.IBrightnessService> ().SetBrightness (SessionManager.Instance.ResetQRPageBrightness);
			} else 
				SessionManager.Instance.ResetQRPageBrightness = DependencyService.Get<NORROVIO.Services.IBrightnessService> ().GetBrightness ();
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();

			// Skipped if no brightness was ever captured.
			if (SessionManager.Instance.ResetQRPageBrightness != null) {
				SessionManager.Instance.ResetQRPageBrightness.QRPage = false;
				DependencyService.Get<NORROVIO.Services.IBrightnessService> ().SetBrightness (SessionManager.Instance.ResetQRPageBrightness);
			}
		}

		protected override bool OnBackButtonPressed ()
		{
			// Both branches return true, so the press is never passed to the base page.
			if (PopupHelper.validateAlertPopup != null) {
				viewModel.CloseValidatorAlert ();
				return true;
			}

			App.masterMenuState = CONST.PARK_PAGE;
			(BindingContext as BaseViewModel).NavigateBackToMainPage ();
			return true;
		}
	}
}
