namespace MeltaVo.Core.Model.Timesheet.Lines
{
	/// <summary>
	/// Abstract implementation of <see cref="IDayLine"/> for a specific <see cref="BaseDayEntry"/>
	/// </summary>
	public abstract class DayLine<T> : IDayLine where T : BaseDayEntry
	{
		/// <summary>
        /// Description of the line
        /// </summary>
		public string Description { get; set; }
        /// <summary>
        /// Day abbreviation, max 3 chars
        /// </summary>
		public string Abbreviation { get; set; }
        /// <summary>
        /// Optional percentage representation filled in by the API for this line
        /// </summary>
		public string Percentage { get; set; }
        /// <summary>
        /// Type code for this line
        /// </summary>
        public string TypeCode { get; set; }
		/// <summary>
		/// Whether this line adds to the total amount of hours, or subtracts from it
		/// </summary>
		public TimesheetValueCountType ValueCountType { get; set; }
        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> that holds the data for this day
        /// </summary>
		public T Monday { get; set; }
        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> that holds the data for this day
        /// </summary>
		public T Tuesday { get; set; }
        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> that holds the data for this day
        /// </summary>
		public T Wednesday { get; set; }
        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> that holds the data for this day
        /// </summary>
		public T Thursday { get; set; }
        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> that holds the data for this day
        /// </summary>
		public T Friday { get; set; }
        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> that holds the data for this day
        /// </summary>
		public T Saturday { get; set; }
        /// <summary>
        /// Implementation of <see cref="BaseDayEntry"/> that holds the data for this day
        /// </summary>
		public T Sunday { get; set; }
        /// <summary>
        /// Template type of <see cref="DayTemplateType"/>
        /// </summary>
        public DayTemplateType DayType => GetTemplateType();

        /// <summary>
        /// Gets the template type for this implementation
        /// </summary>
		public abstract DayTemplateType GetTemplateType();
	}
}
