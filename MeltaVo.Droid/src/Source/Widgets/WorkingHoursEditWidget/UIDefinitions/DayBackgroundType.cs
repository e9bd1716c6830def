namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.UIDefinitions
{
    /// <summary>
    /// Background kinds of a day cell in the hour edit widget.
    /// </summary>
    public enum DayBackgroundType
    {
        ActiveBillable,
        ActiveNonBillable,
        InactiveBillable,
        InactiveNonBillable
    }
}
