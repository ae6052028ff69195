/*
 * A popup view whose bindable properties carry its texts, icons, visibility flags, commands and
 * command parameters for a page to set or bind. The two text-change handlers normalise what is
 * typed by upper-casing it and removing newline characters. They store the result in the shared
 * Command1Parameter object (saver ID and activation code) and echo it back into SaverEntryText and
 * ActivationEntryText. Command1Parameter is created before the XAML loads, and each handler
 * recreates it if it has been set to null.
 */
using NORROVIO.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaverIdPopup : ContentView
    {

        /// <summary>
        /// The names registered here ("ShowActivationInput", "ShowSaverInput") are what bindings
        /// and XAML resolve, not the field names, so the field names can change freely but these
        /// strings must match the wrapper properties.
        /// </summary>
        public static readonly BindableProperty showActivation = BindableProperty.Create("ShowActivationInput", typeof(bool), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty showSaverInput = BindableProperty.Create("ShowSaverInput", typeof(bool), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public bool ShowActivationInput
        {
            get { return (bool)GetValue(showActivation); }
            set { SetValue(showActivation, value); }
        }

        public bool ShowSaverInput
        {
            get { return (bool)GetValue(showSaverInput); }
            set { SetValue(showSaverInput, value); }
        }

        public static readonly BindableProperty AlertIconProperty = BindableProperty.Create("AlertIcon", typeof(string), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public string AlertIcon
        {
            get { return (string)GetValue(AlertIconProperty); }
            set { SetValue(AlertIconProperty, value); }
        }

        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create("LabelText", typeof(string), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public static readonly BindableProperty SaverEntryTextProperty = BindableProperty.Create("SaverEntryText", typeof(string), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public string SaverEntryText
        {
            get { return (string)GetValue(SaverEntryTextProperty); }
            // The upper-casing only applies when this CLR setter is called from code; a binding
            // targeting SaverEntryTextProperty calls SetValue directly and stores the value
            // unchanged.
            set { SetValue(SaverEntryTextProperty, value?.ToUpper()); }
        }

        public static readonly BindableProperty ActivationEntryTextProperty = BindableProperty.Create("ActivationEntryText", typeof(string), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public string ActivationEntryText
        {
            get { return (string)GetValue(ActivationEntryTextProperty); }
            // As with SaverEntryText, the upper-casing is bypassed when a binding writes
            // ActivationEntryTextProperty directly.
            set { SetValue(ActivationEntryTextProperty, value?.ToUpper()); }
        }

        public static readonly BindableProperty Button1TextProperty = BindableProperty.Create("Button1Text", typeof(string), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public string Button1Text
        {
            get { return (string)GetValue(Button1TextProperty); }
            set { SetValue(Button1TextProperty, value); }
        }

        public static readonly BindableProperty Button2TextProperty = BindableProperty.Create("Button2Text", typeof(string), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public string Button2Text
        {
            get { return (string)GetValue(Button2TextProperty); }
            set { SetValue(Button2TextProperty, value); }
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly BindableProperty Button1CommandProperty = BindableProperty.Create("Button1Command", typeof(ICommand), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public ICommand Button1Command
        {
            get { return (ICommand)GetValue(Button1CommandProperty); }
            set { SetValue(Button1CommandProperty, value); }
        }


        /// <summary>
        /// Typed as SaverCommandParameter so the entry handlers can write SaverID and
        /// ActivationCode onto it; Command2Parameter below is a plain object with no such role.
        /// </summary>
        public static readonly BindableProperty Command1ParameterProperty = BindableProperty.Create("Command1Parameter", typeof(SaverCommandParameter), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public SaverCommandParameter Command1Parameter
        {
            get { return (SaverCommandParameter)GetValue(Command1ParameterProperty); }
            set { SetValue(Command1ParameterProperty, value); }
        }
        public static readonly BindableProperty Command2ParameterProperty = BindableProperty.Create("Command2Parameter", typeof(object), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public object Command2Parameter
        {
            get { return GetValue(Command2ParameterProperty); }
            set { SetValue(Command2ParameterProperty, value); }
        }

        public static readonly BindableProperty Alert1IconParameterProperty = BindableProperty.Create("Alert1IconParameter", typeof(object), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public object Alert1IconParameter
        {
            get { return GetValue(Alert1IconParameterProperty); }
            set { SetValue(Alert1IconParameterProperty, value); }
        }

        public static readonly BindableProperty Alert2IconParameterProperty = BindableProperty.Create("Alert2IconParameter", typeof(object), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public object Alert2IconParameter
        {
            get { return GetValue(Alert2IconParameterProperty); }
            set { SetValue(Alert2IconParameterProperty, value); }
        }

        public static readonly BindableProperty Alert3IconParameterProperty = BindableProperty.Create("Alert3IconParameter", typeof(object), typeof(SaverIdPopup), defaultBindingMode: BindingMode.OneWay);
        public object Alert3IconParameter
        {
            get { return GetValue(Alert3IconParameterProperty); }
            set { SetValue(Alert3IconParameterProperty, value); }
        }

        public SaverIdPopup()
        {
            // Assigned before InitializeComponent so that any TextChanged raised while the XAML is
            // being built finds an object to write into rather than null.
            Command1Parameter = new SaverCommandParameter();
            InitializeComponent();
        }

        /// <summary>
        /// Keeps Command1Parameter.SaverID and SaverEntryText in step with the saver entry, for
        /// example typing "ab\ncd" stores "ABCD" in both.
        /// </summary>
        void SaverEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A binding or caller may set Command1Parameter to null; a fresh instance is created
            // so the write below cannot throw.
            if (Command1Parameter == null)
            {
                Command1Parameter = new SaverCommandParameter();
            }
            // The object is changed in place, so Command1Parameter itself is not reassigned and no
            // change notification is raised for that property by this line. A null new text leaves
            // SaverID null through the null-conditional chain.
            Command1Parameter.SaverID = e.NewTextValue?.ToUpper().Replace("\n",string.Empty);
            // The same normalised text is assigned back so the bound value carries the
            // upper-cased, newline-free form; the setter's own ToUpper has no further effect here.
            SaverEntryText = e.NewTextValue?.ToUpper().Replace("\n", string.Empty);
        }
        /// <summary>
        /// Mirrors SaverEntry_TextChanged for the activation entry, filling ActivationCode on the
        /// same shared Command1Parameter, so one parameter object carries both values.
        /// </summary>
        void ActivationEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Command1Parameter == null)
            {
                Command1Parameter = new SaverCommandParameter();
            }
            // Normalised the same way as SaverID: upper-cased, with "\n" removed and no other
            // whitespace touched, so a "\r" from a pasted Windows line break would remain.
            Command1Parameter.ActivationCode = e.NewTextValue?.ToUpper().Replace("\n", string.Empty);
            // Written back through the CLR setter, which upper-cases again; the value is already
            // upper case, so it is stored as computed on the line above.
            ActivationEntryText = e.NewTextValue?.ToUpper().Replace("\n", string.Empty);
        }
    }
}
