namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions
{
    /// <summary>
    /// Drawable settings of the placement timesheet card.
    /// </summary>
    public enum SheetDrawables
    {
        StatusDraft,
        StatusFout
    }
}
