/*
 * Navigation page shell that tells Prism to clear its navigation stack whenever navigation happens
 * through it.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
 
namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseNavigationPageView : NavigationPage, INavigationPageOptions
    {
        public BaseNavigationPageView() => InitializeComponent();
        public bool ClearNavigationStackOnNavigation => true;
    }
}
