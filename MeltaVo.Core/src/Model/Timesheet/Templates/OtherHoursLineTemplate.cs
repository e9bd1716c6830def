using System.Collections.Generic;

namespace MeltaVo.Core.Model.Timesheet.Templates
{
	/// <summary>
	/// Implementation of <see cref="LineTemplate"/> that describes a template for a billable communuication line template
	/// </summary>
	public class OtherHoursLineTemplate : LineTemplate
	{
		/// <summary>
		/// Both lists start out empty rather than null, so callers can add to them or filter them
		/// without a null check.
		/// </summary>
		public OtherHoursLineTemplate()
		{
			Templates = new List<HoursLineTemplate>();
			FilteredTemplates = new List<HoursLineTemplate>();
		}
        /// <summary>
        /// All line templates
        /// </summary>
		public List<HoursLineTemplate> Templates { get; set; }
        /// <summary>
        /// Available line templates 
        /// </summary>
		public List<HoursLineTemplate> FilteredTemplates { get; set; }

        /// <summary>
        /// The FilteredTemplates list is expected to be a subset of Templates; this class itself
        /// never fills or checks either list.
        /// </summary>
        public override LineTemplateType GetTemplateType()
        {
            return LineTemplateType.OtherHours;
        }
    }
}
