using System.Collections.Generic;

namespace MeltaVo.Core.Model.Timesheet.Templates
{
    /// <summary>
    /// Template object for a Kilometers piece of line from the timesheet. See <see cref="DayLineTemplate{T}"/>
    /// </summary>
    public class KilometersLineTemplate : DayLineTemplate<KilometersDayEntry>, ITemplateHasDepartments
    {
        /// <summary>
        /// Whether or not this line is from a billable department/project
        /// </summary>
        public bool IsBillable { get; set; }

        /// <summary>
        /// Kilometre lines report their own type, distinct from the Hours default inherited from
        /// the base template.
        /// </summary>
        public override LineTemplateType GetTemplateType() => LineTemplateType.Kilometers;
        /// <summary>
        /// The value is exposed as a property so it can be bound or serialised, which a method
        /// cannot.
        /// </summary>
        public LineTemplateType TemplateType => GetTemplateType();
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// List of departments that's available for this line
        /// </summary>
        public List<InvoiceDepartment> Departments { get; set; }
        /// <summary>
        /// List of projects that's available for this line
        /// </summary>
        public List<InvoiceProject> Projects { get; set; }
    }
}
