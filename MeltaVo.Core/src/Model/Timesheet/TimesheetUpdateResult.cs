namespace MeltaVo.Core.Model.Timesheet
{
	/// <summary>
	/// Helper model for containing the result info of a timesheet
	/// </summary>
	public class TimesheetUpdateResult
	{
	    /// <summary>
	    /// If the update currently contains an error
	    /// </summary>
		public bool HasError { get; set; }
        /// <summary>
        /// Error message if an error is available
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Timesheet week that was updated
        /// </summary>
        public TimesheetSubmitWeek UpdatedWeek { get; set; }

		/// <summary>
		/// Whether or not this update has a warning
		/// </summary>
		public bool HasWarning { get; set; }
	}
}
