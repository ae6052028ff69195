/*
 * Attaches to an Entry and rewrites each text change: dash symbols are stripped and the rest is
 * uppercased. The handler is hooked on attach and unhooked on detach.
 */
using System;

namespace NORROVIO.Common.Behaviours
{
    using Xamarin.Forms;

    public class UpperCaseBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            string entryText = e.NewTextValue;
            if (entryText == null)
            {
                return;
            }

            // The new text value is not null at this point.
            if (entryText.Contains(Strings.DashSymbol))
            {
                entryText = entryText.Replace(Strings.DashSymbol, Strings.EmptyString);
            }

            //forcing the text field text to be uppercase
            ((Entry)sender).Text = entryText.ToUpper();
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
