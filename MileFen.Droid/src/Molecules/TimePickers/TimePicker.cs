/*
 * A picker field whose value, SelectedTime, is today's date at the hour and minute chosen in a
 * platform Android.Widget.TimePicker. The base field asks CreatePlatformPicker for that picker,
 * reads it back in ConfirmPickerValue, and shows ValueText; ContentState drives the feedback
 * text's state.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MileFen.Core.Definitions.Molecules.TimePickers;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.DatePickers;

namespace MileFen.Droid.Source.Molecules.TimePickers
{
    /// <summary>
    /// A time field: SelectedTime (today's date with the chosen hour and minute) is chosen in the
    /// platform time picker.
    /// </summary>
    public class TimePicker : BasePickerField, ITimePicker
    {
        private Android.Widget.TimePicker _platformPicker;
        private DateTime? _selectedTime;
        private TimePickerContentState _contentState;

        public TimePicker(Context context) : base(context) { }
        protected TimePicker(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TimePicker(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public int Depth => 95;

        public DateTime? SelectedTime
        {
            get => _selectedTime;
            set
            {
                _selectedTime = value;
                UpdateField();
                NotifyPropertyChanged(nameof(SelectedTime));
            }
        }

        public TimePickerContentState ContentState
        {
            get => _contentState;
            set
            {
                _contentState = value;
                // Error and Success map to the matching feedback states; any other content state
                // shows the feedback as Idle.
                FeedbackTextField.State = value == TimePickerContentState.Error ? FeedbackTextFieldState.Error : value == TimePickerContentState.Success ? FeedbackTextFieldState.Success : FeedbackTextFieldState.Idle;
            }
        }

        /// <summary>
        /// 24-hour and culture-independent, so 9:05 shows as "09:05"; with no time set the text is
        /// null.
        /// </summary>
        protected override string ValueText => _selectedTime?.ToString("HH:mm", CultureInfo.InvariantCulture);

        /// <summary>
        /// Keeps a reference to the picker so ConfirmPickerValue can read it; confirming before
        /// this has run would find no picker.
        /// </summary>
        protected override View CreatePlatformPicker() => _platformPicker = new Android.Widget.TimePicker(Context);

        /// <summary>
        /// Uses the date at the moment of confirming, with seconds set to zero. Hour 14 and minute
        /// 30 give today at 14:30:00; the setter then refreshes the field and notifies.
        /// </summary>
        protected override void ConfirmPickerValue() => SelectedTime = DateTime.Today.AddHours(_platformPicker.Hour).AddMinutes(_platformPicker.Minute);

        protected override void ClearValue() => SelectedTime = null;
    }
}
