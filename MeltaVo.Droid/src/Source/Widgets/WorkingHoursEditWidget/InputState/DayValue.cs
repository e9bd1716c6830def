/*
 * Holds one day's entry for the working-hours editor as hours, minutes and kilometres, where each
 * constructor sets the parts it doesn't take to zero.
 */
namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.InputState
{
    public class DayValue : Java.Lang.Object
    {
        public DayValue(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DayValue() : this(0,0)
        {
        }

        public DayValue(int hours, int minutes)
        {
            Hours = hours;
            Minutes = minutes;
            Kilometers = 0;
        }

        public DayValue(int hours, int minutes, int kilometers)
        {
            Hours = hours;
            Minutes = minutes;
            Kilometers = kilometers;
        }

        public DayValue(int kilometers)
        {
            Kilometers = kilometers;
            Hours = 0;
            Minutes = 0;
        }

        public int Kilometers { get; set; }

        public int Hours { get; set; }

        public int Minutes { get; set; }

        public override string ToString()
        {
            // Kilometers are left out and minutes aren't padded, so 8 hours 5 minutes prints as
            // "8:5".
            return $"{Hours}:{Minutes}";
        }
    }
}
