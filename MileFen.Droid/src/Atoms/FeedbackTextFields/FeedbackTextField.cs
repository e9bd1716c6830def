/*
 * Shows one line of feedback text whose content and colour follow its State. Each text and colour
 * has its own field, and every setter, State and ApplyStyle end by calling UpdateState.
 * UpdateState resolves the text and colour for the current state, toggles strikethrough and hides
 * the view when there is nothing to show. Follow lets an input field drive the State through its
 * content-state event. Values can therefore be set in any order and the display always matches the
 * latest ones.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.FeedbackTextFields;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using Color = System.Drawing.Color;

namespace MileFen.Droid.Source.Atoms.FeedbackTextFields
{
    /// <summary>
    /// The feedback line under a control: shows the text and colour of its State (idle, error,
    /// success, strikethrough) and hides itself while that text is empty.
    /// </summary>
    public class FeedbackTextField : BaseTextField, IFeedbackTextField
    {
        private FeedbackTextFieldState _state;
        /// <summary>
        /// One text per state; a null or empty text for the current state hides the field.
        /// </summary>
        private string _textIdle, _textError, _textSuccess, _textStrikethrough;
        /// <summary>
        /// Filled from the style by ApplyStyle and replaceable afterwards through the colour
        /// properties.
        /// </summary>
        private Color _textColorIdle, _textColorError, _textColorSuccess, _textColorStrikethrough;

        public FeedbackTextField(Context context) : base(context) { }
        protected FeedbackTextField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public FeedbackTextField(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public FeedbackTextField(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        /// <summary>
        /// Loads the style's metrics and state colours into the fields, then calls UpdateState so
        /// the current state is shown with the new colours.
        /// </summary>
        public override void ApplyStyle()
        {
            TextSize = FeedbackTextFieldStyles.FeedbackTextFieldStyle.TextSize;
            LineHeightScaleForTextSize = FeedbackTextFieldStyles.FeedbackTextFieldStyle.LineHeightScaleForTextSize;
            Kerning = FeedbackTextFieldStyles.FeedbackTextFieldStyle.Kerning;
            MultipleLines = FeedbackTextFieldStyles.FeedbackTextFieldStyle.MultipleLines;
            TextAlignment = FeedbackTextFieldStyles.FeedbackTextFieldStyle.TextAlignment;
            FontStyle = FeedbackTextFieldStyles.FeedbackTextFieldStyle.FontStyle;
            _textColorIdle = FeedbackTextFieldStyles.FeedbackTextFieldStyle.TextColorIdle;
            _textColorError = FeedbackTextFieldStyles.FeedbackTextFieldStyle.TextColorError;
            _textColorSuccess = FeedbackTextFieldStyles.FeedbackTextFieldStyle.TextColorSuccess;
            _textColorStrikethrough = FeedbackTextFieldStyles.FeedbackTextFieldStyle.TextColorStrikethrough;
            UpdateState();
        }

        public FeedbackTextFieldState State
        {
            get => _state;
            set
            {
                _state = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Each text and colour setter re-renders at once, even when the change belongs to a state
        /// that is not showing.
        /// </summary>
        public string TextIdle { get => _textIdle; set { _textIdle = value; UpdateState(); } }
        public string TextError { get => _textError; set { _textError = value; UpdateState(); } }
        public string TextSuccess { get => _textSuccess; set { _textSuccess = value; UpdateState(); } }
        public string TextStrikethrough { get => _textStrikethrough; set { _textStrikethrough = value; UpdateState(); } }

        public Color TextColorIdle { get => _textColorIdle; set { _textColorIdle = value; UpdateState(); } }
        public Color TextColorError { get => _textColorError; set { _textColorError = value; UpdateState(); } }
        public Color TextColorSuccess { get => _textColorSuccess; set { _textColorSuccess = value; UpdateState(); } }
        public Color TextColorStrikethrough { get => _textColorStrikethrough; set { _textColorStrikethrough = value; UpdateState(); } }

        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        public bool EnableTransitionAnimations { get; set; }

        /// <summary>Shows the error (or success) text while the input field's content is in that state.</summary>
        internal void Follow(Molecules.InputFields.BaseInputField field) => field.ContentStateChanged += (_, state) =>
            State = state == InputFieldContentState.Error ? FeedbackTextFieldState.Error : state == InputFieldContentState.Success ? FeedbackTextFieldState.Success : FeedbackTextFieldState.Idle;

        /// <summary>
        /// Resolves the text and colour for _state and applies them together with the strikethrough
        /// flag and the visibility.
        /// </summary>
        private void UpdateState()
        {
            string text;
            Color color;
            switch (_state)
            {
                case FeedbackTextFieldState.Error:
                    text = _textError;
                    color = _textColorError;
                    break;
                case FeedbackTextFieldState.Success:
                    text = _textSuccess;
                    color = _textColorSuccess;
                    break;
                case FeedbackTextFieldState.Strikethrough:
                    // Without a strikethrough text the idle text is used, so the idle message can
                    // be shown crossed out in the strikethrough colour.
                    text = _textStrikethrough ?? _textIdle;
                    color = _textColorStrikethrough;
                    break;
                // Covers Idle and any other state value.
                default:
                    text = _textIdle;
                    color = _textColorIdle;
                    break;
            }
            Text = text;
            TextTintColor = color;
            // Sets or clears only the StrikeThruText bit, leaving the other paint flags as they
            // are.
            PaintFlags = _state == FeedbackTextFieldState.Strikethrough ? PaintFlags | PaintFlags.StrikeThruText : PaintFlags & ~PaintFlags.StrikeThruText;
            // Visibility follows the resolved text; for example, State Error with TextError null
            // hides the field even when TextIdle is set.
            IsHidden = string.IsNullOrEmpty(text);
        }
    }
}
