namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual
{
    /// <summary>
    /// Texts of the placement timesheet card, translated through an ISheetTranslator.
    /// </summary>
    public enum TimesheetTexts
    {
        CreatedByAdminText,
        DayLabelMonday,
        DayLabelTuesday,
        DayLabelWednesday,
        DayLabelThursday,
        DayLabelFriday,
        DayLabelSaturday,
        DayLabelSunday,
        LabelKilometer,
        MoreInformationHoursText,
        MoreInformationNoHoursText,
        MoreInformationNoHoursHintText
    }
}
