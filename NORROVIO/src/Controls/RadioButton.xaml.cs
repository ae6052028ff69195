/*
 * A tappable Xamarin.Forms view that acts as a toggle. Each tap flips IsChecked, and the change
 * callback then shows one of two child elements, radioYes or radioNo. After the toggle, the bound
 * Command runs with CommandParameter if it is set and allows it. Text is copied into the child
 * label whenever it changes.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioButton : ContentView
    {
        /// <summary>
        /// Command and CommandParameter bind two-way by default and have no change callback, so
        /// they are only read when a tap happens.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RadioButton), propertyChanged: null, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RadioButton), propertyChanged: null, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Defaults to false. Xamarin.Forms invokes IsCheckedChanged only when the value actually
        /// changes, so the initial visibility of the two children comes from the XAML.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.Default, null, IsCheckedChanged);

        /// <summary>
        /// While true, BtnCommand ignores taps entirely: no toggle and no command.
        /// </summary>
        bool disableClicks;

        public RadioButton()
        {
            InitializeComponent();
            // The recognizer covers the whole view, so a tap anywhere inside it reaches
            // BtnCommand.
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer()
            {
                Command = new Command(BtnCommand)
            };
            GestureRecognizers.Add(tapGestureRecognizer);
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

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// Exactly one of radioYes and radioNo is left visible. For example, true shows radioYes
        /// and hides radioNo.
        /// </summary>
        static void IsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var value = (bool)newValue;
            var control = bindable as RadioButton;
            control.radioYes.IsVisible = value;
            control.radioNo.IsVisible = !value;
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RadioButton), string.Empty, BindingMode.Default, null, TextChanged);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// A null value reaches the label as null, not as an empty string.
        /// </summary>
        static void TextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            string txt = newValue != null ? newValue.ToString() : null;
            var control = bindable as RadioButton;
            control.controlLabel.Text = txt;
        }

        public static readonly BindableProperty CheckedImageProperty = BindableProperty.Create(nameof(CheckedImage), typeof(string), typeof(RadioButton), string.Empty, BindingMode.TwoWay);

        public string CheckedImage
        {
            get => (string)GetValue(CheckedImageProperty);
            set => SetValue(CheckedImageProperty, value);
        }

        public static readonly BindableProperty UncheckedImageProperty = BindableProperty.Create(nameof(UncheckedImage), typeof(string), typeof(RadioButton), string.Empty, BindingMode.TwoWay);

        public string UncheckedImage
        {
            get => (string)GetValue(UncheckedImageProperty);
            set => SetValue(UncheckedImageProperty, value);
        }

        /// <summary>
        /// The toggle comes before the command, so the command sees the new state. For example, a
        /// tap on an unchecked button sets IsChecked to true, then calls Execute(CommandParameter).
        /// The toggle still happens when CanExecute returns false.
        /// </summary>
        void BtnCommand()
        {
            if (!disableClicks)
            {
                IsChecked = !IsChecked;
                if (Command != null && Command.CanExecute(CommandParameter))
                {
                    Command.Execute(CommandParameter);
                }
            }
        }
    }
}
