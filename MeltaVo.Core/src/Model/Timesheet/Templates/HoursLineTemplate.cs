namespace MeltaVo.Core.Model.Timesheet.Templates
{
	/// <summary>
	/// Template object for an Hours piece of line from the timesheet. See <see cref="DayLineTemplate{T}"/>
	/// </summary>
	public class HoursLineTemplate : DayLineTemplate<HoursDayEntry>
	{
        /// <summary>
        /// Whether or not this line is for allowance hours
        /// </summary>
        public bool AllowanceHours { get; set; }

	    /// <summary>
	    /// Repeats the base default explicitly, so subclasses such as working hours can override it
	    /// in turn.
	    /// </summary>
	    public override LineTemplateType GetTemplateType() => LineTemplateType.Hours;
	}
}
