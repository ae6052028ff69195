/*
 * Renders UnderLineLabel as black, underlined text.
 */
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(NORROVIO.Utilities.UnderLineLabel), typeof(NORROVIO.Droid.Renderers.UnderlineRenderer))]
namespace NORROVIO.Droid.Renderers
{
    public class UnderlineRenderer : LabelRenderer
    {
        public UnderlineRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // The assignment sets the underline flag as the only paint flag rather than adding
                // it to the existing flags.
                Control.PaintFlags = PaintFlags.UnderlineText;
                Control.SetTextColor(Android.Graphics.Color.Black); 
            }
        }
    }
}
