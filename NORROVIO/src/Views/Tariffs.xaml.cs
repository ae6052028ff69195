/*
 * A Xamarin.Forms page whose content is declared in its XAML, which is compiled at build time.
 */
using System.Runtime.CompilerServices;
using Prism;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NORROVIO.Models;
using NORROVIO.ViewModels;
using NORROVIO.Extras;
using NORROVIO.Views.Templates;

namespace NORROVIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tariffs : ContentPage
    {
		public Tariffs ()
		{
			// Builds the XAML-declared controls, so named elements exist only after this call.
			InitializeComponent ();
		}
	}
}
