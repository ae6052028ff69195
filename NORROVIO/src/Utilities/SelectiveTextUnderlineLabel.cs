/*
 * Extends Label with a bindable Command and parameter, a plain list of text to underline, and a
 * Click callback for tapped underlined text.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NORROVIO.Utilities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class SelectiveTextUnderlineLabel : Label
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand),
            typeof(SelectiveTextUnderlineLabel), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SelectiveTextUnderlineLabel),
                null);
        /// <summary>
        /// A plain property, not bindable, so changing it after the label is rendered raises no
        /// notification.
        /// </summary>
        public IEnumerable UnderLineText { get; set; }

        /// <summary>
        /// Called by the platform renderer with the text of the underlined span that was tapped.
        /// </summary>
        public Action<string> Click { get; set; }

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
        /// Each read builds a new Command that looks up Command and CommandParameter only when run,
        /// so later binding changes apply and a null Command does nothing.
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
    }
}
