/*
 * Day entry for distance that shows a zero Value as an empty label and any other value split over
 * two lines.
 */
namespace MeltaVo.Core.Model.Timesheet
{
    public class KilometersDayEntry : BaseDayEntry
    {
        public override DayTemplateType GetTemplateType()
        {
            return DayTemplateType.Kilometers;
        }

        public override string GetDayLabelValue()
        {
            if (Value == 0)
            {
                return string.Empty;
            }
            else
                return $"{Value}\nkm";
        }
    }
}
