/*
 * A content view that acts as a tappable button: its text, background colour, start and end icons
 * and height are bindable properties with CLR wrappers, and a tap on any part of the view runs the
 * bound Command with CommandParameter. The tap recognizer is wired once in the constructor, while
 * the command and parameter are read only when a tap happens.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrimaryButton : ContentView
    {
        /// <summary>
        /// No default value is given, so Text stays null until it is set or bound.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                "Text",
                typeof(string),
                typeof(PrimaryButton),
                propertyChanged: null);

        /// <summary>
        /// Declares its own bindable property with the same name as the inherited one, so the
        /// wrapper below reads and writes this property rather than the base background property.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(
                "BackgroundColor",
                typeof(Color),
                typeof(PrimaryButton),
                defaultValue: Color.Transparent,
                propertyChanged: null);

        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty ButtonIconProperty =
            BindableProperty.Create(
                "ButtonIcon",
                typeof(string),
                typeof(PrimaryButton),
                defaultValue: string.Empty,
                propertyChanged: null);

        /// <summary>
        /// Defaults to 50 when no height is set.
        /// </summary>
        public static readonly BindableProperty ButtonHeightProperty =
            BindableProperty.Create(
                "ButtonHeight",
                typeof(double),
                typeof(PrimaryButton),
                propertyChanged: null,
                defaultValue: 50d);

        public static readonly BindableProperty ButtonEndIconProperty =
            BindableProperty.Create(
                "ButtonEndIcon",
                typeof(string),
                typeof(PrimaryButton),
                defaultValue: string.Empty,
                propertyChanged: null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                "Command",
                typeof(ICommand),
                typeof(PrimaryButton),
                propertyChanged:null);

        /// <summary>
        /// Passed unchanged to Command.Execute on each tap; it may be null.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(
                "CommandParameter",
                typeof(object),
                typeof(PrimaryButton),
                propertyChanged: null);
        public PrimaryButton()
        {
            InitializeComponent();
            // The recognizer reads TransitionCommand once, here, so it keeps that one Command
            // instance for the life of the view.
            GestureRecognizers.Add(
                new TapGestureRecognizer()
                {
                    Command = TransitionCommand
                });
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public string ButtonIcon
        {
            get => (string)GetValue(ButtonIconProperty);
            set => SetValue(ButtonIconProperty, value);
        }

        public double ButtonHeight
        {
            get => (double)GetValue(ButtonHeightProperty);
            set => SetValue(ButtonHeightProperty, value);
        }

        public string ButtonEndIcon
        {
            get => (string)GetValue(ButtonEndIconProperty);
            set => SetValue(ButtonEndIconProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// The getter builds a new Command on each access. The lambda reads Command and
        /// CommandParameter at tap time, so rebinding either after construction still takes effect.
        /// With no Command set, a tap does nothing.
        /// </summary>
        private ICommand TransitionCommand => new Command(() =>
        {
            Command?.Execute(CommandParameter);
        });
    }
}
