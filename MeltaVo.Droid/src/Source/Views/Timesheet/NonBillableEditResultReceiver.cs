/*
 * Applies the result of the non-billable hours edit popup to a Placement, where a line is
 * identified by the selected template's abbreviation and percentage. When hours are registered, a
 * new hours line is created and each weekday's hours and minutes are copied in. When no hours
 * remain and a matching line exists, the line is deleted through TrashEdits. Each change is
 * reported through the Action given to the constructor.
 */
using System;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Result;
using MeltaVo.Core.Utils;
using Android.Runtime;
using Android.OS;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.InputState;

namespace MeltaVo.Droid.Source.Views.Timesheet
{
    public class NonBillableEditResultReceiver : NonBillableHourLineEditResultReceiver
    {
        private const string LogTag = "NonBillableEditResultReceiver";

        private Action<Placement> onPlacementUpdated;

        public NonBillableEditResultReceiver(IntPtr javaReference, JniHandleOwnership transfer):base(javaReference, transfer){
        }

        public NonBillableEditResultReceiver(Action<Placement> onPlacementUpdated)
        {
            this.onPlacementUpdated = onPlacementUpdated;
        }

        public override void CommitEdits(NonBillableHourEditInput editContents)
        {
            // Without a selected template, nothing is created, deleted or reported.
            if (editContents?.SelectedTemplate != null)
            {
                bool shouldHaveRegisteredHoursOrKilometers = editContents.HasRegisteredHoursOrKilometers;
                // Existence only decides whether to delete. When values are present, Create is
                // called regardless of whether a matching line exists.
                bool lineAlreadyExists = editContents.Placement != null && editContents.Placement.ContainsOtherHoursLine(editContents.SelectedTemplate.Abbreviation, editContents.SelectedTemplate.Percentage);
                // Both creation and notification are skipped when Placement is null, even if hours
                // were entered.
                if (shouldHaveRegisteredHoursOrKilometers && editContents.Placement != null) {
                    HoursLine hoursLine = editContents.Placement.Create(editContents.SelectedTemplate);
                    // TimeRegistration is read without a null check on this path.
                    FillDayEntryFor(hoursLine.Monday, editContents.TimeRegistration.Monday);
                    FillDayEntryFor(hoursLine.Tuesday, editContents.TimeRegistration.Tuesday);
                    FillDayEntryFor(hoursLine.Wednesday, editContents.TimeRegistration.Wednesday);
                    FillDayEntryFor(hoursLine.Thursday, editContents.TimeRegistration.Thursday);
                    FillDayEntryFor(hoursLine.Friday, editContents.TimeRegistration.Friday);
                    FillDayEntryFor(hoursLine.Saturday, editContents.TimeRegistration.Saturday);
                    FillDayEntryFor(hoursLine.Sunday, editContents.TimeRegistration.Sunday);

                    PerformPlacementUpadate(editContents.Placement);
                } else if (!shouldHaveRegisteredHoursOrKilometers && lineAlreadyExists)
                {
                    TrashEdits(editContents);
                }
            }
        }

        public override void TrashEdits(NonBillableHourEditInput editContents)
        {
            if (editContents != null && editContents.Placement != null && editContents.SelectedTemplate != null)
            {
                editContents.Placement.DeleteOtherHoursLine(editContents.SelectedTemplate.Abbreviation, editContents.SelectedTemplate.Percentage);
            }
            // The callback runs whether or not anything was deleted, and receives null when
            // editContents is null.
            PerformPlacementUpadate(editContents?.Placement);
        }

        /// <summary>
        /// Copies only hours and minutes, because non-billable lines hold hours entries alone; a
        /// null entry is left untouched.
        /// </summary>
        private void FillDayEntryFor(HoursDayEntry entry, DayValue dayInput)
        {
            if (entry != null) {
                entry.Hours = dayInput.Hours;
                entry.Minutes = dayInput.Minutes;
            }
        }

        private void PerformPlacementUpadate(Placement placement)
        {
            if (onPlacementUpdated != null)
            {
                onPlacementUpdated(placement);
            }
        }

    }
}
