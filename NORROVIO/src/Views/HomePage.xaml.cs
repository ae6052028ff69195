/*
 * Master-detail root page that opens its drawer and toggles the swipe gesture in response to
 * MessagingCenter messages sent with a string sender, subscribing each time it appears; it also
 * tells Prism to leave the drawer closed after navigation.
 */
using System;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
 
namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : MasterDetailPage, IMasterDetailPageOptions
    {
        public HomePage() => InitializeComponent();
 
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The sender string is ignored; only the message name decides which property changes.
            MessagingCenter.Subscribe<string>(this, HomePageMaster.OpenCommand, s => IsPresented = true);
            MessagingCenter.Subscribe<string>(this, MessageService.EnableSlideGesture, s => IsGestureEnabled = true);
            MessagingCenter.Subscribe<string>(this, MessageService.DisableSlideGesture, s => IsGestureEnabled = false);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<string, string>(this, HomePageMaster.OpenCommand);
            MessagingCenter.Unsubscribe<string, string>(this, MessageService.EnableSlideGesture);
            MessagingCenter.Unsubscribe<string, string>(this, MessageService.DisableSlideGesture);
        }

        public bool IsPresentedAfterNavigation => false;
    }
}
