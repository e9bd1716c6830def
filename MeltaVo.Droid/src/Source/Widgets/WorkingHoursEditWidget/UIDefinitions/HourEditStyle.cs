namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.UIDefinitions
{
    /// <summary>
    /// Edit style of the hour edit widget; read as an int from its styled attributes.
    /// </summary>
    public enum HourEditStyle
    {
        Billabe,
        NonBillable
    }
}
