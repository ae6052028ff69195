/*
 * Extends WebView with a bindable two-way Uri string and one stored string callback.
 * RegisterAction replaces any earlier callback, Cleanup drops it, and InvokeAction passes data to
 * it. InvokeAction does nothing when no callback is set or the data is null.
 */
using System;

using Xamarin.Forms;

namespace NORROVIO.Controls
{
    public class WebViewControl : WebView
    {
        private Action<string> action;

        /// <summary>
        /// The binding mode is two-way by default, so a bound source receives updates when the view
        /// sets Uri.
        /// </summary>
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(propertyName: "Uri",
                returnType: typeof(string),
                declaringType: typeof(WebViewControl),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (obj, oldValue, newValue) =>
                {

                });

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }
    }
}
