/*
 * Wraps one integer for a kilometre picker entry; ToString gives the plain number with no padding.
 */
namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.TimePicker
{
    public class KilometerPickerValue : Java.Lang.Object
    {
        public KilometerPickerValue(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public KilometerPickerValue(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
