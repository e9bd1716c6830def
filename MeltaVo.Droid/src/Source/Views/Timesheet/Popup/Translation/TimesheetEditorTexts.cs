/*
 * Lists every text the timesheet line editor asks its translator for. These are the day names, the
 * kilometre abbreviation, and the prompts for choosing a day, an hour type, a department and a
 * project. They also cover the notices for disabled hours, kilometres and days, the line deletion
 * dialog, and one validation message.
 */
namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Translation
{
    /// <summary>
    /// Texts of the timesheet line editor, translated through an ITimesheetEditorTranslator.
    /// </summary>
    public enum TimesheetEditorTexts
    {
        MondayText,
        TuesdayText,
        WednesdayText,
        ThursdayText,
        FridayText,
        SaturdayText,
        SundayText,
        KilometerAbbreviationText,
        DoneEditting,
        SelectADayForEditText,
        SelectAnHourType,
        SelectADeparment,
        SelectAProject,
        HourIsDisabledText,
        KilometerIsDisabledText,
        DayDisabledInfoText,
        DayDisabledInfoKilometersText,
        ConfirmLineDeletionTitle,
        ConfirmLineDeletionMessage,
        ConfirmLineDeletionMessageKm,
        ConfirmKmLineDeletionMessage,
        ConfirmLineDeletionPositiveButton,
        ConfirmLineDeletionCancelButton,
        ValidationDepartmentProjectCombinationAlreadyUsed
    }
}
