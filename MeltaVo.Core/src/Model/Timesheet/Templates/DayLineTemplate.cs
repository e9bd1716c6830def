namespace MeltaVo.Core.Model.Timesheet.Templates
{
    
    /// <summary>
    /// Abstract template class for a timesheet day line using a specific type of day implementation
    /// </summary>
    /// <typeparam name="T">A type implementing <see cref="BaseDayEntry"/></typeparam>
    public abstract class DayLineTemplate<T> : LineTemplate where T : BaseDayEntry
    {
        /// <summary>
        /// Abbreviation that's printed in the payslip. Has max 3 characters
        /// </summary>
        public string Abbreviation { get; set; }

        /// <summary>
        /// Optional percentage for this line. Will be shown in the UI
        /// </summary>
        public string Percentage { get; set; }

        /// <summary>
        /// Type code as used in the salary calculations
        /// </summary>
        public string TypeCode { get; set; }

        /// <summary>
        /// Whether this line adds to the total amount of hours, or subtracts from it
        /// </summary>
        public TimesheetValueCountType ValueCountType { get; set; }

        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> for monday
        /// </summary>
        public T Monday { get; set; }

        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> for tuesday
        /// </summary>
        public T Tuesday { get; set; }

        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> for wednesday
        /// </summary>
        public T Wednesday { get; set; }

        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> for thursday
        /// </summary>
        public T Thursday { get; set; }

        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> for friday
        /// </summary>
        public T Friday { get; set; }

        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> for saturday
        /// </summary>
        public T Saturday { get; set; }

        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> for sunday
        /// </summary>
        public T Sunday { get; set; }

        /// <summary>
        /// Hours is the default type; each subclass overrides this so it can return its own type.
        /// </summary>
        public override LineTemplateType GetTemplateType() => LineTemplateType.Hours;
        public override string ToString()
        {
            // The description doubles as the display text when a template is bound to a picker or
            // list.
            return Description;
        }
    }
}
