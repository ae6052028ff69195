using NORROVIO.ViewModels;
using System.Net.Sockets;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreen : ContentPage
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Blocks the UI thread for two seconds before start-up runs.
            Thread.Sleep(2000);
            LaunchApplication();
        }
        /// <summary>
        /// Assumes the binding context is a SplashScreenViewModel; any other context makes this
        /// call fail.
        /// </summary>
        public void LaunchApplication()
        {
            (BindingContext as SplashScreenViewModel).InitApplicationPage();
        }
    }
}
