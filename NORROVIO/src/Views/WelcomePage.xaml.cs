using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views
{
    /// <summary>
    /// The first page of a first-time user: log in, or carry on as a guest.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : ContentPage
    {
        public WelcomePage()
        {
            InitializeComponent();
        }
    }
}
