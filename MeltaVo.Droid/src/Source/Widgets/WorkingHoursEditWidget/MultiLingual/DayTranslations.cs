/*
 * Maps each HourEditDay to a short day label and keeps a kilometre abbreviation. It is seeded with
 * English abbreviations for all seven days and "km", and callers can override any label.
 */
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.MultiLingual
{
    public class DayTranslations : Java.Lang.Object
    {
        private Dictionary<HourEditDay, string> translations = new Dictionary<HourEditDay, string>();

        public DayTranslations(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DayTranslations()
        {
            translations.Add(HourEditDay.Monday, "mon");
            translations.Add(HourEditDay.Tuesday, "tue");
            translations.Add(HourEditDay.Wednesday, "wed");
            translations.Add(HourEditDay.Thursday, "thu");
            translations.Add(HourEditDay.Friday, "fri");
            translations.Add(HourEditDay.Saturday, "sat");
            translations.Add(HourEditDay.Sunday, "sun");

            KilometerAbbreviationTranslation = "km";
        }

        public void SetDayTranslation(HourEditDay day, string text)
        {
            if (translations.ContainsKey(day))
            {
                // A null text is stored as an empty string, so a day that has been set never
                // yields null.
                translations[day] = text ?? string.Empty;
            }
            else
            {
                translations.Add(day, text ?? string.Empty);
            }
        }

        public string KilometerAbbreviationTranslation { get; set; }

        public string GetDayTranslation(HourEditDay day)
        {
            // A day with no entry yields an empty string instead of throwing KeyNotFoundException.
            return translations.ContainsKey(day) ? translations[day] : string.Empty;
        }
    }
}
