/*
 * Names the colours of the placement timesheet card. These cover template rows by kind, enabled
 * and disabled titles, the cannot-submit text, the legend, info icon and texts, the status
 * colours, and the hour entry texts.
 */
namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions
{
    /// <summary>
    /// Colour settings of the placement timesheet card.
    /// </summary>
    public enum SheetColor
    {
        TemplateBillableHours,
        TemplateNonBillableHours,
        TemplateMemo,
        TitleEnabled,
        TitleDisabled,
        TextCantSubmit,
        LegendaText,
        InfoIconTint,
        InfoHeaderText,
        InfoContentText,
        DraftStatusIcon,
        DraftStatusFout,
        HourEntryTextColor,
        DisabledHourEntryTextColor
    }
}
