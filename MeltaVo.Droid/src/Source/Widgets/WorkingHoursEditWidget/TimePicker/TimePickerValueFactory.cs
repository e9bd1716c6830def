/*
 * Builds the picker value lists for the working-hours editor and converts between picker indexes
 * and numbers: hours run from 0 to 24, minutes go in quarter steps, and kilometre values run from
 * 0 to 9. The index getters follow the list order, so an index chosen in a list built here maps
 * straight back to its number. Hour 24 allows only minute 0, so nothing above 24:00 can be picked.
 */
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.TimePicker
{
    public class TimePickerValueFactory : Java.Lang.Object
    {
        public TimePickerValueFactory(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TimePickerValueFactory()
        {

        }

        public List<TimePickerValue> GetHourValues()
        {
            List<TimePickerValue> hours = new List<TimePickerValue>();
            // The condition i < 25 includes 24, which gives 25 entries without zero padding.
            for (int i = 0; i < 25; i++)
            {
                hours.Add(new TimePickerValue(i, false));
            }
            return hours;
        }

        public List<KilometerPickerValue> GetKilometerValues()
        {
            List<KilometerPickerValue> hours = new List<KilometerPickerValue>();
            for (int i = 0; i < 10; i++)
            {
                hours.Add(new KilometerPickerValue(i));
            }
            return hours;
        }

        public List<TimePickerValue> GetDefaultMinuteValues()
        {
            List<TimePickerValue> minutes = new List<TimePickerValue>();
            minutes.Add(new TimePickerValue(0));
            minutes.Add(new TimePickerValue(15));
            minutes.Add(new TimePickerValue(30));
            minutes.Add(new TimePickerValue(45));
            return minutes;
        }

        public int GetMinuteIndexForValue(int minute)
        {
            // Rounds up to the next quarter: 20 gives index 2, which GetMinuteValueAt turns into
            // 30, and anything above 45 falls back to index 0.
            if (minute == 0) return 0;
            else if (minute <= 15) return 1;
            else if (minute <= 30) return 2;
            else if (minute <= 45) return 3;
            else return 0;
        }

        public List<TimePickerValue> GetMinuteValuesForSelectedHour(TimePickerValue hourValue)
        {
            // A null hour maps to -1, which takes the full quarter-hour list.
            return GetMinuteValuesForSelectedHour(hourValue == null ? -1 : hourValue.Value);
        }

        public List<TimePickerValue> GetMinuteValuesForSelectedHour(int hour)
        {
            if (hour < 24)
            {
                return GetDefaultMinuteValues();
            }
            else
            {
                List<TimePickerValue> minute = new List<TimePickerValue>();
                minute.Add(new TimePickerValue(0));
                return minute;
            }
        }

        public int GetHourValueAt(int index)
        {
            return index;
        }

        public int GetMinuteValueAt(int index)
        {
            // Out-of-range indexes give minute 0; otherwise index 3 gives 45.
            if (index < 0 || index > 3)
            {
                return 0;
            }

            return (index * 15);
        }

        public int GetKilometerValueAt(int index)
        {
            return index;
        }
    }
}
