/*
 * Styles a popup view in code once its XAML loads: it sets the icon, header font size and
 * alignment, button text and border colour, then chooses header and footer text by runtime
 * platform.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupSetuptouchId : ContentView
    {
        public PopupSetuptouchId()
        {
            // This must run first, since it creates the named elements that the lines below assign
            // to.
            InitializeComponent();

            iconImage.Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(uz.afg.Lx());
            // The cast throws if the resource key is missing or its value is not a double.
            headerText.FontSize = (double)Application.Current.Resources[uz.afg.aH()];
            headerText.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(uz.afg.BG());
            setupButton.SetValue(PopupPrimaryButton.TextProperty, uz.afg.LY());
            setupButton.BorderColor = (Color)Application.Current.Resources[uz.afg.T()];
            footerText.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(uz.afg.BG());

            // On a platform matching neither comparison, the header and footer keep their XAML
            // text.
            if (Device.RuntimePlatform == uz.afg.a())
            {
                headerText.Text = uz.afg.Lt();
                footerText.Text = uz.afg.LU();
            }
            else if (Device.RuntimePlatform == uz.afg.A())
            {
                headerText.Text = uz.afg.Lu();
                footerText.Text = uz.afg.LV();
            }
        }
    }
}
