/*
 * A two-value slider whose CurrentMinValue and CurrentMaxValue are each clamped to the range and
 * kept from crossing each other. Each value is mirrored into its own input field and raises a
 * property change, and typing into a field writes back through the same setters. When the range
 * changes, OnRangeChanged pushes both values through their setters again.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Molecules.InputFields;
using MileFen.Core.Definitions.Molecules.Sliders;
using MileFen.Droid.Source.Molecules.InputFields;

namespace MileFen.Droid.Source.Molecules.Sliders.SliderDouble
{
    /// <summary>
    /// A slider with a range (minimum and maximum value), entered in its two input fields; the
    /// minimum never passes the maximum.
    /// </summary>
    public class SliderDouble : BaseSlider, ISliderDouble
    {
        private InputField _inputFieldMinValue;
        private InputField _inputFieldMaxValue;
        private double _currentMinValue;
        /// <summary>
        /// Starts at 100 to match the base slider's default maximum.
        /// </summary>
        private double _currentMaxValue = 100;

        public SliderDouble(Context context) : base(context) { }
        protected SliderDouble(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public SliderDouble(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public IBaseInputField InputFieldMinValue => _inputFieldMinValue;
        public IBaseInputField InputFieldMaxValue => _inputFieldMaxValue;

        public double CurrentMinValue
        {
            get => _currentMinValue;
            set
            {
                // The minimum is clamped and then capped at the current maximum. With a maximum of
                // 60, setting 80 clamps to 80 and is then capped to 60.
                _currentMinValue = Math.Min(Clamp(value), _currentMaxValue);
                if (_inputFieldMinValue != null) _inputFieldMinValue.Text = _currentMinValue.ToString(CultureInfo.CurrentCulture);
                // Raised on every assignment, even when the stored value has not changed.
                NotifyPropertyChanged(nameof(CurrentMinValue));
            }
        }

        public double CurrentMaxValue
        {
            get => _currentMaxValue;
            set
            {
                // The maximum is clamped and then raised to at least the current minimum. With a
                // minimum of 40, setting 10 becomes 40.
                _currentMaxValue = Math.Max(Clamp(value), _currentMinValue);
                if (_inputFieldMaxValue != null) _inputFieldMaxValue.Text = _currentMaxValue.ToString(CultureInfo.CurrentCulture);
                NotifyPropertyChanged(nameof(CurrentMaxValue));
            }
        }

        protected override void OnRangeChanged()
        {
            // Skips range changes made before the input fields are built.
            if (_inputFieldMinValue == null) return;
            // The maximum is re-applied first, then the minimum is capped against the result. For
            // example, moving the range to 50 through 100 with current values of 20 and 80 gives a
            // maximum of 80, then a minimum raised to 50.
            CurrentMaxValue = _currentMaxValue;
            CurrentMinValue = _currentMinValue;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // The base has already created InputFieldsRow, so these fields can be added to it.
            _inputFieldMinValue = CreateNumberInputField(value => CurrentMinValue = value);
            _inputFieldMaxValue = CreateNumberInputField(value => CurrentMaxValue = value);
            InputFieldsRow.AddView(_inputFieldMinValue);
            InputFieldsRow.AddView(_inputFieldMaxValue);
        }
    }
}
