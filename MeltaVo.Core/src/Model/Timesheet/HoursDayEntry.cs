/*
 * Day entry for worked time, keeping the hours in the base Value and the minutes separately.
 * GetDayLabelValue builds text such as "8:05" and reports the Hours template.
 */
using System.Text;

namespace MeltaVo.Core.Model.Timesheet
{
    public class HoursDayEntry : BaseDayEntry
    {
        public int Hours
        {
            get
            {
                return Value;
            }

            set { Value = value; }
        }

        public int Minutes { get; set; }

        public override string GetDayLabelValue()
        {
            var builder = new StringBuilder();

            // Zero hours and zero minutes give an empty label, while 0 hours with 30 minutes gives
            // "0:30".
            if (Hours > 0 || Minutes > 0)
            {
                builder.Append(Hours.ToString());
                if (Minutes > 0)
                {
                    builder.Append(":");
                    // Minutes below ten get a leading zero, so 5 becomes "05" and 8 hours 5
                    // minutes reads "8:05".
                    builder.Append(string.Format("{0}{1}", Minutes < 10 ? "0" : string.Empty, Minutes));
                }
            }

            return builder.ToString();
        }

        public override DayTemplateType GetTemplateType()
        {
            return DayTemplateType.Hours;
        }
    }
}
