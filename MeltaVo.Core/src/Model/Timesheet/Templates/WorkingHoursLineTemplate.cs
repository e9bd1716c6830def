using System.Collections.Generic;

namespace MeltaVo.Core.Model.Timesheet.Templates
{
    /// <summary>
    /// Template object for a working hours piece of line from the timesheet. See <see cref="DayLineTemplate{T}"/>
    /// </summary>
    public class WorkingHoursLineTemplate : HoursLineTemplate, ITemplateHasDepartments
    {
        /// <summary>
        /// List of departments that's available for this line
        /// </summary>
        public List<InvoiceDepartment> Departments { get; set; }
        /// <summary>
        /// List of projects that's available for this line
        /// </summary>
        public List<InvoiceProject> Projects { get; set; }

        /// <summary>
        /// Exposes the overridden WorkingHours type as a bindable property.
        /// </summary>
        public LineTemplateType TemplateType => GetTemplateType();

        public override LineTemplateType GetTemplateType() => LineTemplateType.WorkingHours;
    }
}
