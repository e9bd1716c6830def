/*
 * Builds a button from a clickable container holding one centred, single-line text field. A
 * subclass's ApplyStyle feeds style values into ApplyDefaultButtonStyle, which sets paddings and
 * shadow values, then assigns a new background object and a new text-colour object. Each of those
 * setters rebuilds its drawable or colour list at once. Only the text-colour object is watched for
 * later property changes. IsAlternative re-runs ApplyStyle so a subclass can switch between two
 * style tables. IsDisabled clears Enabled on the button and its text and also blocks the click
 * path.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.Buttons;
using MileFen.Core.Resources.Styles.Buttons;
using MileFen.Droid.Resources.Utils;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.Buttons.DefaultButtons
{
    /// <summary>
    /// A clickable container holding one centred text field. Its background and text colours
    /// come from the replaceable BackgroundProperties and TextColorProperties objects; a click
    /// raises Clicked, runs ClickedAction and executes ClickCommand unless the button is disabled.
    /// </summary>
    public abstract class BaseDefaultButton : Container, IDefaultButton
    {
        private BodyMTextField _textField;
        private bool _isAlternative;
        private bool _isDisabled;
        /// <summary>
        /// Background settings for idle, pressed and disabled states. Only reassignment triggers a
        /// rebuild.
        /// </summary>
        private DefaultButtonBackground _backgroundProperties;
        /// <summary>
        /// Text colours for the three states. This object's PropertyChanged is watched while it is
        /// assigned.
        /// </summary>
        private DefaultButtonTextColor _textColorProperties;

        protected BaseDefaultButton(Context context) : base(context) { }
        protected BaseDefaultButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseDefaultButton(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected BaseDefaultButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public ITextField TextField => _textField;

        public string Text
        {
            // Before construction creates the text field, Text reads null and any value written is
            // discarded.
            get => _textField?.Text;
            set
            {
                if (_textField != null) _textField.Text = value;
            }
        }

        public bool IsAlternative
        {
            get => _isAlternative;
            set
            {
                // Same-value writes return here, so the style is re-applied only on a real change.
                if (_isAlternative == value) return;
                _isAlternative = value;
                // The subclass's ApplyStyle uses IsAlternative to choose between its normal and
                // alternative style.
                ApplyStyle();
            }
        }

        public bool IsDisabled
        {
            get => _isDisabled;
            set
            {
                _isDisabled = value;
                // Clearing Enabled on both views puts them in their disabled state, which
                // state-based drawables and colour lists use to pick their disabled entries.
                base.Enabled = !value;
                if (_textField != null) _textField.Enabled = !value;
            }
        }

        public float ShadowHeightIdle { get; set; }
        public float ShadowHeightPressed { get; set; }
        public float ShadowHeightDisabled { get; set; }
        public System.Drawing.Color ShadowColor { get; set; }

        public DefaultButtonBackground BackgroundProperties
        {
            get => _backgroundProperties;
            set
            {
                // No change subscription here. Editing a field of the current background object
                // does not redraw the button; assign a new object to rebuild it.
                _backgroundProperties = value;
                UpdateButtonBackground();
            }
        }

        public DefaultButtonTextColor TextColorProperties
        {
            get => _textColorProperties;
            set
            {
                // The old object is unhooked before the new one is hooked. Re-assigning the same
                // object therefore still leaves exactly one handler.
                if (_textColorProperties != null) _textColorProperties.PropertyChanged -= OnTextColorChanged;
                _textColorProperties = value;
                if (_textColorProperties != null) _textColorProperties.PropertyChanged += OnTextColorChanged;
                // Applies the new colours now rather than waiting for a property change.
                UpdateTextColor();
            }
        }

        public IMvxAsyncCommand ClickCommand { get; set; }
        public Action ClickedAction { get; set; }
        public event EventHandler Clicked;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            Clickable = true;
            Focusable = true;
            SetGravity(GravityFlags.Center);
            ViewOrientation = DefaultButtonStyles.BaseDefaultButtonStyle.Orientation;
            Spacing = 0;
            // A wrap-content, single-line, centred text, so the container's gravity and padding
            // decide where the text sits.
            _textField = new BodyMTextField(Context)
            {
                FontStyle = DefaultButtonStyles.BaseDefaultButtonStyle.Style,
                LineHeightScaleForTextSize = DefaultButtonStyles.BaseDefaultButtonStyle.LineHeightScaleForTextSize,
                TextAlignment = MileFen.Core.Enums.TextAlignment.Center,
                MultipleLines = false,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            };
            AddView(_textField);
            // Every tap is routed through OnButtonClicked. Dispose removes this handler.
            Click += OnButtonClicked;
            // Covers a TextColorProperties value assigned before the text field existed, which
            // UpdateTextColor skipped at that time.
            UpdateTextColor();
        }

        /// <summary>
        /// Sets the style's paddings, background and text colours; IsAlternative picks which.
        /// </summary>
        protected void ApplyDefaultButtonStyle(float paddingTop, float paddingBottom, float paddingLeft, float paddingRight,
            DefaultButtonBackground background, DefaultButtonTextColor textColor, float shadowHeightIdle, float shadowHeightPressed, System.Drawing.Color shadowColor)
        {
            PaddingTop = paddingTop;
            PaddingBottom = paddingBottom;
            PaddingLeft = paddingLeft;
            PaddingRight = paddingRight;
            ShadowHeightIdle = shadowHeightIdle;
            ShadowHeightPressed = shadowHeightPressed;
            // The disabled shadow height always comes from the base style table, never from a
            // parameter.
            ShadowHeightDisabled = DefaultButtonStyles.BaseDefaultButtonStyle.ShadowHeightDisabled;
            ShadowColor = shadowColor;
            // Both setters rebuild immediately: background first, then text colours.
            BackgroundProperties = background;
            TextColorProperties = textColor;
        }

        private void OnTextColorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => UpdateTextColor();

        private void UpdateTextColor()
        {
            // Either piece may be missing during construction. The call from ConstructComponent or
            // from the next assignment fills in the colours later.
            if (_textField == null || _textColorProperties == null) return;
            // Builds one colour list from the idle, pressed and disabled text colours, so the
            // colour follows the view's state.
            _textField.SetTextColor(DrawableUtils.GetColorStateList(_textColorProperties.TextColorIdle, _textColorProperties.TextColorPressed, _textColorProperties.TextColorDisabled));
        }

        private void UpdateButtonBackground()
        {
            var b = _backgroundProperties;
            // With no background object, the existing background is left as it is.
            if (b == null) return;
            // Three border drawables, one for each of idle, pressed and disabled, in that order.
            // They share one corner radius, and each has its own fill colour, border colour and
            // border thickness.
            Background = DrawableUtils.GetStateListDrawable(
                DrawableUtils.GetBorderDrawable(Context, b.BackgroundColorIdle, b.CornerRadius, b.BorderColorIdle, b.BorderThicknessIdle),
                DrawableUtils.GetBorderDrawable(Context, b.BackgroundColorPressed, b.CornerRadius, b.BorderColorPressed, b.BorderThicknessPressed),
                DrawableUtils.GetBorderDrawable(Context, b.BackgroundColorDisabled, b.CornerRadius, b.BorderColorDisabled, b.BorderThicknessDisabled));
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // A disabled button notifies no listener, even if a click still reaches this handler.
            if (_isDisabled) return;
            Clicked?.Invoke(this, EventArgs.Empty);
            ClickedAction?.Invoke();
            // Listeners run in order: event, action, command. The command's task is not awaited.
            ClickCommand?.ExecuteAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the click handler added in ConstructComponent before the base disposes
                // the view.
                Click -= OnButtonClicked;
            }
            base.Dispose(disposing);
        }
    }
}
