/*
 * Android renderer for PinEntry that clears the native field's background and registers itself on
 * the element as its keyboard controller, so shared code can call ShowKeyBoard and HideKeyBoard.
 * Showing focuses the field and then asks the input method manager for the soft keyboard; hiding
 * closes it through this view's window token. Both do nothing until the native control exists.
 */
using Android.Content;
using Android.Views.InputMethods;
using NORROVIO.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(PinEntry), typeof(NORROVIO.Droid.Renderers.PinEntryRenderer))]
namespace NORROVIO.Droid.Renderers
{
    public class PinEntryRenderer : EntryRenderer, IKeyBoardConroller
    {
        public PinEntryRenderer(Context context) : base(context)
        {
        }

        public void HideKeyBoard()
        {
            if (this.Control != null)
            {
                // Ends any batch edit still open before the keyboard is hidden.
                this.Control.EndBatchEdit();
                this.CloseKeyPad();
            }
        }

        public void ShowKeyBoard()
        {
            if (this.Control != null)
            {
                // Focus comes first so the soft keyboard opens for this field.
                this.Control.RequestFocus();
                this.OpenKeyPad();
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            // The new element is expected to be a PinEntry here, because the cast result is used
            // without a check.
            if (this.Control != null)
            {
                (e.NewElement as PinEntry).KeyBoardConroller = this;
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
            }
        }

        private void OpenKeyPad()
        {
            var inputMethodManager = Android.App.Application.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Forced keeps the keyboard open even when focus moves, until HideKeyBoard closes it.
            inputMethodManager.ShowSoftInput(this.Control, ShowFlags.Forced);
        }

        private void CloseKeyPad()
        {
            var inputMethodManager = Android.App.Application.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Hides by this renderer's window token, so the keyboard attached to that window
            // closes.
            inputMethodManager.HideSoftInputFromWindow(this.WindowToken, HideSoftInputFlags.None);
        }
    }
}
