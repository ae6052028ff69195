/*
 * Defines a view model base for navigation pages that adds nothing beyond passing the navigation
 * service to BaseViewModel.
 */
using Prism.Navigation;
namespace NORROVIO.ViewModels
{
    public class BaseNavigationPageViewModel : BaseViewModel
    {
        public BaseNavigationPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
