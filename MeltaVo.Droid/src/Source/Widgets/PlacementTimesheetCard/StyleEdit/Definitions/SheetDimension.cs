namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions
{
    /// <summary>
    /// Dimension settings (pixels) of the placement timesheet card.
    /// </summary>
    public enum SheetDimension
    {
        MaximumLineWidth,
        ItemSeperatorSize,
        LegendaItemVerticalPadding,
        StatusIconSize,
        StatusIconPadding,
        FooterLineSeperatorSize
    }
}
