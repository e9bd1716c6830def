/*
 * Wraps an Android EditText in a bordered horizontal row and keeps two states that drive its look:
 * an interaction state such as Idle, Active or ReadOnly, and a content state such as None,
 * Populated or Error. Focus moves the interaction state between Idle and Active, and text edits
 * move the content state between None and Populated. Both state setters restyle the row through
 * UpdateStateStyle and raise their events. The EditText's text, focus, click and editor-action
 * events are hooked in ConstructComponent and unhooked in Dispose. The input type is rebuilt from
 * InputType, SecureContent and AutoCorrect together in UpdateInputType.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.InputFields;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.MultiLineInputFields;
using MileFen.Core.Resources.Styles.InputFields;
using MileFen.Droid.Resources.Utils;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.InputFields
{
    /// <summary>
    /// Base of the input fields: a bordered row holding an EditText. It keeps its text, raises
    /// ValueChanged on each change, goes Active while focused and Idle when not, and raises
    /// KeyboardReturnButtonClicked (and runs KeyboardReturnButtonClick) on the keyboard's action.
    /// </summary>
    public abstract class BaseInputField : Container, IBaseInputField
    {
        private InputFieldInteractionState _interactionState;
        private InputFieldContentState _contentState;
        private InputFieldInputType _inputType;
        private KeyboardReturnButtonType _keyboardReturnButtonType;
        /// <summary>
        /// Starts true. When false, the Active state does not pull focus, and taps raise
        /// FocusRequestedWhileNotFocusable.
        /// </summary>
        private bool _isFocusable = true;
        private float _lineHeight;
        private float _kerning;
        private FontStyle _fontStyle;
        /// <summary>
        /// The requested width in dp; 0 or less means no width was set.
        /// </summary>
        private float _width;
        private float _textSize;
        private bool _autoCorrect;
        private bool _secureContent;
        private Color _textColor;
        private Color _hintTextColor;
        /// <summary>
        /// The EditText's inner padding in dp, converted to pixels in UpdateInputPadding.
        /// </summary>
        private float _inputFieldPaddingTop, _inputFieldPaddingRight, _inputFieldPaddingBottom, _inputFieldPaddingLeft;

        protected BaseInputField(Context context) : base(context) { }
        protected BaseInputField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseInputField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected BaseInputField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public event EventHandler<string> ValueChanged;
        public event EventHandler<bool> FocusChanged;
        public event EventHandler FocusRequestedWhileNotFocusable;
        public event EventHandler<InputFieldInteractionState> InteractionStateChanged;
        public event EventHandler<InputFieldContentState> ContentStateChanged;
        public event EventHandler KeyboardReturnButtonClicked;

        /// <summary>
        /// The row that holds the EditText (and the image or button of the subclasses).
        /// </summary>
        protected Container InputContainer { get; private set; }

        public EditText EditText { get; private set; }

        /// <summary>
        /// Holds the idle colours and border width, which UpdateStateStyle reads for every state
        /// other than Active and the two read-only states.
        /// </summary>
        public StateStyling StateStyling { get; } = new StateStyling();

        /// <summary>
        /// Run by OnEditorAction for every keyboard action, after KeyboardReturnButtonClicked has
        /// been raised.
        /// </summary>
        public IMvxAsyncCommand KeyboardReturnButtonClick { get; set; }

        public InputFieldInteractionState InteractionState
        {
            get => _interactionState;
            set
            {
                // Equal values return early, so no restyle, event or property notice fires.
                if (_interactionState == value) return;
                _interactionState = value;
                // Before ConstructComponent there is no EditText; the state is still stored and
                // the events are still raised.
                if (EditText != null)
                {
                    // Both read-only states disable the EditText, and every other state enables it
                    // again.
                    var readOnly = value == InputFieldInteractionState.ReadOnly || value == InputFieldInteractionState.ReadOnlyButtonEnabled;
                    EditText.Enabled = !readOnly;
                    // The field is assigned above before focus is requested or cleared, so the
                    // focus handler this triggers sees the new state and does not set it a second
                    // time.
                    if (value == InputFieldInteractionState.Active && !EditText.IsFocused && _isFocusable) EditText.RequestFocus();
                    if (value != InputFieldInteractionState.Active && EditText.IsFocused) EditText.ClearFocus();
                }
                UpdateStateStyle();
                InteractionStateChanged?.Invoke(this, value);
                NotifyPropertyChanged(nameof(InteractionState));
            }
        }

        public InputFieldContentState ContentState
        {
            get => _contentState;
            set
            {
                if (_contentState == value) return;
                _contentState = value;
                UpdateStateStyle();
                ContentStateChanged?.Invoke(this, value);
                NotifyPropertyChanged(nameof(ContentState));
            }
        }

        /// <summary>
        /// Rebuilds the whole input type, so the SecureContent and AutoCorrect flags are kept.
        /// </summary>
        public new InputFieldInputType InputType
        {
            get => _inputType;
            set
            {
                _inputType = value;
                UpdateInputType();
            }
        }

        public KeyboardReturnButtonType KeyboardReturnButtonType
        {
            get => _keyboardReturnButtonType;
            set
            {
                _keyboardReturnButtonType = value;
                // Types without a mapping fall back to ImeAction.Unspecified; the EditText must
                // already exist.
                EditText.ImeOptions = value switch
                {
                    KeyboardReturnButtonType.Done => ImeAction.Done,
                    KeyboardReturnButtonType.Search => ImeAction.Search,
                    KeyboardReturnButtonType.Next => ImeAction.Next,
                    KeyboardReturnButtonType.Go => ImeAction.Go,
                    _ => ImeAction.Unspecified
                };
            }
        }

        public Color TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                EditText?.SetTextColor(value.ToAndroidColor());
            }
        }

        public Color HintTextColor
        {
            get => _hintTextColor;
            set
            {
                _hintTextColor = value;
                EditText?.SetHintTextColor(value.ToAndroidColor());
            }
        }

        public Color CursorColor { get; set; }

        public bool ShouldHideKeyboard { get; set; } = true;

        /// <summary>
        /// When false the text cannot be focused; a tap raises FocusRequestedWhileNotFocusable.
        /// </summary>
        public bool IsFocusable
        {
            get => _isFocusable;
            set
            {
                _isFocusable = value;
                // Both flags are set, so the field refuses focus from keys and from touch alike.
                EditText.Focusable = value;
                EditText.FocusableInTouchMode = value;
            }
        }

        public float LineHeight
        {
            get => _lineHeight;
            set
            {
                _lineHeight = value;
                // The line height in sp is converted to pixels, and the text's own height is
                // subtracted to get the extra spacing, floored at 0. Example: 20 sp at a scaled
                // density of 2 gives 40 px; with 16 sp text (32 px) the extra spacing is 8 px.
                // This reads the current text size, so TextSize must be set first, as
                // ConstructComponent does; a later TextSize change does not redo the spacing.
                var lineHeightPixels = TypedValue.ApplyDimension(ComplexUnitType.Sp, value, Resources.DisplayMetrics);
                EditText.SetLineSpacing(Math.Max(0, lineHeightPixels - EditText.TextSize), 1f);
            }
        }

        public float Kerning
        {
            get => _kerning;
            set
            {
                _kerning = value;
                // Example: a Kerning of 3 gives a LetterSpacing of 0.1.
                EditText.LetterSpacing = value / 30;
            }
        }

        public FontStyle FontStyle
        {
            get => _fontStyle;
            set
            {
                _fontStyle = value;
                var typeface = ResourceUtils.FontForFontStyle(value);
                // A null typeface leaves the current one in place.
                if (typeface != null) EditText.SetTypeface(typeface, Android.Graphics.TypefaceStyle.Normal);
            }
        }

        /// <summary>
        /// The width in dp; 0 leaves the layout's width (then the laid-out width is returned).
        /// </summary>
        public new float Width
        {
            get => _width > 0 ? _width : base.Width;
            set
            {
                _width = value;
                // Zero or a negative value leaves the current layout parameters untouched, so it
                // does not undo an earlier width. Example: 200 dp on a density-2 screen sets a
                // width of 400 px, creating wrap-content parameters first if there are none.
                if (value > 0)
                {
                    var layoutParameters = LayoutParameters ?? new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    layoutParameters.Width = (int)Context.DpToPixels(value);
                    LayoutParameters = layoutParameters;
                }
            }
        }

        public float TextSize
        {
            get => _textSize;
            set
            {
                _textSize = value;
                EditText.SetTextSize(ComplexUnitType.Sp, value);
            }
        }

        public string Text
        {
            get => EditText.Text;
            set
            {
                // Null and empty both count as empty text, so assigning either to an empty field
                // does nothing and raises no change events.
                if (EditText.Text == (value ?? string.Empty)) return;
                EditText.Text = value;
            }
        }

        public string HintText
        {
            get => EditText.Hint;
            set => EditText.Hint = value;
        }

        public bool AutoCorrect
        {
            get => _autoCorrect;
            set
            {
                _autoCorrect = value;
                UpdateInputType();
            }
        }

        /// <summary>
        /// Shows the text as password dots.
        /// </summary>
        public bool SecureContent
        {
            get => _secureContent;
            set
            {
                _secureContent = value;
                UpdateInputType();
            }
        }

        public bool ShowHintTextForActiveState { get; set; } = true;

        /// <summary>
        /// Each padding setter reapplies all four sides, converted from dp to pixels.
        /// </summary>
        public float InputFieldPaddingTop { get => _inputFieldPaddingTop; set { _inputFieldPaddingTop = value; UpdateInputPadding(); } }
        public float InputFieldPaddingRight { get => _inputFieldPaddingRight; set { _inputFieldPaddingRight = value; UpdateInputPadding(); } }
        public float InputFieldPaddingBottom { get => _inputFieldPaddingBottom; set { _inputFieldPaddingBottom = value; UpdateInputPadding(); } }
        public float InputFieldPaddingLeft { get => _inputFieldPaddingLeft; set { _inputFieldPaddingLeft = value; UpdateInputPadding(); } }

        /// <summary>
        /// Declared with new, so this check runs only when the method is called through a
        /// BaseInputField reference; a call through a View reference goes to the base method.
        /// </summary>
        public new void RequestFocus()
        {
            if (!_isFocusable)
            {
                FocusRequestedWhileNotFocusable?.Invoke(this, EventArgs.Empty);
                return;
            }
            EditText.RequestFocus();
        }

        public override void ClearFocus()
        {
            // The EditText is cleared first because it holds the actual focus; its focus handler
            // then moves Active back to Idle.
            EditText?.ClearFocus();
            base.ClearFocus();
        }

        public void ClearText()
        {
            // Goes through the Text setter, so clearing an already empty field raises nothing.
            Text = string.Empty;
        }

        public void HideKeyboard()
        {
            var inputMethodManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(EditText.WindowToken, HideSoftInputFlags.None);
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            Padding = 0;
            Spacing = 5;

            // A rounded row that carries the border and background of every state; the EditText
            // inside is transparent so those colours show through.
            InputContainer = new Container(Context)
            {
                ViewOrientation = ViewOrientation.Horizontal,
                Padding = 0,
                Spacing = 0,
                CornerRadius = InputFieldStyles.InputFieldStyle.CornerRadius,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            InputContainer.SetGravity(GravityFlags.CenterVertical);

            // Width 0 with weight 1 lets the EditText take the row's free space beside any view
            // that subclasses append, such as a trailing button.
            EditText = new EditText(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1)
            };
            EditText.SetBackgroundColor(Android.Graphics.Color.Transparent);
            // All four handlers are removed again in Dispose.
            EditText.TextChanged += OnEditTextChanged;
            EditText.FocusChange += OnEditTextFocusChanged;
            EditText.EditorAction += OnEditorAction;
            EditText.Click += OnEditTextClicked;
            InputContainer.AddView(EditText);
            AddView(InputContainer);

            // The EditText exists at this point, which these setters need because they use it
            // without a null check. TextSize comes before LineHeight because the line spacing is
            // computed from the current text size.
            TextSize = InputFieldStyles.InputFieldStyle.TextSize;
            LineHeight = InputFieldStyles.InputFieldStyle.LineHeight;
            Kerning = InputFieldStyles.InputFieldStyle.Kerning;
            FontStyle = InputFieldStyles.InputFieldStyle.FontStyle;
            CursorColor = InputFieldStyles.InputFieldStyle.CursorColor;
            InputFieldPaddingTop = InputFieldStyles.InputFieldStyle.InputFieldPaddingTop;
            InputFieldPaddingRight = InputFieldStyles.InputFieldStyle.InputFieldPaddingRight;
            InputFieldPaddingBottom = InputFieldStyles.InputFieldStyle.InputFieldPaddingBottom;
            InputFieldPaddingLeft = InputFieldStyles.InputFieldStyle.InputFieldPaddingLeft;
            // The idle colours are copied into StateStyling, which is public and read on each
            // restyle, while the other states read the shared styles directly.
            StateStyling.IdleBorderWidth = InputFieldStyles.InputFieldIdleStyle.BorderWidth;
            StateStyling.IdleTextColor = InputFieldStyles.InputFieldIdleStyle.TextColor;
            StateStyling.IdleHintTextColor = InputFieldStyles.InputFieldIdleStyle.HintTextColor;
            StateStyling.IdleBackgroundColor = InputFieldStyles.InputFieldIdleStyle.BackgroundColor;
            StateStyling.IdleBorderColor = InputFieldStyles.InputFieldIdleStyle.BorderColor;
            // Run here because the default InputType, AutoCorrect and states never went through
            // their setters. AutoCorrect starts false, so the TextFlagNoSuggestions flag is added
            // until AutoCorrect is set to true.
            UpdateInputType();
            UpdateStateStyle();
        }

        private void OnEditTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = EditText.Text;
            // Only None and Populated are managed here; an Error content state set by the caller
            // stays until the caller changes it. Example: typing the first letter into an empty
            // field moves None to Populated, and deleting the last letter moves it back to None.
            if (_contentState == InputFieldContentState.None || _contentState == InputFieldContentState.Populated)
            {
                ContentState = string.IsNullOrEmpty(text) ? InputFieldContentState.None : InputFieldContentState.Populated;
            }
            // Raised on every text change, including changes made through the Text setter.
            ValueChanged?.Invoke(this, text);
            NotifyPropertyChanged(nameof(Text));
        }

        private void OnEditTextFocusChanged(object sender, FocusChangeEventArgs e)
        {
            // Only Idle and Active swap on focus; ReadOnly, ReadOnlyButtonEnabled and Error are
            // left as they are.
            if (e.HasFocus && _interactionState == InputFieldInteractionState.Idle)
            {
                InteractionState = InputFieldInteractionState.Active;
            }
            else if (!e.HasFocus && _interactionState == InputFieldInteractionState.Active)
            {
                InteractionState = InputFieldInteractionState.Idle;
            }
            FocusChanged?.Invoke(this, e.HasFocus);
        }

        private void OnEditTextClicked(object sender, EventArgs e)
        {
            // A tap on a field that cannot take focus is reported instead of being ignored.
            if (!_isFocusable)
            {
                FocusRequestedWhileNotFocusable?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // The keyboard is hidden first, then the event is raised, then the command runs
            // without being awaited.
            if (ShouldHideKeyboard) HideKeyboard();
            KeyboardReturnButtonClicked?.Invoke(this, EventArgs.Empty);
            KeyboardReturnButtonClick?.ExecuteAsync();
            // Marks the action as handled, so the EditText's default handling of the action does
            // not also run.
            e.Handled = true;
        }

        private void UpdateInputType()
        {
            // Setters can call this before ConstructComponent creates the EditText; the call at
            // the end of ConstructComponent then applies the type.
            if (EditText == null) return;
            InputTypes type;
            switch (_inputType)
            {
                case InputFieldInputType.Decimal:
                    type = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                    break;
                case InputFieldInputType.NumberOnly:
                    type = InputTypes.ClassNumber;
                    break;
                case InputFieldInputType.Phone:
                    type = InputTypes.ClassPhone;
                    break;
                case InputFieldInputType.EmailAddress:
                    type = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
                    break;
                case InputFieldInputType.Password:
                case InputFieldInputType.NewPassword:
                    type = InputTypes.ClassText | InputTypes.TextVariationPassword;
                    break;
                default:
                    type = InputTypes.ClassText;
                    break;
            }
            // The password variation and the no-suggestions flag are added whenever the ClassText
            // bit is set in the built type. Example: EmailAddress with SecureContent and
            // AutoCorrect both false gives ClassText | TextVariationEmailAddress |
            // TextFlagNoSuggestions.
            if (_secureContent && (type & InputTypes.ClassText) == InputTypes.ClassText) type |= InputTypes.TextVariationPassword;
            if (!_autoCorrect && (type & InputTypes.ClassText) == InputTypes.ClassText) type |= InputTypes.TextFlagNoSuggestions;
            EditText.InputType = type;
        }

        private void UpdateInputPadding()
        {
            // Each dp value is converted on its own, and the int cast truncates, so 10.6 px
            // becomes 10.
            EditText?.SetPadding((int)Context.DpToPixels(_inputFieldPaddingLeft), (int)Context.DpToPixels(_inputFieldPaddingTop),
                (int)Context.DpToPixels(_inputFieldPaddingRight), (int)Context.DpToPixels(_inputFieldPaddingBottom));
        }

        /// <summary>
        /// Border, text and background colours of the current interaction and content state.
        /// </summary>
        protected virtual void UpdateStateStyle()
        {
            // Returns early until ConstructComponent has built the row, so a state set before then
            // is only stored.
            if (InputContainer == null) return;
            Color border, text, hint, background;
            float borderWidth;
            // Active and both read-only states take the shared styles; every other state, Idle and
            // Error included, takes the idle values in StateStyling.
            switch (_interactionState)
            {
                case InputFieldInteractionState.Active:
                    border = InputFieldStyles.InputFieldActiveStyle.BorderColor;
                    text = InputFieldStyles.InputFieldActiveStyle.TextColor;
                    hint = InputFieldStyles.InputFieldActiveStyle.HintTextColor;
                    background = InputFieldStyles.InputFieldActiveStyle.BackgroundColor;
                    borderWidth = InputFieldStyles.InputFieldActiveStyle.BorderWidth;
                    break;
                case InputFieldInteractionState.ReadOnly:
                case InputFieldInteractionState.ReadOnlyButtonEnabled:
                    border = InputFieldStyles.InputFieldReadOnlyStyle.BorderColor;
                    text = InputFieldStyles.InputFieldReadOnlyStyle.TextColor;
                    hint = InputFieldStyles.InputFieldReadOnlyStyle.HintTextColor;
                    background = InputFieldStyles.InputFieldReadOnlyStyle.BackgroundColor;
                    borderWidth = InputFieldStyles.InputFieldReadOnlyStyle.BorderWidth;
                    break;
                default:
                    border = StateStyling.IdleBorderColor;
                    text = StateStyling.IdleTextColor;
                    hint = StateStyling.IdleHintTextColor;
                    background = StateStyling.IdleBackgroundColor;
                    borderWidth = StateStyling.IdleBorderWidth;
                    break;
            }
            // An error in either state changes only the border colour; the width, text, hint and
            // background stay those of the interaction state.
            if (_contentState == InputFieldContentState.Error || _interactionState == InputFieldInteractionState.Error)
            {
                border = MileFen.Core.Resources.OpcoColors.SolneriaColors.UINegative;
            }
            InputContainer.BackgroundColor = background;
            InputContainer.BorderColor = border;
            InputContainer.BorderWidth = borderWidth;
            // Goes through the colour setters, so a TextColor or HintTextColor set by hand is
            // replaced at the next restyle.
            TextColor = text;
            HintTextColor = hint;
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are unhooked only when disposing with an EditText, so disposing before
            // ConstructComponent has run does not fail.
            if (disposing && EditText != null)
            {
                EditText.TextChanged -= OnEditTextChanged;
                EditText.FocusChange -= OnEditTextFocusChanged;
                EditText.EditorAction -= OnEditorAction;
                EditText.Click -= OnEditTextClicked;
            }
            base.Dispose(disposing);
        }
    }
}
