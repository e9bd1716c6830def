// Stands in for Mono.Android's Android.Widget.TextView / EditText / Button and the compound buttons: text, hint,
// colours, size, typeface, gravity, input type, filters kept; text changes raise BeforeTextChanged/TextChanged/
// AfterTextChanged and the text watchers; checked changes raise CheckedChange; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;
using Math = System.Math;

namespace Android.Widget
{
    public class TextView : View, ViewTreeObserver.IOnPreDrawListener
    {
        ICharSequence _text = new Java.Lang.String("");
        readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();
        IInputFilter[] _filters = new IInputFilter[0];
        ColorStateList _textColors = ColorStateList.ValueOf(Color.Black);
        bool _settingText;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { if (attrs != null) ApplyTextAttributes(attrs); }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        void ApplyTextAttributes(IAttributeSet attrs)
        {
            var res = AndroidHost.Resources;
            var x = attrs as XmlAttributeSet;
            string A(string n) => res.Resolve(x != null ? x.Android(n) : attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, n));
            var style = x?.Find("style");
            var styleItems = style != null ? res.GetStyle(res.GetReferenceId(style)) : new Dictionary<string, string>();
            string S(string n) => A(n) ?? (styleItems.TryGetValue("android:" + n, out var v) ? res.Resolve(v) : null);
            if (S("text") is string t) _text = new Java.Lang.String(t);
            if (S("hint") is string h) HintFormatted = new Java.Lang.String(h);
            if (ResourceTable.TryParseColor(S("textColor"), out var c)) _textColors = ColorStateList.ValueOf(new Color(c));
            if (ResourceTable.TryParseColor(S("textColorHint"), out var hc)) HintTextColors = ColorStateList.ValueOf(new Color(hc));
            if (ResourceTable.TryParseDimension(S("textSize"), out var ts)) TextSize = ts;
            if (S("gravity") is string g) Gravity = ViewGroup.LayoutParams.ParseGravity(g);
            if (int.TryParse(S("maxLines"), out var ml)) MaxLines = ml;
            if (int.TryParse(S("lines"), out var ln)) { MaxLines = ln; MinLines = ln; }
            if (S("singleLine") == "true") { MaxLines = 1; }
            if (S("textAllCaps") == "true") AllCaps = true;
            if (int.TryParse(S("maxLength"), out var max)) _filters = new IInputFilter[] { new InputFilterLengthFilter(max) };
            if (S("textStyle") is string st) Typeface = Typeface.DefaultFromStyle(st.Contains("bold") ? (st.Contains("italic") ? TypefaceStyle.BoldItalic : TypefaceStyle.Bold) : st.Contains("italic") ? TypefaceStyle.Italic : TypefaceStyle.Normal);
            if (S("inputType") is string it) _inputType = ParseInputType(it);
            if (S("imeOptions") is string io) ImeOptions = io.Contains("actionDone") ? ImeAction.Done : io.Contains("actionNext") ? ImeAction.Next : io.Contains("actionSearch") ? ImeAction.Search : io.Contains("actionGo") ? ImeAction.Go : io.Contains("actionSend") ? ImeAction.Send : ImeAction.Unspecified;
            if (S("ellipsize") is string el) Ellipsize = el == "end" ? TextUtils.TruncateAt.End : el == "start" ? TextUtils.TruncateAt.Start : el == "middle" ? TextUtils.TruncateAt.Middle : el == "marquee" ? TextUtils.TruncateAt.Marquee : null;
        }

        static InputTypes ParseInputType(string v)
        {
            InputTypes r = 0;
            foreach (var p in v.Split('|').Select(s => s.Trim()))
            {
                switch (p)
                {
                    case "text": r |= InputTypes.ClassText; break;
                    case "number": r |= InputTypes.ClassNumber; break;
                    case "numberDecimal": r |= InputTypes.ClassNumber | InputTypes.NumberFlagDecimal; break;
                    case "numberSigned": r |= InputTypes.ClassNumber | InputTypes.NumberFlagSigned; break;
                    case "numberPassword": r |= InputTypes.ClassNumber | InputTypes.NumberVariationPassword; break;
                    case "phone": r |= InputTypes.ClassPhone; break;
                    case "textPassword": r |= InputTypes.ClassText | InputTypes.TextVariationPassword; break;
                    case "textVisiblePassword": r |= InputTypes.ClassText | InputTypes.TextVariationVisiblePassword; break;
                    case "textEmailAddress": r |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress; break;
                    case "textUri": r |= InputTypes.ClassText | InputTypes.TextVariationUri; break;
                    case "textMultiLine": r |= InputTypes.ClassText | InputTypes.TextFlagMultiLine; break;
                    case "textCapCharacters": r |= InputTypes.ClassText | InputTypes.TextFlagCapCharacters; break;
                    case "textCapWords": r |= InputTypes.ClassText | InputTypes.TextFlagCapWords; break;
                    case "textCapSentences": r |= InputTypes.ClassText | InputTypes.TextFlagCapSentences; break;
                    case "textNoSuggestions": r |= InputTypes.ClassText | InputTypes.TextFlagNoSuggestions; break;
                    case "date": r |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationDate; break;
                    case "time": r |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationTime; break;
                    case "datetime": r |= InputTypes.ClassDatetime; break;
                }
            }
            return r;
        }

        // ---- text ----
        public string Text { get => _text?.ToString() ?? ""; set => SetText(value == null ? null : new Java.Lang.String(value), BufferType.Normal); }
        public ICharSequence TextFormatted { get => _text; set => SetText(value, BufferType.Normal); }
        public virtual void SetText(ICharSequence text, BufferType type)
        {
            text ??= new Java.Lang.String("");
            var old = _text;
            var oldLen = old?.Length() ?? 0;
            if (!_settingText)
            {
                foreach (var w in _watchers.ToList()) w.BeforeTextChanged(old, 0, oldLen, text.Length());
                BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, oldLen, text.Length()));
            }
            // The text is stored as given, and no input filter set by SetFilters or maxLength is
            // run over it, unlike Android, where setText passes the new text through each filter
            // first; text given to an EditText is wrapped in a SpannableStringBuilder.
            _text = this is EditText && !(text is IEditable) ? new SpannableStringBuilder(text) : text;
            OnTextChanged(_text, 0, oldLen, _text.Length());
            if (!_settingText)
            {
                _settingText = true;
                try
                {
                    foreach (var w in _watchers.ToList()) w.OnTextChanged(_text, 0, oldLen, _text.Length());
                    TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, oldLen, _text.Length()));
                    var editable = _text as IEditable ?? new SpannableStringBuilder(_text);
                    foreach (var w in _watchers.ToList()) w.AfterTextChanged(editable);
                    AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
                }
                finally { _settingText = false; }
            }
            RequestLayout();
        }
        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter) { }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>The keyboard's action key (Done/Next/...): runs the editor action listener and EditorAction handlers.</summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            if (EditorAction != null) { var e = new EditorActionEventArgs(false, actionCode, null); EditorAction(this, e); if (e.Handled) return; }
            // Only Done is acted on, by hiding the soft keyboard; Next does nothing here, unlike
            // Android, where the default handling moves focus to the next focusable view.
            if (actionCode == ImeAction.Done)
            {
                var imm = Context?.GetSystemService(Context.InputMethodService) as InputMethodManager;
                imm?.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
            }
        }

        public string Hint { get => HintFormatted?.ToString(); set => HintFormatted = value == null ? null : new Java.Lang.String(value); }
        public ICharSequence HintFormatted { get; set; }
        public ColorStateList HintTextColors { get; private set; } = ColorStateList.ValueOf(Color.Gray);
        public int CurrentHintTextColor => HintTextColors.DefaultColor;
        public void SetHintTextColor(Color color) => HintTextColors = ColorStateList.ValueOf(color);
        public string Error { get; set; }

        public int CurrentTextColor => _textColors.GetColorForState(DrawableState(), _textColors.DefaultColor);
        public virtual void SetTextColor(Color color) => _textColors = ColorStateList.ValueOf(color);
        public virtual void SetTextColor(ColorStateList colors) => _textColors = colors ?? ColorStateList.ValueOf(Color.Black);
        public void SetLinkTextColor(Color color) => LinkTextColors = ColorStateList.ValueOf(color);
        public void SetLinkTextColor(ColorStateList colors) => LinkTextColors = colors;
        public ColorStateList LinkTextColors { get; private set; }
        public void SetHighlightColor(Color color) => HighlightColor = color;
        public int HighlightColor { get; private set; }
        public virtual float TextSize { get; set; } = 14f * AndroidHost.Density;
        public void SetTextSize(ComplexUnitType unit, float size) { TextSize = TypedValue.ApplyDimension(unit, size, null); RequestLayout(); }
        public Typeface Typeface { get; set; } = Typeface.Default;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        public int MinLines { get; set; }
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetMinLines(int minLines) => MinLines = minLines;
        public void SetSingleLine() => SetSingleLine(true);
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        /// <summary>
        /// Counts only '\n'-separated lines, capped by MaxLines and never below 1. Android counts
        /// the wrapped lines of the laid-out text and gives 0 when there is no layout yet.
        /// </summary>
        public int LineCount => Math.Max(1, Math.Min(MaxLines, Text.Split('\n').Length));
        public int LineHeight => (int)(TextSize * LineSpacingMultiplier + LineSpacingExtra + 0.5f);
        public float LineSpacingExtra { get; private set; }
        /// <summary>
        /// Defaults to 1.2, unlike Android, whose spacing multiplier defaults to 1.0. LineHeight is
        /// derived from TextSize rather than from the font's metrics: a text size of 40 gives a
        /// line height of 48.
        /// </summary>
        public float LineSpacingMultiplier { get; private set; } = 1.2f;
        public void SetLineSpacing(float add, float mult) { LineSpacingExtra = add; LineSpacingMultiplier = mult; }
        public float LetterSpacing { get; set; }
        public bool AllCaps { get; private set; }
        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;
        public bool IncludeFontPadding { get; private set; } = true;
        public void SetIncludeFontPadding(bool includepad) => IncludeFontPadding = includepad;
        public PaintFlags PaintFlags { get => Paint.Flags; set => Paint.Flags = value; }
        public TextPaint Paint { get; } = new TextPaint();
        public IMovementMethod MovementMethod { get; set; }
        public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;
        public bool TextIsSelectable { get; private set; }
        public void SetMaxHeight(int maxPixels) => MaxHeight = maxPixels;
        /// <summary>
        /// Creates wrap-content layout parameters when none are set. Android's setHeight only sets
        /// the minimum and maximum height.
        /// </summary>
        public void SetHeight(int pixels) { LayoutParameters ??= new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, pixels); SetMinimumHeight(pixels); MaxHeight = pixels; }
        public int MaxHeight { get; private set; } = int.MaxValue;
        /// <summary>
        /// Builds a new Layout on every call and never returns null, unlike Android, which returns
        /// null until the view has been laid out.
        /// </summary>
        public Android.Text.Layout Layout => new Android.Text.Layout(this);

        // ---- input ----
        InputTypes _inputType = InputTypes.ClassText;
        public InputTypes InputType { get => _inputType; set => _inputType = value; }
        public void SetRawInputType(InputTypes type) => _inputType = type;
        public ImeAction ImeOptions { get; set; }
        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];

        // ---- compound drawables ----
        Drawable[] _compound = new Drawable[4];
        public Drawable[] GetCompoundDrawables() => (Drawable[])_compound.Clone();
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) => _compound = new[] { left, top, right, bottom };
        /// <summary>
        /// Stores the drawables exactly as SetCompoundDrawables does and does not set their bounds,
        /// unlike Android, which sets each drawable's bounds to its intrinsic size.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => _compound = new[] { left, top, right, bottom };
        public int CompoundDrawablePadding { get; set; }

        /// <summary>
        /// Width is estimated as the longest line's character count times half the text size: 10
        /// characters at size 40 give 200. Android measures the actual glyphs.
        /// </summary>
        internal override int ContentWidth() => (int)(Text.Split('\n').Select(l => l.Length).DefaultIfEmpty(0).Max() * TextSize * 0.5f);
        internal override int ContentHeight() => LineCount * LineHeight;

        public bool OnPreDraw() => true;

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        protected override IParcelable OnSaveInstanceState() => base.OnSaveInstanceState();
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; FocusableInTouchMode = true; Clickable = true; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; FocusableInTouchMode = true; Clickable = true; }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; FocusableInTouchMode = true; Clickable = true; }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Focusable = true; FocusableInTouchMode = true; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; Focusable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; Focusable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; Focusable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Clickable = true; Focusable = true; }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Clickable = true; }
    }

    public interface ICheckable
    {
        bool Checked { get; set; }
        void Toggle();
    }

    public abstract class CompoundButton : Button, ICheckable
    {
        bool _checked;
        bool _broadcasting;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { Init(attrs); }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(attrs); }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        void Init(IAttributeSet attrs) { if (attrs is XmlAttributeSet x && AndroidHost.Resources.Resolve(x.Android("checked")) == "true") _checked = true; }

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                RefreshDrawableState();
                if (_broadcasting) return;
                _broadcasting = true;
                try
                {
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                    OnCheckedChangedInternal(value);
                }
                finally { _broadcasting = false; }
            }
        }
        internal virtual void OnCheckedChangedInternal(bool isChecked) { }
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public ColorStateList ButtonTintList { get; set; }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public override void Toggle() { if (!Checked) Checked = true; }
        internal override void OnCheckedChangedInternal(bool isChecked) { if (isChecked) (Parent as RadioGroup)?.ChildChecked(this); }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// A plain property that does not refresh the drawable state, unlike Android's setChecked.
        /// </summary>
        public virtual bool Checked { get; set; }
        public virtual void Toggle() => Checked = !Checked;
    }
}

namespace Android.Text
{
    public class Layout : Java.Lang.Object
    {
        readonly Android.Widget.TextView _view;
        internal Layout(Android.Widget.TextView view) { _view = view; }
        // characters of the line cut off by the ellipsis: those past the laid-out width, measured as the view measures text
        public int GetEllipsisCount(int line)
        {
            var lines = _view.Text.Split('\n');
            // Returns 0 when Ellipsize is unset, when the view has no width or text size yet, or
            // when the line is out of range.
            if (_view.Ellipsize == null || _view.Width <= 0 || _view.TextSize <= 0 || line < 0 || line >= Math.Min(lines.Length, _view.LineCount)) return 0;
            // Uses the same half-text-size-per-character estimate as ContentWidth, not a measured
            // layout. Example: width 220, padding 10 on each side and text size 40 give 10 fitting
            // characters, so a 14-character line reports 4 cut off.
            int fits = (int)((_view.Width - _view.PaddingLeft - _view.PaddingRight) / (_view.TextSize * 0.5f));
            return Math.Max(0, lines[line].Length - Math.Max(0, fits));
        }
        public int Height => _view.LineCount * _view.LineHeight;
    }

}
