namespace MeltaVo.Core.Model.Timesheet.Lines
{
    /// <summary>
    /// Abstract implementation of <see cref="IDayLine"/> for a specific <see cref="BaseDayEntry"/>
    /// </summary>
    public abstract class DepartmentLine<T> : DayLine<T> where T : BaseDayEntry
    {
		/// <summary>
		/// Project code this line is associated with (not unique, is not always filled)
		/// </summary>
		public string ProjectCode { get; set; }
		/// <summary>
		/// Department code this line is associated with (not unique, is not always filled)
		/// </summary>
		public string DepartmentCode { get; set; }

        /// <summary>
        /// Project description (was before project code), can be null
        /// </summary>
		public string ProjectDescription { get; set; }

        /// <summary>
        /// Department description (was before department code), can be null
        /// </summary>
		public string DepartmentDescription { get; set; }
    }
}
