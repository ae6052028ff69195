/*
 * A reusable popup view that exposes its header, message, icon, three button labels, one command
 * with three separate parameters, button colours and animation settings as bindable properties.
 * Each CLR property only reads or writes its matching BindableProperty through GetValue and
 * SetValue, so values can come from data bindings, styles or direct assignment. The constructor
 * loads the view's XAML layout and does nothing else.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;

namespace NORROVIO.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrimaryPopup : ContentView
    {
        /// <summary>
        /// The name string passed to Create must match the CLR property name exactly, or bindings
        /// and XAML setters that use "Text" will not resolve to this property.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(PrimaryPopup));
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create("HeaderText", typeof(string), typeof(PrimaryPopup));
        /// <summary>
        /// No default is given, so the flag starts as false and the header is off unless a caller
        /// sets it.
        /// </summary>
        public static readonly BindableProperty IsShowHeaderTextProperty = BindableProperty.Create("IsShowHeaderText", typeof(bool), typeof(PrimaryPopup));
        /// <summary>
        /// This default is an empty string, while the other string properties here default to null.
        /// </summary>
        public static readonly BindableProperty AlertIconProperty = BindableProperty.Create("AlertIcon", typeof(string), typeof(PrimaryPopup),string.Empty);
        public static readonly BindableProperty Button1TextProperty = BindableProperty.Create("Button1Text", typeof(string), typeof(PrimaryPopup));
        public static readonly BindableProperty Button2TextProperty = BindableProperty.Create("Button2Text", typeof(string), typeof(PrimaryPopup));
        public static readonly BindableProperty Button3TextProperty = BindableProperty.Create("Button3Text", typeof(string), typeof(PrimaryPopup));

        /// <summary>
        /// Only one ICommand is stored; the three parameter properties below let each button pass
        /// its own value to that shared command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(PrimaryPopup));
        public static readonly BindableProperty Command1ParameterProperty = BindableProperty.Create("Command1Parameter", typeof(object), typeof(PrimaryPopup));
        public static readonly BindableProperty Command2ParameterProperty = BindableProperty.Create("Command2Parameter", typeof(object), typeof(PrimaryPopup));
        public static readonly BindableProperty Command3ParameterProperty = BindableProperty.Create("Command3Parameter", typeof(object), typeof(PrimaryPopup));

        /// <summary>
        /// Only the first button has a text colour property; its default is black.
        /// </summary>
        public static readonly BindableProperty Button1TextColorProperty = BindableProperty.Create("Button1TextColor", typeof(Color), typeof(PrimaryPopup), Color.Black);
        /// <summary>
        /// All three border colours share the same default hex value, so setting one leaves the
        /// other two unchanged.
        /// </summary>
        public static readonly BindableProperty Button1BorderColorProperty = BindableProperty.Create("Button1BorderColor", typeof(Color), typeof(PrimaryPopup), Color.FromHex("#6aabff"));
        public static readonly BindableProperty Button2BorderColorProperty = BindableProperty.Create("Button2BorderColor", typeof(Color), typeof(PrimaryPopup), Color.FromHex("#6aabff"));
        public static readonly BindableProperty Button3BorderColorProperty = BindableProperty.Create("Button3BorderColor", typeof(Color), typeof(PrimaryPopup), Color.FromHex("#6aabff"));

        /// <summary>
        /// Defaults to false, and AnimationJson defaults to null, so no animation settings apply
        /// until both are set.
        /// </summary>
        public static readonly BindableProperty IsShowAnimationProperty = BindableProperty.Create("IsShowAnimation", typeof(bool), typeof(PrimaryPopup));
        public static readonly BindableProperty AnimationJsonProperty = BindableProperty.Create("AnimationJson", typeof(string), typeof(PrimaryPopup));
        public string Text
        {
            // GetValue returns object, so every getter casts back to the declared type; SetValue
            // rejects values whose type does not match the type given to Create, which keeps these
            // casts valid.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }
        public bool IsShowHeaderText
        {
            get { return (bool)GetValue(IsShowHeaderTextProperty); }
            set { SetValue(IsShowHeaderTextProperty, value); }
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
        public string Button3Text
        {
            get { return (string)GetValue(Button3TextProperty); }
            set { SetValue(Button3TextProperty, value); }
        }
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public object Command1Parameter
        {
            // No cast is needed here because the parameter properties are declared as object and
            // accept any value, including null.
            get { return GetValue(Command1ParameterProperty); }
            set { SetValue(Command1ParameterProperty, value); }
        }
        public object Command2Parameter
        {
            get { return GetValue(Command2ParameterProperty); }
            set { SetValue(Command2ParameterProperty, value); }
        }
        public object Command3Parameter
        {
            get { return GetValue(Command3ParameterProperty); }
            set { SetValue(Command3ParameterProperty, value); }
        }
        public Color Button1TextColor
        {
            // Color is a struct, so this cast unboxes the stored value; an unset property returns
            // the default given to Create, black here.
            get { return (Color )GetValue(Button1TextColorProperty); }
            set { SetValue(Button1TextColorProperty, value); }
        }
        public Color Button1BorderColor
        {
            get { return (Color)GetValue(Button1BorderColorProperty); }
            set { SetValue(Button1BorderColorProperty, value); }
        }
        public Color Button2BorderColor
        {
            get { return (Color)GetValue(Button2BorderColorProperty); }
            set { SetValue(Button2BorderColorProperty, value); }
        }
        public Color Button3BorderColor
        {
            get { return (Color)GetValue(Button3BorderColorProperty); }
            set { SetValue(Button3BorderColorProperty, value); }
        }
        public bool IsShowAnimation
        {
            get { return (bool)GetValue(IsShowAnimationProperty); }
            set { SetValue(IsShowAnimationProperty, value); }
        }
        public string AnimationJson
        {
            get { return (string)GetValue(AnimationJsonProperty); }
            set { SetValue(AnimationJsonProperty, value); }
        }
        public PrimaryPopup()
        {
            // InitializeComponent builds the child views from the XAML, so it must run before
            // anything touches those views.
            InitializeComponent();
        }
    }
}
