#pragma warning disable XFO0006 // XmlnsDefinition attribute missing

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VisibilityConverter = Xamarin.Forms.VisualElement.VisibilityConverter;




namespace NORROVIO.Controls
{
    /// <summary>
    /// The Toggle class represents a toggle (not a switch!) for the app.
    /// A toggle is a button that has two states : pressed and not pressed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Toggle : ContentView
    {
        /// <summary>
        /// Represents whether the Toggle displays that is checked or not.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(Constant.IsCheckedPropertyName, typeof(bool), typeof(Toggle), false, propertyChanged: IsCheckedPropertyChanged);

        /// <summary>
        /// Represents the text displayed next to the Toggle image.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(Constant.TextPropertyName, typeof(string), typeof(Toggle), string.Empty, propertyChanged: TextPropertyChanged);

        private bool disableClicks;

        /// <summary>
        /// Initializes a new instance of the Toggle class.
        /// </summary>
        public Toggle()
        {
            InitializeComponent();
            // Sources are set after InitializeComponent, because the named images exist only once
            // it has run.
            NotSelectedImage.Source = ImageSource.FromFile(Constant.ToggleNotSelectedImageName);
            SelectedImage.Source = ImageSource.FromFile(Constant.ToggleSelectedImageName);
            // The recognizer is attached to the whole view, so tapping the image or the label
            // toggles the state.
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer { Command = new Command(OnCheck) };
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Represents the action of the Toggle when pressed (by tapping).
        /// </summary>
        public Action<Toggle> CheckUnCheckAction { get; set; }

        /// <summary>
        /// Gets or sets if this Toggle is checked or not.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }

            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the text displayed next to the Toggle image.
        /// </summary>
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }

            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Called when the IsChecked bindable property changes.
        /// </summary>
        /// <param name="b">Bindable object.</param>
        /// <param name="c">Current value.</param>
        /// <param name="d">New value.</param>
        private static void IsCheckedPropertyChanged(BindableObject b, object c, object d)
        {
            // The new value arrives as object; it is always a bool because the property is created
            // with typeof(bool).
            bool checkedProperty = (bool)d;
            Toggle toggle = b as Toggle;
            // Both images share one grid cell, so exactly one is visible at a time; the XAML
            // starts with the selected image hidden to match the default of false.
            toggle.SelectedImage.IsVisible = checkedProperty;
            toggle.NotSelectedImage.IsVisible = !checkedProperty;
        }

        /// <summary>
        /// Called when the Text bindable property changes.
        /// </summary>
        /// <param name="b">Bindable object.</param>
        /// <param name="c">Current value.</param>
        /// <param name="d">New value.</param>
        private static void TextPropertyChanged(BindableObject b, object c, object d)
        {
            // A null text clears the label and a non-null value is shown via ToString, so the
            // label always mirrors the bound value.
            string text = d != null ? d.ToString() : null;
            (b as Toggle).TextLabel.Text = text;
        }

        /// <summary>
        /// Triggered when this Toggle is tapped.
        /// </summary>
        private void OnCheck()
        {
            // While disableClicks is set, taps are ignored, but IsChecked can still be changed
            // from code or a binding.
            if (!disableClicks)
            {
                // Going through the property setter raises IsCheckedPropertyChanged, which swaps
                // the images and updates any two-way binding.
                IsChecked = !IsChecked;
                CheckUnCheckAction?.Invoke(this);
            }
        }
    }
}
