/*
 * Base state for the timesheet line edit popup: the placement being edited, whether the line is
 * new, and the week's entered times as a WeekInputState. It derives from Java.Lang.Object so
 * instances can cross into Android's Java side, which is why each subclass shown keeps the JNI
 * handle constructor. HasRegisteredHoursOrKilometers sums all seven days of the week state to tell
 * whether anything was entered.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.InputState;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Input
{
    public abstract class HourEditInput : Java.Lang.Object
    {
        /// <summary>
        /// Used by the Xamarin.Android runtime to wrap an existing Java instance; it sets no
        /// properties, so IsNewLine stays false.
        /// </summary>
        protected HourEditInput(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected HourEditInput(Placement placement)
        {
            Placement = placement;
            // Each input created through this constructor starts as new until IsNewLine is set
            // otherwise; the editor passes this flag to the view model when the edit opens.
            IsNewLine = true;
        }

        public Placement Placement { get; set; }
        public bool IsNewLine { get; set; }
        /// <summary>
        /// Null until assigned, in which case HasRegisteredHoursOrKilometers reports false without
        /// summing.
        /// </summary>
        public WeekInputState TimeRegistration { get; set; }
        public bool HasRegisteredHoursOrKilometers
        {
            // Returns true if at least one of the timeregistration days has non-zero time or kilometers
            get => TimeRegistration != null && HasAnyRegisteredTimeOrKilometers(TimeRegistration);            
        }

        /// <summary>
        /// Adds the hours, minutes and kilometres of all seven days into separate totals, counting
        /// a null day as zero, and reports true if any total is positive. For example, Monday at 0
        /// hours 30 minutes with every other day null gives totals 0, 30 and 0, so the result is
        /// true.
        /// </summary>
        private bool HasAnyRegisteredTimeOrKilometers(WeekInputState timeRegistration)
        {
            int totalHours = 0;
            int totalMinutes = 0;
            int totalKilometers = 0;

            totalHours += timeRegistration.Monday == null ? 0 : timeRegistration.Monday.Hours;
            totalHours += timeRegistration.Tuesday == null ? 0 : timeRegistration.Tuesday.Hours;
            totalHours += timeRegistration.Wednesday == null ? 0 : timeRegistration.Wednesday.Hours;
            totalHours += timeRegistration.Thursday == null ? 0 : timeRegistration.Thursday.Hours;
            totalHours += timeRegistration.Friday == null ? 0 : timeRegistration.Friday.Hours;
            totalHours += timeRegistration.Saturday == null ? 0 : timeRegistration.Saturday.Hours;
            totalHours += timeRegistration.Sunday == null ? 0 : timeRegistration.Sunday.Hours;
            totalMinutes += timeRegistration.Monday == null ? 0 : timeRegistration.Monday.Minutes;
            totalMinutes += timeRegistration.Tuesday == null ? 0 : timeRegistration.Tuesday.Minutes;
            totalMinutes += timeRegistration.Wednesday == null ? 0 : timeRegistration.Wednesday.Minutes;
            totalMinutes += timeRegistration.Thursday == null ? 0 : timeRegistration.Thursday.Minutes;
            totalMinutes += timeRegistration.Friday == null ? 0 : timeRegistration.Friday.Minutes;
            totalMinutes += timeRegistration.Saturday == null ? 0 : timeRegistration.Saturday.Minutes;
            totalMinutes += timeRegistration.Sunday == null ? 0 : timeRegistration.Sunday.Minutes;
            totalKilometers += timeRegistration.Monday == null ? 0 : timeRegistration.Monday.Kilometers;
            totalKilometers += timeRegistration.Tuesday == null ? 0 : timeRegistration.Tuesday.Kilometers;
            totalKilometers += timeRegistration.Wednesday == null ? 0 : timeRegistration.Wednesday.Kilometers;
            totalKilometers += timeRegistration.Thursday == null ? 0 : timeRegistration.Thursday.Kilometers;
            totalKilometers += timeRegistration.Friday == null ? 0 : timeRegistration.Friday.Kilometers;
            totalKilometers += timeRegistration.Saturday == null ? 0 : timeRegistration.Saturday.Kilometers;
            totalKilometers += timeRegistration.Sunday == null ? 0 : timeRegistration.Sunday.Kilometers;

            return totalHours > 0 || totalMinutes > 0 || totalKilometers > 0;
        }
    }
}
