// using NORROVIO.CustomCells; (no file defines this namespace and nothing here uses it)
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Internals.ResourceLoader;

namespace NORROVIO.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextToggle : ContentView
    {
        public Action<TextToggle> CheckUnCheckAction { get; set; }
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(propertyName: nameof(IsChecked),
                returnType: typeof(bool),
                declaringType: typeof(Toggle),
                defaultValue: default(bool),
                defaultBindingMode: BindingMode.Default,
                propertyChanged: HandleIsCheckedChanged);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(PopupPrimaryButton),
                                                                                           null, BindingMode.OneWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(PopupPrimaryButton),
                                                                                           null, BindingMode.OneWay);

        /// <summary>
        /// Only gates the tap toggle; it is set through DisableClicks.
        /// </summary>
        bool disableClicks = false;

        public TextToggle()
        {
            InitializeComponent();

            // A tap runs ShowCommand, which flips IsChecked and then forwards to the bindable
            // Command.
            var tapGesture = new TapGestureRecognizer
            {
                Command = ShowCommand
            };

            this.GestureRecognizers.Add(tapGesture);
        }

        /// <summary>
        /// Plain field-backed property, not bindable. While it is true, taps leave IsChecked
        /// unchanged but still execute Command.
        /// </summary>
        public bool DisableClicks
        {
            get
            {
                return disableClicks;
            }
            set
            {
                disableClicks = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Setting it from code, from a binding or from a tap triggers HandleIsCheckedChanged
        /// whenever the value differs.
        /// </summary>
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>The command.</value>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command parameter.
        /// </summary>
        /// <value>The command parameter.</value>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// Bindable-property callback, run only when IsChecked actually changes, so the initial
        /// false default does not set the image here. True shows toggle_on.png in TextImage and
        /// false shows toggle_off.png.
        /// </summary>
        static void HandleIsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var isChecked = (bool)newValue;
            var toggle = bindable as TextToggle;
            if (isChecked)
            {
                toggle.TextImage.Source = ImageSource.FromFile("toggle_on.png");
            }
            else
            {
                toggle.TextImage.Source = ImageSource.FromFile("toggle_off.png");
            }
        }


        #region ShowCommand
        /// <summary>
        /// Gets the show command.
        /// </summary>
        /// <value>The show command.</value>
        private ICommand ShowCommand => new Command(() =>
        {
            // ShowCommand returns a new Command on each read and is read once, in the constructor.
            // When clicks are enabled the flip happens before Command runs, so the command sees
            // the new IsChecked.
            if (!disableClicks)
            {
                IsChecked = !IsChecked;
            }

            // Runs whether or not the toggle was blocked. A null Command is skipped, and
            // CanExecute is not consulted.
            Command?.Execute(CommandParameter);
        });
        #endregion
    }
}
