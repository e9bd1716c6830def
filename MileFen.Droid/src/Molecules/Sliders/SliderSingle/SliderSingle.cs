/*
 * A one-value slider: CurrentValue is passed through the base Clamp, shown in the single input
 * field, and reported with a property change. Typing into the field or changing the range sends
 * the value back through the same setter.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Molecules.InputFields;
using MileFen.Core.Definitions.Molecules.Sliders;
using MileFen.Droid.Source.Molecules.InputFields;

namespace MileFen.Droid.Source.Molecules.Sliders.SliderSingle
{
    /// <summary>
    /// A slider with one value, entered in its input field.
    /// </summary>
    public class SliderSingle : BaseSlider, ISliderSingle
    {
        private InputField _inputField;
        private double _currentValue;

        public SliderSingle(Context context) : base(context) { }
        protected SliderSingle(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public SliderSingle(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public IBaseInputField InputField => _inputField;

        public double CurrentValue
        {
            get => _currentValue;
            set
            {
                // Out-of-range or off-step values are stored as clamped. With a range of 0 to 100
                // and an increment of 5, setting 103 stores 100.
                _currentValue = Clamp(value);
                if (_inputField != null) _inputField.Text = _currentValue.ToString(CultureInfo.CurrentCulture);
                // Notifies even when the clamped value equals the previous one.
                NotifyPropertyChanged(nameof(CurrentValue));
            }
        }

        protected override void OnRangeChanged()
        {
            // Re-applies the value so it is clamped into the new range; this is skipped until
            // ConstructComponent has created the field.
            if (_inputField != null) CurrentValue = _currentValue;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            _inputField = CreateNumberInputField(value => CurrentValue = value);
            InputFieldsRow.AddView(_inputField);
        }
    }
}
