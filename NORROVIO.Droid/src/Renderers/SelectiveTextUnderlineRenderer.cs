/*
 * Renders a SelectiveTextUnderlineLabel so that chosen pieces of its formatted text are underlined
 * and tappable. The text is rebuilt as a SpannableString from the formatted text's plain string.
 * Each Forms span whose text appears in UnderLineText gets an underline and a clickable span, and
 * a tap on it calls the label's Click with that span's text. Only the plain text and these spans
 * are shown; per-span styling from the Forms spans is not copied over.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using NORROVIO.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System;
using System.Collections.Generic;
using System.Linq;

[assembly: ExportRenderer(typeof(SelectiveTextUnderlineLabel), typeof(NORROVIO.Droid.Renderers.SelectiveTextUnderlineRenderer))]
namespace NORROVIO.Droid.Renderers
{
    public class SelectiveTextUnderlineRenderer : LabelRenderer
    {
        public SelectiveTextUnderlineRenderer(Context context) : base(context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                var label = Element as SelectiveTextUnderlineLabel;
                var value = new SpannableString(Element.FormattedText.ToString());

                List<string> underLineTextList = new List<string>();
                if (label.UnderLineText != null)
                {
                    // UnderLineText is read as any enumerable, and only its string entries are
                    // kept.
                    underLineTextList = ((System.Collections.IEnumerable)label.UnderLineText).OfType<string>().ToList();
                }

                foreach (var spanValue in Element.FormattedText.Spans)
                {
                    if (underLineTextList.Contains(spanValue.Text))
                    {
                        // IndexOf finds the first occurrence, so if a span's text also appears
                        // earlier in the label, that earlier text is the part marked.
                        var start = Element.FormattedText.ToString().IndexOf(spanValue.Text);
                        var end = start + spanValue.Text.Length;
                        UnderlineSpan underline = new UnderlineSpan();
                        value.SetSpan(underline, start, end, SpanTypes.ExclusiveExclusive);

                        UnderlineTextClickableSpan hyperspan = new UnderlineTextClickableSpan();
                        hyperspan.Click += view =>
                        {
                            var item = label.Click;
                            if (item != null)
                            {
                                item(spanValue.Text);
                            }
                        };
                        value.SetSpan(hyperspan, start, end, SpanTypes.ExclusiveExclusive);
                    }
                }

                Control.SetTextColor(label.TextColor.ToAndroid());
                Control.TextFormatted = value;
                // LinkMovementMethod is what routes taps on the text to ClickableSpan.OnClick.
                Control.MovementMethod = new LinkMovementMethod();
            }
        }
    }

    /// <summary>
    /// Clickable span that forwards taps to an assignable Click delegate and draws its text black.
    /// </summary>
    public class UnderlineTextClickableSpan : ClickableSpan
    {
        public Action<Android.Views.View> Click;
        public override void OnClick(Android.Views.View widget)
        {
            if (Click != null)
            {
                Click(widget);
            }
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            // The base call applies the link colour and underline; the colour is then overridden
            // to black.
            base.UpdateDrawState(ds);
            ds.Color = Android.Graphics.Color.Black;
        }
    }
}
