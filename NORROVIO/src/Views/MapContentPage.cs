using NORROVIO.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;

namespace NORROVIO.Views
{
    /// <summary>
    /// A page that keeps its view model and the parameters it was opened with, and hands them on.
    /// </summary>
    public class MapContentPage : ContentPage
    {
        public BaseViewModel ViewModel { get; set; }

        public INavigationParameters NavigationParameters { get; set; } = new NavigationParameters();
    }
}
