namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Translation
{
    /// <summary>
    /// Gives the text shown in the timesheet line editor for a text identifier.
    /// </summary>
    public interface ITimesheetEditorTranslator
    {
        string Translate(TimesheetEditorTexts editorTextIdentifier);
    }
}
