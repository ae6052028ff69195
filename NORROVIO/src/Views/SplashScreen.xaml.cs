/*
 * After the splash page appears, it waits two seconds and then asks its SplashScreenViewModel
 * binding context to open the application page.
 */
using NORROVIO.ViewModels;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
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
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Waits two seconds without blocking the UI thread before start-up runs.
            await Task.Delay(2000);
            LaunchApplication();
        }
        /// <summary>
        /// Requires BindingContext to be a SplashScreenViewModel; for any other value the as-cast
        /// gives null and the call throws NullReferenceException.
        /// </summary>
        public void LaunchApplication()
        {
            (BindingContext as SplashScreenViewModel).InitApplicationPage();
        }
    }
}
