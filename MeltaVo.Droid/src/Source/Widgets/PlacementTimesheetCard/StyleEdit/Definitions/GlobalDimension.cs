namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions
{
    /// <summary>
    /// Spacing settings shared by all sections of the placement timesheet card.
    /// </summary>
    public enum GlobalDimension
    {
        GlobalVerticalSectionSpacing
    }
}
