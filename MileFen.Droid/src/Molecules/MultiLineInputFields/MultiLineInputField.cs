/*
 * Wraps an EditText in a bordered container to make a multi-line text field whose look follows an
 * interaction state and a content state. ConstructComponent creates the EditText, hooks its text
 * and focus events, then applies style defaults through the property setters, which push each
 * value into the EditText. Focus moves the field between Idle and Active. InteractionState enables
 * or disables editing and drops focus when leaving Active. Each state change repaints through
 * UpdateStateStyle.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.MultiLineInputField;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.MultiLineInputFields;
using MileFen.Core.Resources.Styles.InputFields;
using MileFen.Core.Resources.Styles.MultiLineInputFields;
using MileFen.Droid.Resources.Utils;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.MultiLineInputFields
{
    /// <summary>
    /// A bordered multi-line text input: keeps its text, raises ValueChanged on each change and
    /// FocusChanged on focus changes, and goes Active while focused.
    /// </summary>
    public class MultiLineInputField : Container, IMultiLineInputField
    {
        private EditText _editText;
        private MultiLineInputFieldInteractionState _interactionState;
        private MultiLineInputFieldContentState _contentState;
        private float _lineHeight;
        /// <summary>
        /// Defaults that ConstructComponent passes to the InitialLines and AutoCorrect setters.
        /// </summary>
        private int _initialLines = 3;
        private float _kerning;
        private FontStyle _fontStyle;
        private float _textSize;
        private bool _autoCorrect = true;
        private float _inputFieldPaddingTop, _inputFieldPaddingRight, _inputFieldPaddingBottom, _inputFieldPaddingLeft;

        public MultiLineInputField(Context context) : base(context) { }
        protected MultiLineInputField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public MultiLineInputField(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public event EventHandler<string> ValueChanged;
        public event EventHandler<bool> FocusChanged;
        public event EventHandler<MultiLineInputFieldInteractionState> InteractionStateChanged;

        public EditText EditText => _editText;

        public StateStyling StateStyling { get; set; } = new StateStyling();

        public MultiLineInputFieldInteractionState InteractionState
        {
            get => _interactionState;
            set
            {
                // Setting the same state returns early, so no event or notification is raised for
                // it.
                if (_interactionState == value) return;
                _interactionState = value;
                // Only ReadOnly disables the EditText.
                _editText.Enabled = value != MultiLineInputFieldInteractionState.ReadOnly;
                // The state is stored before ClearFocus, so the focus change this triggers sees a
                // state other than Active and does not switch it back to Idle.
                if (value != MultiLineInputFieldInteractionState.Active && _editText.IsFocused) _editText.ClearFocus();
                UpdateStateStyle();
                InteractionStateChanged?.Invoke(this, value);
                NotifyPropertyChanged(nameof(InteractionState));
            }
        }

        public MultiLineInputFieldContentState ContentState
        {
            get => _contentState;
            set
            {
                _contentState = value;
                UpdateStateStyle();
            }
        }

        public float LineHeight
        {
            get => _lineHeight;
            set
            {
                _lineHeight = value;
                // LineHeight is in sp. The spacing added per line is the line height in pixels
                // minus the current text size, never below zero; for example, 60 px against 42 px
                // text adds 18 px.
                var pixels = TypedValue.ApplyDimension(ComplexUnitType.Sp, value, Resources.DisplayMetrics);
                _editText.SetLineSpacing(Math.Max(0, pixels - _editText.TextSize), 1f);
            }
        }

        public int InitialLines
        {
            get => _initialLines;
            set
            {
                _initialLines = value;
                _editText.SetMinLines(value);
            }
        }

        /// <summary>
        /// Kerning is divided by 30 to give the EditText letter spacing in ems; a kerning of 1.5
        /// gives 0.05.
        /// </summary>
        public float Kerning { get => _kerning; set { _kerning = value; _editText.LetterSpacing = value / 30; } }

        public FontStyle FontStyle
        {
            get => _fontStyle;
            set
            {
                _fontStyle = value;
                var typeface = ResourceUtils.FontForFontStyle(value);
                // A null typeface leaves the current one in place, though FontStyle still stores
                // the new value.
                if (typeface != null) _editText.SetTypeface(typeface, Android.Graphics.TypefaceStyle.Normal);
            }
        }

        public float TextSize { get => _textSize; set { _textSize = value; _editText.SetTextSize(ComplexUnitType.Sp, value); } }

        public string Text
        {
            get => _editText.Text;
            set
            {
                // Null compares as empty, so setting null or the current text does nothing. Any
                // other value raises TextChanged, which reports the change.
                if (_editText.Text == (value ?? string.Empty)) return;
                _editText.Text = value;
            }
        }

        public bool AutoCorrect
        {
            get => _autoCorrect;
            set
            {
                _autoCorrect = value;
                // Each set rebuilds the whole input type: text and multi-line, plus either
                // auto-correct or no suggestions.
                _editText.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine | (value ? InputTypes.TextFlagAutoCorrect : InputTypes.TextFlagNoSuggestions);
            }
        }

        public string HintText { get => _editText.Hint; set => _editText.Hint = value; }

        public float InputFieldPaddingTop { get => _inputFieldPaddingTop; set { _inputFieldPaddingTop = value; UpdateInputPadding(); } }
        public float InputFieldPaddingRight { get => _inputFieldPaddingRight; set { _inputFieldPaddingRight = value; UpdateInputPadding(); } }
        public float InputFieldPaddingBottom { get => _inputFieldPaddingBottom; set { _inputFieldPaddingBottom = value; UpdateInputPadding(); } }
        public float InputFieldPaddingLeft { get => _inputFieldPaddingLeft; set { _inputFieldPaddingLeft = value; UpdateInputPadding(); } }

        /// <summary>
        /// This hides the base RequestFocus, so focus goes to the EditText only when the call is
        /// made through this type.
        /// </summary>
        public new void RequestFocus() => _editText.RequestFocus();

        public override void ClearFocus()
        {
            _editText?.ClearFocus();
            base.ClearFocus();
        }

        public void ClearText() => Text = string.Empty;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            Padding = MultiLineInputFieldStyles.MultiLineInputFieldStyle.Padding;
            Spacing = MultiLineInputFieldStyles.MultiLineInputFieldStyle.Spacing;
            CornerRadius = MultiLineInputFieldStyles.MultiLineInputFieldStyle.CornerRadius;
            _editText = new EditText(Context) { LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
            // Transparent so the container's own background and border show through.
            _editText.SetBackgroundColor(Android.Graphics.Color.Transparent);
            _editText.TextChanged += (s, e) =>
            {
                ValueChanged?.Invoke(this, _editText.Text);
                NotifyPropertyChanged(nameof(Text));
            };
            _editText.FocusChange += OnFocusChanged;
            AddView(_editText);
            // TextSize is set before LineHeight because the line spacing is computed from the
            // current text size.
            TextSize = MultiLineInputFieldStyles.MultiLineInputFieldStyle.TextSize;
            LineHeight = MultiLineInputFieldStyles.MultiLineInputFieldStyle.LineHeight;
            Kerning = MultiLineInputFieldStyles.MultiLineInputFieldStyle.Kerning;
            InputFieldPaddingTop = MultiLineInputFieldStyles.MultiLineInputFieldStyle.InputFieldPaddingTop;
            InputFieldPaddingBottom = MultiLineInputFieldStyles.MultiLineInputFieldStyle.InputFieldPaddingBottom;
            InputFieldPaddingRight = MultiLineInputFieldStyles.MultiLineInputFieldStyle.InputFieldPaddingRight;
            InputFieldPaddingLeft = MultiLineInputFieldStyles.MultiLineInputFieldStyle.InputFieldPaddingLeft;
            InitialLines = _initialLines;
            AutoCorrect = _autoCorrect;
            // Idle values are copied from the shared input field idle style into StateStyling
            // before the first UpdateStateStyle reads them.
            StateStyling.IdleBorderWidth = InputFieldStyles.InputFieldIdleStyle.BorderWidth;
            StateStyling.IdleTextColor = InputFieldStyles.InputFieldIdleStyle.TextColor;
            StateStyling.IdleHintTextColor = InputFieldStyles.InputFieldIdleStyle.HintTextColor;
            StateStyling.IdleBackgroundColor = InputFieldStyles.InputFieldIdleStyle.BackgroundColor;
            StateStyling.IdleBorderColor = InputFieldStyles.InputFieldIdleStyle.BorderColor;
            UpdateStateStyle();
        }

        private void OnFocusChanged(object sender, FocusChangeEventArgs e)
        {
            // Focus only moves the state between Idle and Active; other states such as ReadOnly
            // are left alone, while FocusChanged is raised in every case.
            if (e.HasFocus && _interactionState == MultiLineInputFieldInteractionState.Idle) InteractionState = MultiLineInputFieldInteractionState.Active;
            else if (!e.HasFocus && _interactionState == MultiLineInputFieldInteractionState.Active) InteractionState = MultiLineInputFieldInteractionState.Idle;
            FocusChanged?.Invoke(this, e.HasFocus);
        }

        private void UpdateInputPadding()
        {
            // Paddings are in dp, converted to pixels and truncated on each change; the null check
            // lets the setters run before the EditText exists.
            _editText?.SetPadding((int)Context.DpToPixels(_inputFieldPaddingLeft), (int)Context.DpToPixels(_inputFieldPaddingTop),
                (int)Context.DpToPixels(_inputFieldPaddingRight), (int)Context.DpToPixels(_inputFieldPaddingBottom));
        }

        private void UpdateStateStyle()
        {
            if (_editText == null) return;
            var active = _interactionState == MultiLineInputFieldInteractionState.Active;
            BackgroundColor = StateStyling.IdleBackgroundColor;
            // Error content takes precedence over interaction for the border colour; otherwise
            // Active uses the active style colour and every other state the idle one.
            BorderColor = _contentState == MultiLineInputFieldContentState.Error ? MileFen.Core.Resources.OpcoColors.SolneriaColors.UINegative
                : active ? InputFieldStyles.InputFieldActiveStyle.BorderColor : StateStyling.IdleBorderColor;
            // Only the border reacts to Active; background, text and hint colours always use the
            // idle values.
            BorderWidth = active ? InputFieldStyles.InputFieldActiveStyle.BorderWidth : StateStyling.IdleBorderWidth;
            _editText.SetTextColor(StateStyling.IdleTextColor.ToAndroidColor());
            _editText.SetHintTextColor(StateStyling.IdleHintTextColor.ToAndroidColor());
        }
    }
}
