// Stand-in for Rg.Plugins.Popup: the INavigation extension methods (the app imports
// Rg.Plugins.Popup.Extensions); both hand the call to PopupNavigation.Instance.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation nav, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation nav, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
