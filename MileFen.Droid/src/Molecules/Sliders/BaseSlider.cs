/*
 * Lays out a slider as two rows: the range ends as text on top, and a row of number input fields
 * below that subclasses fill. MinimumValue and MaximumValue update their end labels and then call
 * OnRangeChanged, so a subclass can pull its current values back into the new range. Values typed
 * into a field are handed on only when the field loses focus, and subclasses pass them through
 * Clamp, which keeps them inside the range and on the IncrementInterval grid.
 */
using System;
using System.Drawing;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Sliders;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.InputFields;

namespace MileFen.Droid.Source.Molecules.Sliders
{
    /// <summary>
    /// Base of the sliders: the minimum and maximum shown at the ends, and number input fields
    /// that set the current values (kept within the range and on the increment).
    /// </summary>
    public abstract class BaseSlider : Container, ISlider
    {
        private BodySTextField _textFieldMinValue;
        private BodySTextField _textFieldMaxValue;
        private double _minimumValue;
        /// <summary>
        /// Starts at 100 so the default range is 0 to 100.
        /// </summary>
        private double _maximumValue = 100;
        private bool _isDisabled;

        protected BaseSlider(Context context) : base(context) { }
        protected BaseSlider(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseSlider(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public bool IsDisabled
        {
            get => _isDisabled;
            set
            {
                _isDisabled = value;
                // Maps onto the platform Enabled flag, so disabling also turns off the view's own
                // input.
                Enabled = !value;
            }
        }

        public bool IsDragging { get; set; }
        public float InputFieldWidth { get; set; }
        /// <summary>
        /// The getter reads only the minimum label, while the setter colours both labels alike.
        /// Both labels are built in ConstructComponent, so this must not be used before then.
        /// </summary>
        public Color TextFieldTextColor { get => _textFieldMinValue.TextTintColor; set { _textFieldMinValue.TextTintColor = value; _textFieldMaxValue.TextTintColor = value; } }
        public ITextField TextFieldMinValue => _textFieldMinValue;
        public ITextField TextFieldMaxValue => _textFieldMaxValue;
        public double IncrementInterval { get; set; } = 1;

        public double MinimumValue
        {
            get => _minimumValue;
            set
            {
                _minimumValue = value;
                // Formatted with the current culture, the same culture the input fields parse
                // with.
                _textFieldMinValue.Text = value.ToString(CultureInfo.CurrentCulture);
                // Runs after the field is stored, so the subclass clamps against the new bound.
                OnRangeChanged();
            }
        }

        public double MaximumValue
        {
            get => _maximumValue;
            set
            {
                _maximumValue = value;
                _textFieldMaxValue.Text = value.ToString(CultureInfo.CurrentCulture);
                OnRangeChanged();
            }
        }

        public Color DividerBackgroundColor { get; set; }
        public Color DividerBackgroundColorDisabled { get; set; }
        public float HeightDividerBackground { get; set; }
        public Color DividerActiveRangeColor { get; set; }
        public Color DividerActiveRangeColorDisabled { get; set; }
        public float HeightDividerActiveRange { get; set; }
        public Color DotColor { get; set; }
        public Color DotColorDisabled { get; set; }
        public float DiameterDot { get; set; }

        protected Container InputFieldsRow { get; private set; }

        /// <summary>
        /// Called after either bound changes; implementations re-apply their current values so
        /// those values follow the new range.
        /// </summary>
        protected abstract void OnRangeChanged();

        /// <summary>
        /// Limits a value to the range and then snaps it to the nearest step counted from the
        /// minimum. With a range of 0 to 100 and an increment of 7, the value 52 gives 52 / 7 =
        /// 7.43, which rounds to 7, giving 49.
        /// </summary>
        protected double Clamp(double value)
        {
            // When the minimum is above the maximum, Math.Min wins and the result is the maximum.
            var clamped = Math.Min(_maximumValue, Math.Max(_minimumValue, value));
            // An increment of zero or less turns off snapping, so values stay continuous.
            if (IncrementInterval > 0)
            {
                // Math.Round rounds halves to even by default: with an increment of 10, the value
                // 25 gives 2.5, which rounds to 2, giving 20, while 35 gives 3.5, which rounds to
                // 4, giving 40.
                clamped = _minimumValue + Math.Round((clamped - _minimumValue) / IncrementInterval) * IncrementInterval;
            }
            // Snapping can step past the top. With a range of 0 to 100 and an increment of 60, the
            // value 100 gives 1.67, which rounds to 2, giving 120, so the value is cut back to
            // 100.
            return Math.Min(_maximumValue, clamped);
        }

        /// <summary>
        /// Builds a numeric field that fills an equal share of the input row and reports a parsed
        /// number to valueEntered.
        /// </summary>
        protected InputField CreateNumberInputField(Action<double> valueEntered)
        {
            var inputField = new InputField(Context)
            {
                InputType = InputFieldInputType.NumberOnly,
                LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1)
            };
            // The value is reported only when focus leaves the field, not on each keystroke.
            inputField.FocusChanged += (s, hasFocus) =>
            {
                // Text that does not parse in the current culture, such as an empty field, is
                // ignored and valueEntered is not called.
                if (!hasFocus && double.TryParse(inputField.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value))
                {
                    valueEntered(value);
                }
            };
            return inputField;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            Padding = 0;
            Spacing = 10;
            // The range row puts the minimum label on the left, where weight 1 lets it take the
            // spare width, and the maximum label on the right, aligned to its end.
            var rangeRow = new Container(Context) { ViewOrientation = ViewOrientation.Horizontal, Padding = 0, Spacing = 0 };
            _textFieldMinValue = new BodySTextField(Context) { LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            _textFieldMaxValue = new BodySTextField(Context) { TextAlignment = MileFen.Core.Enums.TextAlignment.End };
            rangeRow.AddView(_textFieldMinValue);
            rangeRow.AddView(_textFieldMaxValue);
            // Left empty here; subclasses add their input fields to it in their own
            // ConstructComponent after calling the base.
            InputFieldsRow = new Container(Context) { ViewOrientation = ViewOrientation.Horizontal, Padding = 0, Spacing = 10 };
            AddView(rangeRow);
            AddView(InputFieldsRow);
        }
    }
}
