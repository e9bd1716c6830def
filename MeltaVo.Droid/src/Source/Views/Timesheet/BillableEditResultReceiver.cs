/*
 * Applies the result of the billable-line edit popup to a Placement, keyed by department, project
 * and the selected template's abbreviation and percentage. CommitEdits either creates a
 * working-hours or kilometers line and copies each weekday's input into it, or deletes the
 * matching line through TrashEdits when an existing line is left without hours or kilometers. The
 * template's runtime type decides which line kind is built and which travel-time flag is used.
 * After a placement changes, the Action passed to the constructor is invoked with it so the owner
 * can refresh.
 */
using System;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Result;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Model.Timesheet.Templates;
using Android.Runtime;
using Android.OS;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.InputState;

namespace MeltaVo.Droid.Source.Views.Timesheet
{
    /// <summary>
    /// Both commit and delete derive the same lookup key from the input, so a line created here can
    /// later be found and removed with the same selection.
    /// </summary>
    public class BillableEditResultReceiver : BillableHourLineEditResultReceiver
    {
        private const string LogTag = "NonBillableEditResultReceiver";

        /// <summary>
        /// Set only by the Action constructor; it stays null for instances built through the JNI
        /// constructor, so those notify nobody.
        /// </summary>
        private Action<Placement> onPlacementUpdated;

        /// <summary>
        /// Runtime wrapping constructor taking a Java object handle; it leaves onPlacementUpdated
        /// unset.
        /// </summary>
        public BillableEditResultReceiver(IntPtr javaReference, JniHandleOwnership transfer):base(javaReference, transfer){
        }

        public BillableEditResultReceiver(Action<Placement> onPlacementUpdated)
        {
            this.onPlacementUpdated = onPlacementUpdated;
        }

        /// <summary>
        /// New line with a duplicate key: ignored. Registered values present: line created.
        /// Existing line with no values left: deleted. A new line without values is dropped
        /// silently.
        /// </summary>
        public override void CommitEdits(BillableHourEditInput editContents)
        {
            if (editContents == null) return; 

            // Missing project or department selections become empty strings, and these same values
            // serve as both lookup key and creation arguments.
            string projectCode = editContents.SelectedProject != null ? editContents.SelectedProject.Code : string.Empty;
            string projectDescription = editContents.SelectedProject != null ? editContents.SelectedProject.Description : string.Empty;
            string deparmentCode = editContents.SelectedDepartment != null ? editContents.SelectedDepartment.Code : string.Empty;
            string deparmentDescription = editContents.SelectedDepartment != null ? editContents.SelectedDepartment.Description : string.Empty;
            bool shouldHaveRegisteredHoursOrKilometers = editContents.HasRegisteredHoursOrKilometers;
            string billableAbbreviation = string.Empty;
            string billablePercentage = string.Empty;
            // Defaults hold when the template is neither kind: empty abbreviation and percentage,
            // flag true, and no line is created later.
            bool isNotOrderOrProjectSpecificTravelTime = true;

            WorkingHoursLineTemplate selectedWorkingHoursTemplate = editContents.BillableTemplate as WorkingHoursLineTemplate;
            KilometersLineTemplate selectedKilometersTemplate = null;
            if (selectedWorkingHoursTemplate != null)
            {
                billableAbbreviation = selectedWorkingHoursTemplate.Abbreviation;
                billablePercentage = selectedWorkingHoursTemplate.Percentage;
                isNotOrderOrProjectSpecificTravelTime = true;
            } else
            {
                selectedKilometersTemplate = editContents.BillableTemplate as KilometersLineTemplate;
                if (selectedKilometersTemplate != null)
                {
                    billableAbbreviation = selectedKilometersTemplate.Abbreviation;
                    billablePercentage = selectedKilometersTemplate.Percentage;
                    // Only kilometers templates let the flag differ from true; it follows the
                    // template's IsBillable value.
                    isNotOrderOrProjectSpecificTravelTime = selectedKilometersTemplate.IsBillable;
                }
            }

            bool lineAlreadyExists = editContents.Placement != null && editContents.Placement.ContainsDepartmentProjectLine(
                billableAbbreviation, billablePercentage, 
                deparmentCode, 
                projectCode,
                isNotOrderOrProjectSpecificTravelTime
                );
            bool editingExistingLine = !editContents.IsNewLine;

            // Returns before the callback, so the owner sees no update for a rejected duplicate.
            if (!editingExistingLine && lineAlreadyExists)
            {
                LogTrace.TaggedTrace(LogTag, "Ignoring commit: a line already exists for the current selection. (sidenote: the user should now see this as a message in his/her view");
                return; 
            } else if (shouldHaveRegisteredHoursOrKilometers)
            {
                if (editContents.Placement != null)
                {
                    // Without a TimeRegistration no line is created, yet the callback below still
                    // fires with the unchanged placement.
                    if (editContents.TimeRegistration != null)
                    {
                        if (selectedWorkingHoursTemplate != null)
                        {
                            // Create adds the line to the placement; the seven day entries are
                            // then filled from the matching days of the registration.
                            WorkingHoursLine workingHoursLine = editContents.Placement.Create(selectedWorkingHoursTemplate, projectCode, deparmentCode, projectDescription, deparmentDescription);
                            FillDayEntryFor(workingHoursLine.Monday, editContents.TimeRegistration.Monday);
                            FillDayEntryFor(workingHoursLine.Tuesday, editContents.TimeRegistration.Tuesday);
                            FillDayEntryFor(workingHoursLine.Wednesday, editContents.TimeRegistration.Wednesday);
                            FillDayEntryFor(workingHoursLine.Thursday, editContents.TimeRegistration.Thursday);
                            FillDayEntryFor(workingHoursLine.Friday, editContents.TimeRegistration.Friday);
                            FillDayEntryFor(workingHoursLine.Saturday, editContents.TimeRegistration.Saturday);
                            FillDayEntryFor(workingHoursLine.Sunday, editContents.TimeRegistration.Sunday);
                        }
                        else if (selectedKilometersTemplate != null)
                        {
                            KilometersLine kilometersLine = editContents.Placement.Create(selectedKilometersTemplate, projectCode, deparmentCode, projectDescription, deparmentDescription);
                            FillDayEntryFor(kilometersLine.Monday, editContents.TimeRegistration.Monday);
                            FillDayEntryFor(kilometersLine.Tuesday, editContents.TimeRegistration.Tuesday);
                            FillDayEntryFor(kilometersLine.Wednesday, editContents.TimeRegistration.Wednesday);
                            FillDayEntryFor(kilometersLine.Thursday, editContents.TimeRegistration.Thursday);
                            FillDayEntryFor(kilometersLine.Friday, editContents.TimeRegistration.Friday);
                            FillDayEntryFor(kilometersLine.Saturday, editContents.TimeRegistration.Saturday);
                            FillDayEntryFor(kilometersLine.Sunday, editContents.TimeRegistration.Sunday);
                        }
                    }

                    // Runs whenever Placement is non-null in this branch, including when no
                    // template matched and nothing was created.
                    PerformPlacementUpdate(editContents.Placement);
                }
            } else if (!shouldHaveRegisteredHoursOrKilometers && editingExistingLine)
            {
                // An existing line edited down to no hours or kilometers is removed rather than
                // kept empty.
                TrashEdits(editContents);
            }
        }

        /// <summary>
        /// Rebuilds the key exactly as CommitEdits does, deletes the matching line, then notifies.
        /// A null input or Placement means no deletion and no callback.
        /// </summary>
        public override void TrashEdits(BillableHourEditInput editContents)
        {
            if (editContents != null && editContents.Placement != null)
            {
                string deparmentCode = editContents.SelectedDepartment != null ? editContents.SelectedDepartment.Code : string.Empty;
                string projectCode = editContents.SelectedProject != null ? editContents.SelectedProject.Code : string.Empty;
                string billableAbbreviation = string.Empty;
                string billablePercentage = string.Empty;
                bool isNotOrderOrProjectSpecificTravelTime = true;
                WorkingHoursLineTemplate selectedWorkingHoursTemplate = editContents.BillableTemplate as WorkingHoursLineTemplate;
                if (selectedWorkingHoursTemplate != null)
                {
                    billableAbbreviation = selectedWorkingHoursTemplate.Abbreviation;
                    billablePercentage = selectedWorkingHoursTemplate.Percentage;
                    isNotOrderOrProjectSpecificTravelTime = true;
                }
                else
                {
                    KilometersLineTemplate selectedKilometersTemplate = editContents.BillableTemplate as KilometersLineTemplate;
                    if (selectedKilometersTemplate != null)
                    {
                        billableAbbreviation = selectedKilometersTemplate.Abbreviation;
                        billablePercentage = selectedKilometersTemplate.Percentage;
                        isNotOrderOrProjectSpecificTravelTime = selectedKilometersTemplate.IsBillable;
                    }
                }

                // The project code goes before the department code here, which is the reverse of
                // the order used for ContainsDepartmentProjectLine.
                editContents.Placement.DeleteWorkingHoursOrKilometerLineFor(
                    billableAbbreviation, billablePercentage,
                    projectCode,
                    deparmentCode,
                    isNotOrderOrProjectSpecificTravelTime
                    );

                PerformPlacementUpdate(editContents.Placement);
            }
        }

        /// <summary>
        /// Hours-type entries are cast to HoursDayEntry and receive hours and minutes. Any other
        /// type receives the kilometers figure in Value. For example, a DayValue of 7 h 30 min
        /// fills an hours entry with 7 and 30. Null entries are skipped.
        /// </summary>
        private void FillDayEntryFor(BaseDayEntry entry, DayValue dayInput)
        {
            if (entry != null)
            {
                if (entry.GetTemplateType() == DayTemplateType.Hours)
                {
                    HoursDayEntry entryInDetail = entry as HoursDayEntry;
                    entryInDetail.Hours = dayInput.Hours;
                    entryInDetail.Minutes = dayInput.Minutes;
                } else
                {
                    entry.Value = dayInput.Kilometers;
                }
            }
        }

        /// <summary>
        /// The null-conditional call makes a missing callback a no-op.
        /// </summary>
        private void PerformPlacementUpdate(Placement placement)
        {
            onPlacementUpdated?.Invoke(placement);
        }

    }

    
}
