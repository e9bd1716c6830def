/*
 * Holds the texts for the timesheet edit popup, namely the seven day labels, the select-day,
 * select-project and select-department prompts and the done text. Its fields start as hard-coded
 * Dutch defaults, and any caller can overwrite them through the public setters.
 */
using System;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup
{
    public class TimesheetEditTranslationInfo : Java.Lang.Object
    {
        /// <summary>
        /// The Xamarin.Android runtime calls this when it needs a managed wrapper for an existing
        /// Java instance. It sets no texts, so every label stays null.
        /// </summary>
        public TimesheetEditTranslationInfo(IntPtr javaRef, Android.Runtime.JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        /// <summary>
        /// These are defaults only, and a caller can replace any of them after construction. Only
        /// this parameterless path fills them.
        /// </summary>
        public TimesheetEditTranslationInfo()
        {
            MondayLabel = "ma";
            TuesdayLabel = "di";
            WednesdayLabel = "wo";
            ThursdayLabel = "do";
            FridayLabel = "vr";
            SaturdayLabel = "za";
            SundayLabel = "zo";

            SelectDayText = "Selecteer een dag";
            SelectProjectText = "selecteer een project...";
            SelectDepartmentText = "selecteer een afdeling..";
            DoneText = "klaar";
        }

        public string MondayLabel { get; set; }

        public string TuesdayLabel { get; set; }

        public string WednesdayLabel { get; set; }

        public string ThursdayLabel { get; set; }

        public string FridayLabel { get; set; }

        public string SaturdayLabel { get; set; }

        public string SundayLabel { get; set; }

        public string SelectDayText { get; set; }

        public string DoneText { get; set; }

        public string SelectProjectText { get;  set; }

        public string SelectDepartmentText { get; set; }
    }
}
