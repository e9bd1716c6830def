namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions
{
    /// <summary>
    /// Text size settings (pixels) of the placement timesheet card.
    /// </summary>
    public enum SheetTextSize
    {
        TitleTextSize,
        SubtitleTextSize,
        LegendaTextSize,
        CantSubmitMessageTextSize,
        InfoHeaderTextSize,
        InfoContentTextSize,
        TemplateTextSize,
        ItemTextSize
    }
}
