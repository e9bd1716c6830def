namespace MeltaVo.Core.Model.Timesheet.Templates
{
	/// <summary>
	/// Base object for a line template
	/// </summary>
	public abstract class LineTemplate
	{
		/// <summary>
		/// Method that gets the template type for this object, should (obviously) return a unique type for every implementation in the domain
		/// </summary>
		public abstract LineTemplateType GetTemplateType();

        /// <summary>
        /// Get's the line description, this is shown in the UI
        /// </summary>
        public string Description { get; set; }
	}
}
