/*
 * Forwards pan gestures on favourite rows to the view model, switches the navigation icon through
 * MessagingCenter as the page appears and disappears, and sends hardware back presses through the
 * view model. Each handler takes the view model from BindingContext on first use.
 */
using Xamarin.Forms;
using NORROVIO.ViewModels;
using NORROVIO.Models;
using NORROVIO.Helper;

namespace NORROVIO.Views.Vehicle
{
	public partial class FavouritesPage : ContentPage
	{
		#region Variables
		FavouritesPageViewModel viewModel;
		#endregion
		#region Constructors
		public FavouritesPage()
		{
			InitializeComponent();
		}
		#endregion
		#region Private Voids
		void OnPanUpdated(object sender, PanUpdatedEventArgs e)
		{
			// Handle the pan
			if (viewModel == null)
			{
				viewModel = BindingContext as FavouritesPageViewModel;
			}
			// The sender's own BindingContext tells which favourite row is being swiped.
			var swipedView = (sender as View).BindingContext as ManageFavouriteModel;
			viewModel.ProcessSwiping(swipedView, e.StatusType, e.TotalX, e.TotalY);
		}
		#endregion
		#region Public Voids
		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (viewModel == null)
			{
				viewModel = BindingContext as FavouritesPageViewModel;
			}

			MessagingCenter.Send(Constants.TOGGLE_NAV_ICON, Constants.REFRESH_LOGO);
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			MessagingCenter.Send(Constants.TOGGLE_NAV_ICON, Constants.BASIC_NAV);
		}
		protected override bool OnBackButtonPressed()
		{
			if (viewModel == null)
			{
				viewModel = BindingContext as FavouritesPageViewModel;
			}

			// A true result means the view model handled the press itself, so closing the popup
			// and going back are skipped.
			if (viewModel.OnBeforeNavigatingBack())
			{
				return true;
			}

			PopupHelper.CloseValidateAlertPopup();
			viewModel.HandleGoBack();

			// Returning true in both branches stops the platform's default back navigation.
			return true;
		}
		#endregion
	}
}
