/*
 * Code-behind for the password change page that caches its ChangePasswordPageViewModel and
 * overrides the hardware back button. An open validation popup is closed first. Outside the
 * reset-password flow, the back press clears the master menu state and returns to the main page.
 * Otherwise normal back navigation runs.
 */
using NORROVIO.Controls;
using NORROVIO.Helper;
using NORROVIO.Localization;
using NORROVIO.Resources;
using NORROVIO.ViewModels;
using NORROVIO.ViewModels.Account.Personal;
using NORROVIO.Views.BasePages;
using Prism.Navigation;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Account.Personal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        /// <summary>
        /// Filled from BindingContext when the page appears and again on back press if still unset.
        /// </summary>
        private ChangePasswordPageViewModel viewModel;

        public ChangePasswordPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            viewModel = BindingContext as ChangePasswordPageViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            if (viewModel == null)
            {
                viewModel = BindingContext as ChangePasswordPageViewModel;
            }

            // Returning true here makes the back press only close the popup while the page stays
            // open.
            if (PopupHelper.validateAlertPopup != null)
            {
                PopupHelper.CloseValidateAlertPopup();
                return true;
            }

            // Returning true after navigating keeps the default back handling from also running.
            if (!viewModel.IsResetPassword)
            {
                App.masterMenuState = MasterMenuState.None;
                (BindingContext as BaseViewModel).NavigateBackToMainPage();
                return true;
            }
            // Reached only in the reset-password flow, which uses the default back behavior.
            return base.OnBackButtonPressed();
        }
    }
}
