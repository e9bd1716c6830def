using Newtonsoft.Json;

namespace MeltaVo.Core.Model.Timesheet.Lines
{
    /// <summary>
    /// Implementation of <see cref="DayLine{T}"/> using a <see cref="KilometersDayEntry"/>
    /// </summary>
    public class KilometersLine : DayLine<KilometersDayEntry>, ILineHasDepartments
    {
        /// <summary>
        /// Selected project code
        /// </summary>
        public string ProjectCode { get; set; }
        /// <summary>
        /// Selected department code
        /// </summary>
        public string DepartmentCode { get; set; }
        /// <summary>
        /// Selected project description
        /// </summary>
        public string ProjectDescription { get; set; }
        /// <summary>
        /// Selected department description
        /// </summary>
        public string DepartmentDescription { get; set; }
        /// <summary>
        /// Whether or not this line is billable
        /// </summary>
        public bool IsBillable { get; set; }
        /// <summary>
        /// Total number of kilometers for this line, are all calculated for every value change in the object
        /// </summary>
        [JsonIgnore]
        public int TotalKilometers => GetTotalKilometers();
        /// <summary>
        /// Gets human readable formatted string to display on the UI
        /// </summary>
        [JsonIgnore]
        public string TotalKilometersText => $"{TotalKilometers}\nkm";
        /// <summary>
        /// The overview path always returns 0, because kilometres never count toward overview
        /// totals; the public total calls this with overview set to false.
        /// </summary>
        int GetTotalKilometers(bool overview = false)
        {
            return GetKilometers(Monday, overview)
                   + GetKilometers(Tuesday, overview)
                   + GetKilometers(Wednesday, overview)
                   + GetKilometers(Thursday, overview)
                   + GetKilometers(Friday, overview)
                   + GetKilometers(Saturday, overview)
                   + GetKilometers(Sunday, overview);
        }

        int GetKilometers(KilometersDayEntry entry, bool overview)
        {
            // The conditional operator binds looser than ||, so this reads as (entry == null ||
            // overview) ? 0 : entry.Value.
            return entry == null || overview ? 0 : entry.Value;
        }

        public override DayTemplateType GetTemplateType() => DayTemplateType.Kilometers;
    }
}
