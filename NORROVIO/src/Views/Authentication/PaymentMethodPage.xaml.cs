/*
 * Passes data from the payment web view to the page's view model, and sends the hardware back
 * button to the view model. The web view's registered action broadcasts the data through
 * MessagingCenter. The subscription that hands it to the view model exists only between appearing
 * and disappearing, so data sent while the page is off screen is dropped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NORROVIO.DependencyServices;
using NORROVIO.ViewModels.Authentication;
using NORROVIO.Helpers;
using NORROVIO.Helper;
using Xamarin.Essentials;
using NORROVIO.DependencyInterface;
using static NORROVIO.Helpers.AppEnums;
using NORROVIO.Controls;

namespace NORROVIO.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentMethodPage : ContentPage
    {
        /// <summary>
        /// This field is filled from BindingContext on the first back press; OnAppearing reads
        /// BindingContext into its own local variable instead.
        /// </summary>
        PaymentMethodPageViewModel viewModel;

        public PaymentMethodPage()
        {
            InitializeComponent();
            // Data from the web view reaches the view model only through the message sent in
            // CallBackFromBrowser.
            wvPaymentMethod.RegisterAction(CallBackFromBrowser);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var viewModel = BindingContext as PaymentMethodPageViewModel;
            MessagingCenter.Subscribe<string, string>(nameof(App), CommonConstant.callbackFromBrowser, (sender, arg) =>
            {
                viewModel.CallBackFromBrowser(arg);
            });
        }

        private void CallBackFromBrowser(string data)
        {
            MessagingCenter.Send<string, string>(nameof(App), CommonConstant.callbackFromBrowser, data);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing the subscription here stops a hidden page from forwarding browser data, and
            // stops a second subscription being added on the next appearance.
            MessagingCenter.Unsubscribe<string, string>(nameof(App), CommonConstant.callbackFromBrowser);
        }

        protected override bool OnBackButtonPressed()
        {
            if (viewModel == null)
            {
                viewModel = BindingContext as PaymentMethodPageViewModel;
            }
            PopupHelper.CloseValidateAlertPopup();
            viewModel.HandleGoBack();
            // Returning true stops the platform's default back navigation, so HandleGoBack alone
            // decides what happens.
            return true;
        }
    }
}
