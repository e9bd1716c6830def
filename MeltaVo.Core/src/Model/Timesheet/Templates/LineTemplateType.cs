/*
 * Kinds of timesheet line template, valued 0 (WorkingHours) through 4 (Kilometers).
 */
namespace MeltaVo.Core.Model.Timesheet.Templates
{
    public enum LineTemplateType
    {
        WorkingHours,

        OtherHours,

        Hours,

        Memo,

        Kilometers
    }
}
