/*
 * Code-behind for a Xamarin.Forms page that routes the hardware back button to its view model. A
 * back press closes an open validation alert if there is one, and otherwise hands navigation to
 * the view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static NORROVIO.Constants;
using NORROVIO.Helper;
using NORROVIO.Models;
//using StatusCode = NORROVIO.Constants.StatusCode;
using NORROVIO.Dependency;
using NORROVIO.Interfaces.Base;
using NORROVIO.Interfaces.Account;
using NORROVIO.CustomException;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using NORROVIO.ServicesManager;

namespace NORROVIO.Views.Account.PaymentDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaverIDPage : ContentPage
    {
        /// <summary>
        /// Cached view model, filled in the constructor and again on a back press if still null.
        /// </summary>
        NORROVIO.ViewModels.Account.PaymentDetail.SaverIDPageViewModel viewModel;

        public SaverIDPage()
        {
            InitializeComponent();
            // Set from the BindingContext assigned in XAML; null when that context is missing or
            // of another type, so OnBackButtonPressed reads it again before any use.
            viewModel = (BindingContext as ViewModels.Account.PaymentDetail.SaverIDPageViewModel);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Returns true on every path, so the platform's default back navigation never runs and the
        /// view model decides what happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (viewModel == null)
                viewModel = (BindingContext as ViewModels.Account.PaymentDetail.SaverIDPageViewModel);
            // A non-null shared alert reference means a popup is showing. One press only closes
            // it, leaving the page in place.
            if (PopupHelper.validateAlertPopup != null)
            {
                viewModel.CloseValidatorAlert();
                return true;
            }
            viewModel.HandleGoBackButton();
            return true;
        }

        private void Grid_Focused(object sender, FocusEventArgs e)
        {

        }
    }
}
