/*
 * Adapts the core timesheet translation service to the line editor's ITimesheetEditorTranslator.
 * It maps each TimesheetEditorTexts value to one TimesheetTextKey, covering the editor's buttons,
 * prompts, validation and disabled-day messages, day labels and line-deletion dialog. Several of
 * these identifiers resolve to the same keys as the card translator, so one core text can show in
 * both places.
 */
using System;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Translation;

namespace MeltaVo.Droid.Source.Views.Timesheet.Translation
{
    public class CoreSheetEditorTranslator : Java.Lang.Object, ITimesheetEditorTranslator
    {
        /// <summary>
        /// This is the runtime wrapper constructor. It leaves the service null, so Translate then
        /// returns an empty string for every identifier.
        /// </summary>
        public CoreSheetEditorTranslator(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CoreSheetEditorTranslator(ITimesheetTranslationService translationService)
        {
            TimesheetTranslationService = translationService;
        }

        public ITimesheetTranslationService TimesheetTranslationService { get; private set; }

        /// <summary>
        /// This is only reachable through an ITimesheetEditorTranslator reference. A null service
        /// or an identifier with no case gives an empty string rather than an exception, so an
        /// unmapped text shows up blank.
        /// </summary>
        string ITimesheetEditorTranslator.Translate(TimesheetEditorTexts editorTextIdentifier)
        {
            if (TimesheetTranslationService == null)
            {
                return string.Empty;
            }

            switch (editorTextIdentifier)
            {
                case TimesheetEditorTexts.DoneEditting: return TimesheetTranslationService.Get(TimesheetTextKey.DoneEditing);
                case TimesheetEditorTexts.SelectADeparment: return TimesheetTranslationService.Get(TimesheetTextKey.SelectADepartment);
                case TimesheetEditorTexts.SelectAProject: return TimesheetTranslationService.Get(TimesheetTextKey.SelectAProject);
                case TimesheetEditorTexts.SelectAnHourType: return TimesheetTranslationService.Get(TimesheetTextKey.SelectAnHourType);
                // This text is shown when the chosen department and project pair is already used
                // by another line; the core service supplies the wording.
                case TimesheetEditorTexts.ValidationDepartmentProjectCombinationAlreadyUsed: return TimesheetTranslationService.Get(TimesheetTextKey.ValidationDepartmentProjectCombinationAlreadyUsed);
                case TimesheetEditorTexts.DayDisabledInfoText: return TimesheetTranslationService.Get(TimesheetTextKey.DayDisabledInfoText);
                // Kilometer lines have their own disabled-day text, separate from the one used for
                // hour lines.
                case TimesheetEditorTexts.DayDisabledInfoKilometersText: return TimesheetTranslationService.Get(TimesheetTextKey.DayDisabledInfoKilometersText);
                case TimesheetEditorTexts.SelectADayForEditText: return TimesheetTranslationService.Get(TimesheetTextKey.SelectADayForEditText);
                // The editor's day names use the same short day keys as the placement card, so
                // both show the same abbreviations.
                case TimesheetEditorTexts.MondayText: return TimesheetTranslationService.Get(TimesheetTextKey.DayLabelMonday_Short);
                case TimesheetEditorTexts.TuesdayText: return TimesheetTranslationService.Get(TimesheetTextKey.DayLabelTuesday_Short);
                case TimesheetEditorTexts.WednesdayText: return TimesheetTranslationService.Get(TimesheetTextKey.DayLabelWednesday_Short);
                case TimesheetEditorTexts.ThursdayText: return TimesheetTranslationService.Get(TimesheetTextKey.DayLabelThursday_Short);
                case TimesheetEditorTexts.FridayText: return TimesheetTranslationService.Get(TimesheetTextKey.DayLabelFriday_Short);
                case TimesheetEditorTexts.SaturdayText: return TimesheetTranslationService.Get(TimesheetTextKey.DayLabelSaturday_Short);
                case TimesheetEditorTexts.SundayText: return TimesheetTranslationService.Get(TimesheetTextKey.DayLabelSunday_Short);
                // The title and the two buttons are shared by both delete dialogs. Only the
                // message differs between hour lines and kilometer lines.
                case TimesheetEditorTexts.ConfirmLineDeletionTitle: return TimesheetTranslationService.Get(TimesheetTextKey.ConfirmLineDeletionTitle);
                case TimesheetEditorTexts.ConfirmLineDeletionMessage: return TimesheetTranslationService.Get(TimesheetTextKey.ConfirmLineDeletionMessage);
                case TimesheetEditorTexts.ConfirmKmLineDeletionMessage: return TimesheetTranslationService.Get(TimesheetTextKey.ConfirmKmLineDeletionMessage);
                case TimesheetEditorTexts.ConfirmLineDeletionPositiveButton: return TimesheetTranslationService.Get(TimesheetTextKey.ConfirmLineDeletionPositiveButton);
                case TimesheetEditorTexts.ConfirmLineDeletionCancelButton: return TimesheetTranslationService.Get(TimesheetTextKey.ConfirmLineDeletionCancelButton);
                // The kilometer abbreviation comes from the same LabelKilometer key that the card
                // translator uses.
                case TimesheetEditorTexts.KilometerAbbreviationText: return TimesheetTranslationService.Get(TimesheetTextKey.LabelKilometer);
            }

            // This is reached for any TimesheetEditorTexts value the switch does not list,
            // including values added to the enum later without a matching case.
            return string.Empty;
        }
    }
}
