/*
 * Abstract base for one day's timesheet entry: subclasses turn the shared integer Value into label
 * text and pick a template type.
 */
namespace MeltaVo.Core.Model.Timesheet
{
    public abstract class BaseDayEntry
    {
        public string DayLabelValue {
            get {
                return GetDayLabelValue();
            }
        }

        int _value;
        public int Value { get { return _value; } set { _value = value; } }

        public abstract DayTemplateType GetTemplateType();

        public abstract string GetDayLabelValue();
    }
}
