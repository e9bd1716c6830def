/*
 * Fallback ISheetTranslator that returns fixed Dutch texts: a notice for hours created by an admin
 * and two-letter weekday abbreviations. Every other identifier gets an empty string.
 */
using System;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual
{
    public class DefaultSheetTranslator : Java.Lang.Object, ISheetTranslator
    {
        /// <summary>
        /// JNI handle constructor used by the Xamarin Android runtime when it wraps an existing
        /// Java instance.
        /// </summary>
        public DefaultSheetTranslator(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public DefaultSheetTranslator() { }

        /// <summary>
        /// Explicit interface implementation, so Translate is reachable only through an
        /// ISheetTranslator reference.
        /// </summary>
        string ISheetTranslator.Translate(TimesheetTexts textIdentifier)
        {
            switch (textIdentifier)
            {
                case TimesheetTexts.CreatedByAdminText:
                    return "deze uren zijn voor jou ingevuld";

                case TimesheetTexts.DayLabelMonday: return "ma";
                case TimesheetTexts.DayLabelTuesday: return "di";
                case TimesheetTexts.DayLabelWednesday: return "wo";
                case TimesheetTexts.DayLabelThursday: return "do";
                case TimesheetTexts.DayLabelFriday: return "vr";
                case TimesheetTexts.DayLabelSaturday: return "za";
                case TimesheetTexts.DayLabelSunday: return "zo";

                default: return String.Empty;
            }
        }
    }
}
