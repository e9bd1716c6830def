/*
 * A BasePickerField for a nullable date. The platform date picker supplies the value on confirm,
 * the field shows it as a short date in the current culture, and ContentState sets the feedback
 * state.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MileFen.Core.Definitions.Molecules.DatePickers;
using MileFen.Core.Enums;

namespace MileFen.Droid.Source.Molecules.DatePickers
{
    /// <summary>
    /// A date field: SelectedDate is chosen in the platform date picker.
    /// </summary>
    public class DatePicker : BasePickerField, IDatePicker
    {
        private Android.Widget.DatePicker _platformPicker;
        private DateTime? _selectedDate;
        private DatePickerContentState _contentState;

        public DatePicker(Context context) : base(context) { }
        protected DatePicker(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public DatePicker(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set
            {
                // Every assignment refreshes the field and raises PropertyChanged, even for an
                // unchanged value.
                _selectedDate = value;
                UpdateField();
                NotifyPropertyChanged(nameof(SelectedDate));
            }
        }

        public DatePickerContentState ContentState
        {
            get => _contentState;
            set
            {
                _contentState = value;
                // Error and Success map across; any other state shows Idle feedback.
                FeedbackTextField.State = value == DatePickerContentState.Error ? FeedbackTextFieldState.Error : value == DatePickerContentState.Success ? FeedbackTextFieldState.Success : FeedbackTextFieldState.Idle;
            }
        }

        /// <summary>
        /// Null when no date is selected, which makes the field show the hint.
        /// </summary>
        protected override string ValueText => _selectedDate?.ToString("d", CultureInfo.CurrentCulture);

        /// <summary>
        /// Runs from the base constructor, so the widget is stored here for ConfirmPickerValue to
        /// read.
        /// </summary>
        protected override View CreatePlatformPicker() => _platformPicker = new Android.Widget.DatePicker(Context);

        /// <summary>
        /// Goes through SelectedDate so the field and listeners update.
        /// </summary>
        protected override void ConfirmPickerValue() => SelectedDate = _platformPicker.DateTime;

        protected override void ClearValue() => SelectedDate = null;
    }
}
