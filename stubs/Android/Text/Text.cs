// Stands in for Mono.Android's Android.Text (+ .Style, .Method): spannable strings keep their text and spans, Html turns
// markup into plain text (tags dropped, entities decoded, <br>/<p> as line breaks), input types and filters as values,
// the text-change event arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Spannable strings keep their characters plus a list of spans that nothing reads back to
    /// render. Html.FromHtml flattens markup into a SpannableStringBuilder of plain text, and the
    /// other types carry only values such as input-type bits and span settings.
    /// </summary>
    public interface IGetChars : ICharSequence { }
    public interface INoCopySpan { }
    public interface IParcelableSpan { }

    public interface ISpanned : ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable, IAppendable
    {
        IEditable Append(string text);
    }

    [Flags]
    public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18, Paragraph = 51, Composing = 256, Priority = 16711680 }

    /// <summary>Text with spans (the spans are kept, not rendered).</summary>
    public class SpannableStringInternal : Java.Lang.Object, ISpannable, IGetChars
    {
        protected System.Text.StringBuilder Chars;
        protected readonly List<(Java.Lang.Object what, int start, int end, SpanTypes flags)> Spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();
        protected SpannableStringInternal(string text) { Chars = new System.Text.StringBuilder(text ?? ""); }
        public char CharAt(int index) => Chars[index];
        public int Length() => Chars.Length;
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > Chars.Length || start > end) throw new IndexOutOfBoundsException("setSpan (" + start + " ... " + end + ") ends beyond length " + Chars.Length);
            RemoveSpan(what);
            Spans.Add((what, start, end, flags));
        }
        public void RemoveSpan(Java.Lang.Object what) => Spans.RemoveAll(s => s.what == what);
        public override string ToString() => Chars.ToString();
        public IEnumerator<char> GetEnumerator() => Chars.ToString().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SpannableString : SpannableStringInternal
    {
        public SpannableString(string source) : base(source) { }
    }

    public class SpannableStringBuilder : SpannableStringInternal, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder(ICharSequence text) : base(text?.ToString()) { }
        public IEditable Append(string text) { Chars.Append(text); return this; }
    }

    public class TextPaint : Paint
    {
        public TextPaint() { }
        public TextPaint(PaintFlags flags) : base(flags) { }
        public float Density { get; set; } = AndroidHost.Density;
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);

        public sealed class TruncateAt : Java.Lang.Enum
        {
            TruncateAt(string n) { Name = n; }
            public override string Name { get; }
            public static TruncateAt Start { get; } = new TruncateAt("START");
            public static TruncateAt Middle { get; } = new TruncateAt("MIDDLE");
            public static TruncateAt End { get; } = new TruncateAt("END");
            public static TruncateAt Marquee { get; } = new TruncateAt("MARQUEE");
            public override string ToString() => Name;
        }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextFlagCapCharacters = 4096, TextFlagCapWords = 8192, TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768, TextFlagAutoComplete = 65536,
        TextFlagMultiLine = 131072, TextFlagImeMultiLine = 262144, TextFlagNoSuggestions = 524288,
        TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationEmailSubject = 48, TextVariationShortMessage = 64, TextVariationLongMessage = 80,
        TextVariationPersonName = 96, TextVariationPostalAddress = 112, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
        TextVariationWebEditText = 160, TextVariationFilter = 176, TextVariationPhonetic = 192, TextVariationWebEmailAddress = 208, TextVariationWebPassword = 224,
        NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationNormal = 0, NumberVariationPassword = 16,
        DatetimeVariationNormal = 0, DatetimeVariationDate = 16, DatetimeVariationTime = 32, MaskClass = 15, MaskVariation = 4080, MaskFlags = 16773120,
    }

    public interface IInputFilter
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Works like Android's LengthFilter but lacks its check that backs off a cut between a
            // surrogate pair, and the returned string drops the source's spans; with Max 10, an
            // 8-char dest, 2 chars replaced and 6 inserted, keep is 10-(8-2)=4, so the first 4
            // inserted chars stay.
            int keep = Max - (dest.Length() - (dend - dstart));
            if (keep <= 0) return new Java.Lang.String("");
            if (keep >= end - start) return null;
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }

    public interface ITextWatcher : INoCopySpan
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    [Flags] public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63, OptionUseCssColors = 256 }

    /// <summary>Html → plain text (line breaks for br/p/li/div, tags dropped, entities decoded); custom tags go to the handler.</summary>
    public static class Html
    {
        public interface ITagHandler { void HandleTag(bool opening, string tag, IEditable output, Org.Xml.Sax.IXMLReader xmlReader); }
        public interface IImageGetter { }

        static readonly HashSet<string> Known = new HashSet<string> { "br", "p", "div", "b", "strong", "i", "em", "u", "a", "span", "font", "big", "small", "sup", "sub", "h1", "h2", "h3", "h4", "h5", "h6", "ul", "ol", "blockquote", "tt", "strike", "del", "s", "img" };

        public static ISpanned FromHtml(string source, IImageGetter imageGetter, ITagHandler tagHandler) => FromHtml(source, FromHtmlOptions.ModeLegacy, imageGetter, tagHandler);
        public static ISpanned FromHtml(string source, FromHtmlOptions flags, IImageGetter imageGetter, ITagHandler tagHandler)
        {
            // Flags and imageGetter are ignored and no style spans are set, unlike Android, which
            // renders tags such as b, a and font as spans and uses single line breaks between
            // blocks in compact mode.
            var output = new SpannableStringBuilder();
            if (string.IsNullOrEmpty(source)) return output;
            var text = Regex.Replace(source, @"\s+", " ");
            int pos = 0;
            foreach (Match m in Regex.Matches(text, @"<(/?)([a-zA-Z0-9]+)[^>]*?(/?)>"))
            {
                output.Append(System.Net.WebUtility.HtmlDecode(text.Substring(pos, m.Index - pos)));
                pos = m.Index + m.Length;
                bool closing = m.Groups[1].Value == "/";
                var tag = m.Groups[2].Value.ToLowerInvariant();
                switch (tag)
                {
                    case "br": output.Append("\n"); break;
                    case "p": case "div": case "h1": case "h2": case "h3": case "h4": case "h5": case "h6": case "blockquote":
                        if (output.Length() > 0 && output.CharAt(output.Length() - 1) != '\n') output.Append("\n");
                        if (closing && tag == "p") output.Append("\n");
                        break;
                    default:
                        // The handler gets a null xmlReader, unlike Android, which passes its
                        // parser.
                        if (!Known.Contains(tag)) tagHandler?.HandleTag(!closing, tag, output, null);
                        break;
                }
            }
            output.Append(System.Net.WebUtility.HtmlDecode(text.Substring(pos)));
            return output;
        }

    }

    public class Selection { }

    public class Editable { public class Factory : Java.Lang.Object { public static Factory Instance { get; } = new Factory(); } }
}

namespace Android.Text.Style
{
    public interface IUpdateAppearance { }
    public interface IUpdateLayout : IUpdateAppearance { }

    public abstract class CharacterStyle : Java.Lang.Object
    {
        public virtual void UpdateDrawState(TextPaint tp) { }
    }

    public abstract class MetricAffectingSpan : CharacterStyle, IUpdateLayout
    {
    }

    public abstract class ClickableSpan : CharacterStyle, IUpdateAppearance
    {
        protected ClickableSpan() { }
        public abstract void OnClick(View widget);
        /// <summary>
        /// Only underlines, unlike Android, which also sets the paint color to its link color.
        /// </summary>
        public override void UpdateDrawState(TextPaint ds) { ds.UnderlineText = true; }
    }

    public class ForegroundColorSpan : CharacterStyle, IUpdateAppearance, Android.Text.IParcelableSpan
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color; }
        public Color ForegroundColor { get; }
    }

    public class AbsoluteSizeSpan : MetricAffectingSpan
    {
        public AbsoluteSizeSpan(int size) { Size = size; }
        public int Size { get; }
    }

    public class StyleSpan : MetricAffectingSpan
    {
        public StyleSpan(TypefaceStyle style) { Style = style; }
        public TypefaceStyle Style { get; }
    }

    public class SuperscriptSpan : MetricAffectingSpan { public SuperscriptSpan() { } }

    public abstract class ReplacementSpan : MetricAffectingSpan
    {
    }

    public abstract class DynamicDrawableSpan : ReplacementSpan
    {
        protected DynamicDrawableSpan() { }
        protected DynamicDrawableSpan(SpanAlign verticalAlignment) { VerticalAlignment = verticalAlignment; }
        public SpanAlign VerticalAlignment { get; }
        public abstract Drawable Drawable { get; }
    }

    public enum SpanAlign { Bottom = 0, Baseline = 1, Center = 2 }

    public class ImageSpan : DynamicDrawableSpan
    {
        readonly Drawable _drawable;
        public ImageSpan(Drawable drawable) { _drawable = drawable; }
        public override Drawable Drawable => _drawable;
    }
}

namespace Android.Graphics
{
    public partial class Paint
    {
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public class BaseMovementMethod : Java.Lang.Object, IMovementMethod { }
    public class ScrollingMovementMethod : BaseMovementMethod { }

    /// <summary>Clicks on a ClickableSpan through TextView.ClickSpan.</summary>
    public class LinkMovementMethod : ScrollingMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

}

namespace Android.Text.Format
{
    public static class DateFormat { }
}
