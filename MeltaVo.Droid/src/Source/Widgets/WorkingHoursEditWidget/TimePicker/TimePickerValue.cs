/*
 * Wraps one hour or minute number for a picker and formats it, padding single digits with a
 * leading zero unless that is switched off.
 */
namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.TimePicker
{
    public class TimePickerValue : Java.Lang.Object
    {
        public TimePickerValue(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TimePickerValue(int value) : this(value, true)
        {
        }

        public TimePickerValue(int value, bool doPrefix)
        {
            Value = value;
            DoPrefix = doPrefix;
        }

        public int Value { get; private set; }

        public bool DoPrefix { get; private set; }

        public override string ToString()
        {
            // For example, 5 prints "05" with DoPrefix and "5" without it, while 15 prints "15"
            // either way.
            string prefix = Value > 9 ? string.Empty : DoPrefix ? "0" : string.Empty;
            return string.Format("{0}{1}", prefix, Value);
        }
    }
}
