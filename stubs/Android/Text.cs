// Stand-in for Mono.Android's Android.Text, Android.Text.Style and Android.Text.Method: text with
// spans (SpannableString keeps each span with its range), the underline and clickable spans, the
// paint a span draws with, and LinkMovementMethod (what makes clickable spans take taps).
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Text
{
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
    }

    public class TextPaint : Paint
    {
    }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        private readonly string _text;
        private readonly List<(Java.Lang.Object What, int Start, int End)> _spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string source)
        {
            _text = source ?? throw new ArgumentNullException(nameof(source));
        }

        /// <summary>Marks start..end with the span; a range outside the text throws IndexOutOfBoundsException.</summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > _text.Length || start > end)
                throw new Java.Lang.IndexOutOfBoundsException($"setSpan ({start} ... {end}) ends beyond length {_text.Length}");
            _spans.RemoveAll(s => ReferenceEquals(s.What, what));
            _spans.Add((what, start, end));
        }

        public override string ToString() => _text;
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public class UnderlineSpan : CharacterStyle
    {
    }

    /// <summary>A span that takes taps (with LinkMovementMethod) and is drawn as a link.</summary>
    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Views.View widget);

        /// <summary>Draws the span as a link: underlined, in the link colour.</summary>
        public virtual void UpdateDrawState(TextPaint ds)
        {
            ds.UnderlineText = true;
            ds.Color = new Color(0x33, 0x66, 0xCC, 0xFF);
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    /// <summary>Moves through links in text and passes taps to its clickable spans.</summary>
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }
}
