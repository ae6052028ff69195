/*
 * A reusable header view whose bindable properties carry a title, a back-menu flag, and a command
 * with its parameter. The constructor attaches tap recognizers to GoBackLink and hamburger, and
 * both taps run one wrapper that forwards to the currently bound Command with the current
 * CommandParameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrimaryHeader : ContentView
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create("HeaderText", typeof(string), typeof(PrimaryHeader), null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(System.Windows.Input.ICommand), typeof(PrimaryHeader), null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(Object), typeof(PrimaryHeader), null, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to true, so the back menu flag is on unless a page sets it false.
        /// </summary>
        public static readonly BindableProperty IsShowGoBackMenuProperty = BindableProperty.Create("IsShowGoBackMenu", typeof(bool), typeof(PrimaryHeader), true, BindingMode.TwoWay);

        public PrimaryHeader()
        {
            // This must run before the next lines, because GoBackLink and hamburger come from the
            // XAML that InitializeComponent loads.
            InitializeComponent();

            GoBackLink.GestureRecognizers.Add(new TapGestureRecognizer { Command = TransitionCommand });
            hamburger.GestureRecognizers.Add(new TapGestureRecognizer { Command = TransitionCommand });
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public bool IsShowGoBackMenu
        {
            get { return (bool)GetValue(IsShowGoBackMenuProperty); }
            set { SetValue(IsShowGoBackMenuProperty, value); }
        }

        public System.Windows.Input.ICommand Command
        {
            get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        private System.Windows.Input.ICommand TransitionCommand
        {
            get
            {
                // The lambda reads Command and CommandParameter at tap time, so bindings set after
                // construction still apply, and a null Command makes a tap do nothing.
                return new Command(() =>
                {
                    Command?.Execute(CommandParameter);
                });
            }
        }
    }
}
