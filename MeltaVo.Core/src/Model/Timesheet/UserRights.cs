namespace MeltaVo.Core.Model.Timesheet
{
	/// <summary>
	/// Model object containing User rights information
	/// </summary>
	public class UserRights
	{
        /// <summary>
        /// Whether or not the user has the right to write an hours entry as time (HH:MM)
        /// </summary>
		public bool WriteHoursAsTime { get; set; }
        /// <summary>
        /// Whether or not the user has the right to write non billable hours
        /// </summary>
		public bool WriteNonBillableHours { get; set; }
        /// <summary>
		/// Whether or not the user has the right to write any hour layer value (ie: neutral, negative, positive)
		/// </summary>
		public bool WriteAllTypeOfHours { get; set; }
	}
}
