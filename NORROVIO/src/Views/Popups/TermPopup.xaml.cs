/*
 * Shows terms in a Xamarin.Forms view. Bindable properties pass a header, plain text, an HTML
 * source for the embedded web view, and one button's caption, border colour, command and parameter
 * to the XAML. The constructor hooks the web view's Navigating event so that store links open
 * outside the app instead of loading inline.
 */
using Prism.Navigation;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermPopup : ContentView

    {
        /// <summary>
        /// Each property below is backed by a BindableProperty so that page or view-model bindings
        /// can set it; all but HtmlText bind one-way from source to view.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TermPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty Command1ParameterProperty = BindableProperty.Create(nameof(Command1Parameter), typeof(object), typeof(TermPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(TermPopup), null, BindingMode.OneWay);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TermPopup), null, BindingMode.OneWay);
        /// <summary>
        /// HtmlText binds two-way, so a value set on the view also flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty HtmlTextProperty = BindableProperty.Create(nameof(HtmlText), typeof(HtmlWebViewSource), typeof(TermPopup), null, BindingMode.TwoWay);
        public static readonly BindableProperty Button1TextProperty = BindableProperty.Create(nameof(Button1Text), typeof(string), typeof(TouchIDPopup), null, BindingMode.OneWay);
        /// <summary>
        /// When no binding sets it, the border colour is MainPage.ACCENT_COLOR parsed as a hex
        /// string.
        /// </summary>
        public static readonly BindableProperty Button1BorderColorProperty = BindableProperty.Create(nameof(Button1BorderColor), typeof(Xamarin.Forms.Color), typeof(TouchIDPopup), Xamarin.Forms.Color.FromHex(MainPage.ACCENT_COLOR), BindingMode.OneWay);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object Command1Parameter
        {
            get => GetValue(Command1ParameterProperty);
            set => SetValue(Command1ParameterProperty, value);
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public HtmlWebViewSource HtmlText
        {
            get => (HtmlWebViewSource)GetValue(HtmlTextProperty);
            set => SetValue(HtmlTextProperty, value);
        }
        public string Button1Text
        {
            get => (string)GetValue(Button1TextProperty);
            set => SetValue(Button1TextProperty, value);
        }
        public Xamarin.Forms.Color Button1BorderColor
        {
            get => (Xamarin.Forms.Color)GetValue(Button1BorderColorProperty);
            set => SetValue(Button1BorderColorProperty, value);
        }

        public TermPopup()
        {
            InitializeComponent();
            // Subscribe only after InitializeComponent, which creates wvControl; before that call
            // the field is null.
            wvControl.Navigating += WvControl_Navigating;
        }

        private void WvControl_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Matching is a case-insensitive prefix test against the three store URLs in Keys; any
            // other URL loads inside the web view as usual.
            if (e.Url.StartsWith(Keys.GOOGLE_PLAY_HREF, StringComparison.OrdinalIgnoreCase) ||
                e.Url.StartsWith(Keys.MARKETPLACE_URL, StringComparison.OrdinalIgnoreCase) ||
                e.Url.StartsWith(Keys.APP_STORE_HREF, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // Hands the link to the system; any exception, such as a URL that Uri cannot
                    // parse, is swallowed.
                    Device.OpenUri(new Uri(e.Url));
                }
                catch (Exception)
                {
                    // ignored
                }

                // Cancel even when opening failed, so store pages never render inside the popup.
                e.Cancel = true;
            }
        }
    }
}
