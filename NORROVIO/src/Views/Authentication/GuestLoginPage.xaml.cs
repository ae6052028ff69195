/*
 * Xamarin.Forms page whose layout comes entirely from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Authentication
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GuestLoginPage : ContentPage
	{
		public GuestLoginPage()
		{
			// Loads the XAML-declared controls into this page.
			InitializeComponent();
		}
	}
}
