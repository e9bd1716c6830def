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
        IOnEditorActionListener _editorListener;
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
        public void SetText(string text, BufferType type) => SetText(text == null ? null : new Java.Lang.String(text), type);
        public void SetText(int resid) => Text = Resources.GetString(resid);
        public void SetText(int resid, BufferType type) => Text = Resources.GetString(resid);
        public void SetText(char[] text, int start, int len) => Text = new string(text, start, len);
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
        public void SetText(ICharSequence text) => SetText(text, BufferType.Normal);
        public void Append(string text) => Text = Text + text;
        public void Append(ICharSequence text) => Text = Text + text;
        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter) { }
        public int Length() => _text?.Length() ?? 0;
        public IEditable EditableText => _text as IEditable;

        /// <summary>Types text as the keyboard would: input filters apply, then the text-change events.</summary>
        public void TypeText(string text)
        {
            ICharSequence src = new Java.Lang.String(text ?? "");
            var dest = new SpannableString(Text);
            foreach (var f in _filters)
            {
                var r = f.FilterFormatted(src, 0, src.Length(), dest, dest.Length(), dest.Length());
                if (r != null) src = r;
            }
            Text = Text + src;
        }

        /// <summary>The ClickableSpans in the text (a test can click a link with span.OnClick(textView)).</summary>
        public IList<Android.Text.Style.ClickableSpan> ClickableSpans => (_text as SpannableStringInternal)?.GetSpans<Android.Text.Style.ClickableSpan>(0, Length()).ToList() ?? new List<Android.Text.Style.ClickableSpan>();

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);
        public void SetOnEditorActionListener(IOnEditorActionListener l) => _editorListener = l;

        /// <summary>The keyboard's action key (Done/Next/...): runs the editor action listener and EditorAction handlers.</summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            if (_editorListener != null && _editorListener.OnEditorAction(this, actionCode, null)) return;
            if (EditorAction != null) { var e = new EditorActionEventArgs(false, actionCode, null); EditorAction(this, e); if (e.Handled) return; }
            if (actionCode == ImeAction.Done)
            {
                var imm = Context?.GetSystemService(Context.InputMethodService) as InputMethodManager;
                imm?.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
            }
        }

        public string Hint { get => HintFormatted?.ToString(); set => HintFormatted = value == null ? null : new Java.Lang.String(value); }
        public ICharSequence HintFormatted { get; set; }
        public void SetHint(int resid) => Hint = Resources.GetString(resid);
        public ColorStateList HintTextColors { get; private set; } = ColorStateList.ValueOf(Color.Gray);
        public int CurrentHintTextColor => HintTextColors.DefaultColor;
        public void SetHintTextColor(Color color) => HintTextColors = ColorStateList.ValueOf(color);
        public void SetHintTextColor(ColorStateList colors) => HintTextColors = colors;
        public string Error { get; set; }
        public void SetError(string error, Drawable icon) => Error = error;

        // ---- appearance ----
        public ColorStateList TextColors => _textColors;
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
        public void SetTextSize(float size) => SetTextSize(ComplexUnitType.Sp, size);
        public Typeface Typeface { get; set; } = Typeface.Default;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        public int MinLines { get; set; }
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetMinLines(int minLines) => MinLines = minLines;
        public void SetLines(int lines) { MaxLines = lines; MinLines = lines; }
        public void SetSingleLine() => SetSingleLine(true);
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public int LineCount => Math.Max(1, Math.Min(MaxLines, Text.Split('\n').Length));
        public int LineHeight => (int)(TextSize * LineSpacingMultiplier + LineSpacingExtra + 0.5f);
        public float LineSpacingExtra { get; private set; }
        public float LineSpacingMultiplier { get; private set; } = 1.2f;
        public void SetLineSpacing(float add, float mult) { LineSpacingExtra = add; LineSpacingMultiplier = mult; }
        public float LetterSpacing { get; set; }
        public bool AllCaps { get; private set; }
        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;
        public bool IncludeFontPadding { get; private set; } = true;
        public void SetIncludeFontPadding(bool includepad) => IncludeFontPadding = includepad;
        public void SetShadowLayer(float radius, float dx, float dy, Color color) { }
        public void SetTextAppearance(int resId) => ApplyStyle(resId);
        public void SetTextAppearance(Context context, int resId) => ApplyStyle(resId);
        void ApplyStyle(int resId)
        {
            var res = AndroidHost.Resources;
            foreach (var kv in res.GetStyle(resId))
            {
                var v = res.Resolve(kv.Value);
                switch (kv.Key)
                {
                    case "android:textColor": if (ResourceTable.TryParseColor(v, out var c)) _textColors = ColorStateList.ValueOf(new Color(c)); break;
                    case "android:textSize": if (ResourceTable.TryParseDimension(v, out var s)) TextSize = s; break;
                    case "android:textAllCaps": AllCaps = v == "true"; break;
                }
            }
        }
        public PaintFlags PaintFlags { get => Paint.Flags; set => Paint.Flags = value; }
        public TextPaint Paint { get; } = new TextPaint();
        public int AutoLinkMask { get; set; }
        public bool LinksClickable { get; set; } = true;
        public IMovementMethod MovementMethod { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public IKeyListener KeyListener { get; set; }
        public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;
        public bool TextIsSelectable { get; private set; }
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetEms(int ems) { }
        public void SetMaxEms(int maxems) { }
        public void SetMaxHeight(int maxPixels) => MaxHeight = maxPixels;
        public void SetMaxWidth(int maxPixels) => MaxWidth = maxPixels;
        public void SetMinHeight(int minPixels) => SetMinimumHeight(minPixels);
        public void SetMinWidth(int minPixels) => SetMinimumWidth(minPixels);
        public void SetHeight(int pixels) { LayoutParameters ??= new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, pixels); SetMinimumHeight(pixels); MaxHeight = pixels; }
        public void SetWidth(int pixels) { SetMinimumWidth(pixels); MaxWidth = pixels; }
        public int MaxHeight { get; private set; } = int.MaxValue;
        public int MaxWidth { get; private set; } = int.MaxValue;
        public bool FreezesText { get; set; }
        public int TotalPaddingLeft => PaddingLeft;
        public int TotalPaddingTop => PaddingTop;
        public int ExtendedPaddingTop => PaddingTop;
        public Android.Text.Layout Layout => new Android.Text.Layout(this);
        public TextAlignment TextAlignmentValue { get; set; }

        // ---- input ----
        InputTypes _inputType = InputTypes.ClassText;
        public InputTypes InputType { get => _inputType; set => _inputType = value; }
        public void SetRawInputType(InputTypes type) => _inputType = type;
        public ImeAction ImeOptions { get; set; }
        public void SetImeActionLabel(ICharSequence label, ImeAction actionId) { }
        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];
        public IInputFilter[] GetFilters() => _filters;
        public bool IsCursorVisible { get; private set; } = true;
        public void SetCursorVisible(bool visible) => IsCursorVisible = visible;
        public int SelectionStart { get; protected set; }
        public int SelectionEnd { get; protected set; }
        public bool HasSelection => SelectionStart != SelectionEnd;
        public void SetSelectAllOnFocus(bool selectAllOnFocus) { }

        // ---- compound drawables ----
        Drawable[] _compound = new Drawable[4];
        public Drawable[] GetCompoundDrawables() => (Drawable[])_compound.Clone();
        public Drawable[] GetCompoundDrawablesRelative() => (Drawable[])_compound.Clone();
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) => _compound = new[] { left, top, right, bottom };
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => _compound = new[] { left, top, right, bottom };
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) => _compound = new[] { D(left), D(top), D(right), D(bottom) };
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) => _compound = new[] { start, top, end, bottom };
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) => _compound = new[] { D(start), D(top), D(end), D(bottom) };
        Drawable D(int id) => id == 0 ? null : Resources.GetDrawable(id);
        public int CompoundDrawablePadding { get; set; }
        public ColorStateList CompoundDrawableTintList { get; set; }

        internal override int ContentWidth() => (int)(Text.Split('\n').Select(l => l.Length).DefaultIfEmpty(0).Max() * TextSize * 0.5f);
        internal override int ContentHeight() => LineCount * LineHeight;

        public bool OnPreDraw() => true;

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public interface IOnEditorActionListener { bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e); }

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
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Focusable = true; FocusableInTouchMode = true; Clickable = true; }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Focusable = true; FocusableInTouchMode = true; }
        public void SetSelection(int index) { SelectionStart = SelectionEnd = Math.Max(0, Math.Min(index, Length())); }
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = Length(); }
        public void ExtendSelection(int index) => SelectionEnd = index;
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IListAdapter Adapter { get; set; }
        public int Threshold { get; set; } = 2;
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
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
        IOnCheckedChangeListener _listener;
        bool _broadcasting;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { Init(attrs); }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(attrs); }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Init(attrs); }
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
                    _listener?.OnCheckedChanged(this, value);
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
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;
        public Drawable ButtonDrawable { get; private set; }
        public void SetButtonDrawable(Drawable drawable) => ButtonDrawable = drawable;
        public void SetButtonDrawable(int resId) => ButtonDrawable = resId == 0 ? null : Resources.GetDrawable(resId);
        public ColorStateList ButtonTintList { get; set; }

        public interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }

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
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override void Toggle() { if (!Checked) Checked = true; }
        internal override void OnCheckedChangedInternal(bool isChecked) { if (isChecked) (Parent as RadioGroup)?.ChildChecked(this); }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Switch(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public ColorStateList ThumbTintList { get; set; }
        public ColorStateList TrackTintList { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CheckedTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual bool Checked { get; set; }
        public virtual void Toggle() => Checked = !Checked;
        public void SetCheckMarkDrawable(Drawable d) { }
        public void SetCheckMarkDrawable(int resId) { }
    }
}

namespace Android.Text
{
    public class Layout : Java.Lang.Object
    {
        readonly Android.Widget.TextView _view;
        internal Layout(Android.Widget.TextView view) { _view = view; }
        public int LineCount => _view.LineCount;
        public int GetEllipsisCount(int line) => 0;
        public int GetLineEnd(int line) => _view.Length();
        public int GetLineStart(int line) => 0;
        public int GetLineForOffset(int offset) => 0;
        public float GetLineWidth(int line) => _view.ContentWidth();
        public int GetLineBottom(int line) => (line + 1) * _view.LineHeight;
        public int GetLineTop(int line) => line * _view.LineHeight;
        public int Height => _view.LineCount * _view.LineHeight;
    }

}
