/*
 * Stores hours, minutes and kilometers for each day of a week and converts them to and from one
 * text line. ToString writes all seven days, Monday first, as key=hours:minutes@kilometers joined
 * by "-", for example mon=8:30@12-tues=0:0@0. The string constructor first sets every day to an
 * empty DayValue, then LoadFromString overwrites the days it finds. Parsing goes by key, not
 * position, so day order in the input does not matter.
 */
using System;

namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.InputState
{
    public class WeekInputState : Java.Lang.Object
    {

        /// <summary>
        /// Keys and separators are shared by GenerateString and LoadFromString; changing one
        /// changes the stored format, and strings in the old format would no longer load.
        /// </summary>
        private const string KeyMonday = "mon";
        private const string KeyTuesday = "tues";
        private const string KeyWednesday = "wed";
        private const string KeyThursday = "thur";
        private const string KeyFriday = "fri";
        private const string KeySaturday = "satur";
        private const string KeySunday = "sun";
        private const string SeperatorDays = "-";
        private const string SeperatorDayTime = "=";
        private const string SeperatorTimeSections = ":";
        private const string SeperatorTimeKilometers = "@";


        /// <summary>
        /// Built this way by the runtime, no DayValue is assigned, and all seven properties stay
        /// null.
        /// </summary>
        public WeekInputState(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// serializedString must not be null, since Split is called on it directly. Days missing
        /// from the text keep the defaults set by this().
        /// </summary>
        public WeekInputState(string serializedString)
            : this()
        {
            LoadFromString(serializedString);
        }

        private void LoadFromString(string serialized)
        {
            // Each separator is one character, so splitting on its char array splits on that
            // character. Values are expected to be non-negative, because a minus sign would be
            // taken as a day separator.
            var allDays = serialized.Split(SeperatorDays.ToCharArray());
            foreach (var separatedDay in allDays)
            {
                var keyValueSplit = separatedDay.Split(SeperatorDayTime.ToCharArray());
                // A malformed day stops parsing with break, so that day and every later one keep
                // their defaults. An empty input ends here at once, because "" has no "=" part.
                if (keyValueSplit.Length < 2)
                {
                    break;
                }
                var dayKey = keyValueSplit[0];
                var value = keyValueSplit[1];
                var kilometerSplit = value.Split(SeperatorTimeKilometers.ToCharArray());
                if (kilometerSplit.Length < 2)
                {
                    break;
                }
                // Parts beyond the first two are ignored, so "8:30:15" reads as 8 hours 30
                // minutes.
                var hourValue = kilometerSplit[0].Split(SeperatorTimeSections.ToCharArray());
                if (hourValue.Length < 2)
                {
                    break;
                }
                var hours = hourValue[0];
                var minutes = hourValue[1];
                var kilometers = kilometerSplit[1];
                var hoursInt = 0;
                var minutesInt = 0;
                var kilometersInt = 0;
                // TryParse leaves 0 in the out value when the text is not a number, so "x:30@5"
                // gives 0 hours, 30 minutes and 5 kilometers.
                int.TryParse(hours, out hoursInt);
                int.TryParse(minutes, out minutesInt);
                int.TryParse(kilometers, out kilometersInt);
                // Unknown keys are skipped, and a key that appears twice keeps its last value.
                // Example: "mon=8:30@12" splits into key mon, "8:30" and "12", so Monday becomes
                // DayValue(8, 30, 12).
                switch (dayKey)
                {
                    case KeyMonday:
                        Monday = new DayValue(hoursInt, minutesInt, kilometersInt);
                        break;
                    case KeyTuesday:
                        Tuesday = new DayValue(hoursInt, minutesInt, kilometersInt);
                        break;
                    case KeyWednesday:
                        Wednesday = new DayValue(hoursInt, minutesInt, kilometersInt);
                        break;
                    case KeyThursday:
                        Thursday = new DayValue(hoursInt, minutesInt, kilometersInt);
                        break;
                    case KeyFriday:
                        Friday = new DayValue(hoursInt, minutesInt, kilometersInt);
                        break;
                    case KeySaturday:
                        Saturday = new DayValue(hoursInt, minutesInt, kilometersInt);
                        break;
                    case KeySunday:
                        Sunday = new DayValue(hoursInt, minutesInt, kilometersInt);
                        break;

                }
            }

        }

        public WeekInputState()
            : base()
        {
            Monday = new DayValue();
            Tuesday = new DayValue();
            Wednesday = new DayValue();
            Thursday = new DayValue();
            Friday = new DayValue();
            Saturday = new DayValue();
            Sunday = new DayValue();
        }

        public DayValue Monday { get; private set; }
        public DayValue Tuesday { get; private set; }
        public DayValue Wednesday { get; private set; }
        public DayValue Thursday { get; private set; }
        public DayValue Friday { get; private set; }
        public DayValue Saturday { get; private set; }
        public DayValue Sunday { get; private set; }

        /// <summary>
        /// ToString produces the serialized form that the string constructor reads back.
        /// </summary>
        public override string ToString()
        {
            return GenerateString();
        }

        private string GenerateString()
        {
            // All seven days are always written, each with its key, even when a day still holds
            // its defaults.
            var stringValue = string.Empty;
            stringValue += $"{KeyMonday}{SeperatorDayTime}{Monday.Hours}{SeperatorTimeSections}{Monday.Minutes}{SeperatorTimeKilometers}{Monday.Kilometers}";
            stringValue += SeperatorDays;
            stringValue += $"{KeyTuesday}{SeperatorDayTime}{Tuesday.Hours}{SeperatorTimeSections}{Tuesday.Minutes}{SeperatorTimeKilometers}{Tuesday.Kilometers}";
            stringValue += SeperatorDays;
            stringValue += $"{KeyWednesday}{SeperatorDayTime}{Wednesday.Hours}{SeperatorTimeSections}{Wednesday.Minutes}{SeperatorTimeKilometers}{Wednesday.Kilometers}";
            stringValue += SeperatorDays;
            stringValue += $"{KeyThursday}{SeperatorDayTime}{Thursday.Hours}{SeperatorTimeSections}{Thursday.Minutes}{SeperatorTimeKilometers}{Thursday.Kilometers}";
            stringValue += SeperatorDays;
            stringValue += $"{KeyFriday}{SeperatorDayTime}{Friday.Hours}{SeperatorTimeSections}{Friday.Minutes}{SeperatorTimeKilometers}{Friday.Kilometers}";
            stringValue += SeperatorDays;
            stringValue += $"{KeySaturday}{SeperatorDayTime}{Saturday.Hours}{SeperatorTimeSections}{Saturday.Minutes}{SeperatorTimeKilometers}{Saturday.Kilometers}";
            stringValue += SeperatorDays;
            stringValue += $"{KeySunday}{SeperatorDayTime}{Sunday.Hours}{SeperatorTimeSections}{Sunday.Minutes}{SeperatorTimeKilometers}{Sunday.Kilometers}";

            return stringValue;
        }
    }
}
