/*
 * Code-behind that builds the XAML, then takes the bound PersonalDetailPageViewModel and gives it
 * the page's NavigationParameters, which online registration passes to the dashboard.
 */
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using NORROVIO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalDetailPage : MapContentPage
    {
        public PersonalDetailPage()
        {
            InitializeComponent();
            ViewModel = BindingContext as PersonalDetailPageViewModel;
            ViewModel.NavigationPageParameters = NavigationParameters;
        }
    }
}
