namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget
{
    /// <summary>
    /// The days of the hour edit widget, in the order shown; the saved state stores them as ints.
    /// </summary>
    public enum HourEditDay
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }
}
