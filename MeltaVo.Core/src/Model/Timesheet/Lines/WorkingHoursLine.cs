namespace MeltaVo.Core.Model.Timesheet.Lines
{
	/// <summary>
	/// Implementation of <see cref="HoursLine"/> for a normal line
	/// </summary>
	public class WorkingHoursLine : HoursLine, ILineHasDepartments
	{
		/// <summary>
		/// Project code this line is associated with (not unique)
		/// </summary>
		public string ProjectCode { get; set; }
		/// <summary>
		/// Department code this line is associated with (not unique)
		/// </summary>
		public string DepartmentCode { get; set; }
        /// <summary>
        /// Project description (previously project code), can be null
        /// </summary>
        public string ProjectDescription { get; set; }
        /// <summary>
        /// Department description (previously department code), can be null
        /// </summary>
        public string DepartmentDescription { get; set; }
    }
}
