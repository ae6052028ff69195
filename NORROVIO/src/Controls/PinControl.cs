/*
 * Wraps a numeric, masked PinEntry of at most four characters and exposes its text as Pin, which
 * is empty rather than null. Every text change checks IsRaiseEvent and the length, so Completed
 * fires when the fourth digit is typed. ResetPin clears the text without raising Completed, and
 * SetFocus moves input focus to the entry.
 */
using System;
using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// Four-digit PIN input: a numeric entry that raises Completed once four digits are in, when
    /// IsRaiseEvent is set.
    /// </summary>
    public class PinControl : ContentView
    {
        private const int PinLength = 4;

        public static readonly BindableProperty IsRaiseEventProperty = BindableProperty.Create(nameof(IsRaiseEvent), typeof(bool), typeof(PinControl), false);

        private readonly PinEntry entry = new PinEntry { Keyboard = Keyboard.Numeric, IsPassword = true, MaxLength = PinLength, Placeholder = "PIN" };

        public event EventHandler Completed;

        public PinControl()
        {
            entry.TextChanged += (sender, e) =>
            {
                // The check runs on every change, so deleting a digit and typing it again raises
                // Completed a second time; with IsRaiseEvent false, which is the default, nothing
                // is raised.
                if (IsRaiseEvent && Pin.Length == PinLength)
                {
                    Completed?.Invoke(this, EventArgs.Empty);
                }
            };
            Content = entry;
        }

        public bool IsRaiseEvent
        {
            get => (bool)GetValue(IsRaiseEventProperty);
            set => SetValue(IsRaiseEventProperty, value);
        }

        public string Pin => entry.Text ?? string.Empty;

        public void ResetPin()
        {
            entry.Text = string.Empty;
        }

        public void SetFocus()
        {
            entry.Focus();
        }
    }
}
