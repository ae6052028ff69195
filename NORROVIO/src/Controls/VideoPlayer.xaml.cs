/*
 * Code-behind for a video player view; the constructor loads its compiled XAML layout through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPlayer : ContentView
    {
        public VideoPlayer()
        {
            InitializeComponent();
        }

        public void OpenMainPage()
        {
        }
    }
}
