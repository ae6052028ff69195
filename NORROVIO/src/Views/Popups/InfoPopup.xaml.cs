/*
 * Defines a popup view whose header text, icon, button text, button command, command parameter and
 * button border color are bindable properties, so a page can set them directly or bind them. Each
 * CLR property only wraps GetValue and SetValue on its static BindableProperty field, so values
 * from bindings and from direct assignment end up in the same store.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPopup : ContentView
    {
        /// <summary>
        /// All six properties use OneWay mode, so changes flow from the binding source into this
        /// view and never back.
        /// </summary>
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(InfoPopup), null, BindingMode.OneWay);
        /// <summary>
        /// Unlike the other text properties, InfoIcon defaults to an empty string instead of null
        /// when never set.
        /// </summary>
        public static readonly BindableProperty InfoIconProperty = BindableProperty.Create(nameof(InfoIcon), typeof(string), typeof(InfoPopup), string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty Button1TextProperty = BindableProperty.Create(nameof(Button1Text), typeof(string), typeof(InfoPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(InfoPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty Command1ParameterProperty = BindableProperty.Create(nameof(Command1Parameter), typeof(object), typeof(InfoPopup), null, BindingMode.OneWay);
        /// <summary>
        /// The border color falls back to #00FF95 until a caller sets or binds another color.
        /// </summary>
        public static readonly BindableProperty Button1BorderColorProperty = BindableProperty.Create(nameof(Button1BorderColor), typeof(Color), typeof(InfoPopup), Color.FromHex("#00FF95"), BindingMode.OneWay);

        public InfoPopup()
        {
            // Loads the compiled XAML so the view's child elements exist once the constructor
            // returns.
            InitializeComponent();
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public string InfoIcon
        {
            get { return (string)GetValue(InfoIconProperty); }
            set { SetValue(InfoIconProperty, value); }
        }

        public string Button1Text
        {
            get { return (string)GetValue(Button1TextProperty); }
            set { SetValue(Button1TextProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object Command1Parameter
        {
            get { return GetValue(Command1ParameterProperty); }
            set { SetValue(Command1ParameterProperty, value); }
        }

        public Color Button1BorderColor
        {
            // The unboxing cast cannot fail on an unset value, because the default stored at
            // registration is already a Color.
            get { return (Color)GetValue(Button1BorderColorProperty); }
            set { SetValue(Button1BorderColorProperty, value); }
        }
    }
}
