/*
 * Label that runs a bindable Command with its CommandParameter when tapped anywhere on it, by
 * attaching a tap recognizer in its constructor.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Utilities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class UnderLineLabel : Label
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand),
            typeof(UnderLineLabel), null);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(UnderLineLabel),
            null);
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
        /// Builds a wrapper that reads Command and CommandParameter only when executed, so bindings
        /// set after construction are still used and a null Command makes the tap do nothing.
        /// </summary>
        private ICommand ExecuteCommand
        {
            get
            {
                return new Command(() =>
                {
                    Command?.Execute(CommandParameter);
                });
            }
        }

        /// <summary>
        /// The wrapper is fetched once here, and the recognizer keeps that instance for the label's
        /// lifetime.
        /// </summary>
        public UnderLineLabel()
        {
            var tapGestureRecognizer = new TapGestureRecognizer()
            {
                Command = ExecuteCommand
            };

            GestureRecognizers.Add(tapGestureRecognizer);
        }
    }
}
