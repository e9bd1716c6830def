namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual
{
    /// <summary>
    /// Gives the text shown on the placement timesheet card for a text identifier.
    /// </summary>
    public interface ISheetTranslator
    {
        string Translate(TimesheetTexts textIdentifier);
    }
}
