/*
 * A fingerprint popup view that holds its display values and commands in Xamarin.Forms bindable
 * properties. Its header, footer, icon, two button texts, one ICommand and two command parameters
 * are each backed by a static BindableProperty. Each CLR property reads and writes through
 * GetValue and SetValue. Values set from code and values set by bindings therefore share one store
 * and raise the same change notifications.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Popups
{
    /// <summary>
    /// The popup that offers fingerprint sign-in: an icon, a header, up to two buttons and a footer.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TouchIDPopup : ContentView
    {
        /// <summary>
        /// Each property is registered with this class as its declaring type and BindingMode.OneWay
        /// as its default mode, so a binding carries values from the source into the popup only.
        /// Every default is null except AlertIcon's.
        /// </summary>
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TouchIDPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty FooterTextProperty = BindableProperty.Create(nameof(FooterText), typeof(string), typeof(TouchIDPopup), null, BindingMode.OneWay);
        /// <summary>
        /// AlertIcon defaults to an empty string rather than null, so reading it before anything is
        /// set gives "".
        /// </summary>
        public static readonly BindableProperty AlertIconProperty = BindableProperty.Create(nameof(AlertIcon), typeof(string), typeof(TouchIDPopup), string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty Button1TextProperty = BindableProperty.Create(nameof(Button1Text), typeof(string), typeof(TouchIDPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty Button2TextProperty = BindableProperty.Create(nameof(Button2Text), typeof(string), typeof(TouchIDPopup), null, BindingMode.OneWay);
        /// <summary>
        /// One command is declared beside two parameter properties. Both parameters are stored as
        /// object and paired with this single command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TouchIDPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty Command1ParameterProperty = BindableProperty.Create(nameof(Command1Parameter), typeof(object), typeof(TouchIDPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty Command2ParameterProperty = BindableProperty.Create(nameof(Command2Parameter), typeof(object), typeof(TouchIDPopup), null, BindingMode.OneWay);

        public TouchIDPopup()
        {
            // InitializeComponent loads the view's XAML. XamlCompilationOptions.Compile has it
            // compiled at build time instead of parsed at run time.
            InitializeComponent();
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public string FooterText
        {
            get { return (string)GetValue(FooterTextProperty); }
            set { SetValue(FooterTextProperty, value); }
        }

        public string AlertIcon
        {
            get { return (string)GetValue(AlertIconProperty); }
            set { SetValue(AlertIconProperty, value); }
        }

        public string Button1Text
        {
            get { return (string)GetValue(Button1TextProperty); }
            set { SetValue(Button1TextProperty, value); }
        }

        public string Button2Text
        {
            get { return (string)GetValue(Button2TextProperty); }
            set { SetValue(Button2TextProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object Command1Parameter
        {
            // GetValue already returns object, so the parameter getters need no cast, unlike the
            // string and ICommand getters.
            get { return GetValue(Command1ParameterProperty); }
            set { SetValue(Command1ParameterProperty, value); }
        }

        public object Command2Parameter
        {
            get { return GetValue(Command2ParameterProperty); }
            set { SetValue(Command2ParameterProperty, value); }
        }
    }
}
