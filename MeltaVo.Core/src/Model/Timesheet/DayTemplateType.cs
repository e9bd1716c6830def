/*
 * Distinguishes hour-based from kilometer-based day lines; IDayLine exposes it as DayType.
 */
namespace MeltaVo.Core.Model.Timesheet
{
    public enum DayTemplateType
    {
        Hours,

        Kilometers
    }
}
