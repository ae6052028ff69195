using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// The app's second button, drawn as the primary one: its text, command and styles, with a
    /// border colour and an icon after the text.
    /// </summary>
    public class SecondaryButton : PrimaryButton
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SecondaryButton), Color.Default);

        public static readonly BindableProperty ButtonEndIconProperty = BindableProperty.Create(nameof(ButtonEndIcon), typeof(string), typeof(SecondaryButton), null);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public string ButtonEndIcon
        {
            get { return (string)GetValue(ButtonEndIconProperty); }
            set { SetValue(ButtonEndIconProperty, value); }
        }
    }
}
