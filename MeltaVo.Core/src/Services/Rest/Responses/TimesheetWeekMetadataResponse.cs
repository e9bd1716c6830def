/*
 * Extends BaseResponse with metadata for one timesheet week, built as a tree.
 * TimesheetMetadataJson holds the year, week and placements. Each PlacementJson holds company
 * info, user rights, performance codes, invoice projects and departments, and an HoursOverviewJson
 * with working, other and kilometer lines. Line types share EntryJson's identifier and store one
 * entry per weekday from monday to sunday. Many value-type fields carry NullValueHandling.Ignore,
 * so a JSON null leaves them at 0 or false instead of failing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class TimesheetWeekMetadataResponse : BaseResponse
    {
        public TimesheetMetadataJson timesheetMetadata { get; set; } = null!;

        public TimesheetWeekMetadataResponse()
        {
        }
    }

    public class TimesheetMetadataJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int year { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int week { get; set; }
        public List<PlacementJson> placements { get; set; }
    }

    public class PlacementJson
    {
        /// <summary>
        /// placementNumber is a long here but a string in TimesheetUpdateResultJson and
        /// PlacementMappingJson, so matching the two needs a conversion.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long placementNumber { get; set; }
        /// <summary>
        /// Placement dates stay raw strings with no converter, unlike the shift and week types.
        /// </summary>
        public string startDate { get; set; } = null!;
        public string endDate { get; set; } = null!;
        public string functionName { get; set; } = null!;
        public CompanyInfoJson companyInfo { get; set; } = null!;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool timesheetSubmitted { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool departmentRequired { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool projectRequired { get; set; }
        /// <summary>
        /// userRights starts null, so check it before reading the three rights flags.
        /// </summary>
        public UserRightsJson userRights { get; set; } = null!;
        /// <summary>
        /// These lists have no initializer, so they are null, not empty, when their key is absent.
        /// </summary>
        public List<PerformanceCodeJson> performanceCodes { get; set; }
        public List<InvoiceProjectJson> invoiceProjects { get; set; }
        public List<InvoiceDepartmentJson> invoiceDepartments { get; set; }
        public HoursOverviewJson hoursOverview { get; set; } = null!;
    }

    public class UserRightsJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool writeHoursAsTime { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool writeNonBillableHours { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool writeAllTypeOfHours { get; set; }
    }

    public class HoursOverviewJson
    {
        /// <summary>
        /// declarationNumber is 0 when missing or null; PlacementMappingJson carries the same
        /// number as a string.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long declarationNumber { get; set; }
        public string status { get; set; } = null!;
        public string creator { get; set; } = null!;
        public string processStatusCode { get; set; } = null!;
        public string processStatusDescription { get; set; } = null!;
        public string processStepCode { get; set; } = null!;
        public string processStepDescription { get; set; } = null!;
        public string memo { get; set; } = null!;
        /// <summary>
        /// Working lines add project and department to the shared weekday layout; other hours lines
        /// use HoursLineJson as is; kilometer lines use their own per-day amount type.
        /// </summary>
        public List<WorkingHoursLineJson> workingHoursLines { get; set; }
        public List<HoursLineJson> otherHoursLines { get; set; }
        public List<KilometersLineJson> kilometersLines { get; set; }
    }

    public class WorkingHoursLineJson : HoursLineJson
    {
        public IdentifierDataJson project { get; set; } = null!;
        public IdentifierDataJson department { get; set; } = null!;
    }

    /// <summary>
    /// Each row has one identifier and a separate HoursDayEntryJson for each of the seven days; a
    /// day is null when it is not sent.
    /// </summary>
    public class HoursLineJson : EntryJson
    {
        public HoursDayEntryJson monday { get; set; } = null!;
        public HoursDayEntryJson tuesday { get; set; } = null!;
        public HoursDayEntryJson wednesday { get; set; } = null!;
        public HoursDayEntryJson thursday { get; set; } = null!;
        public HoursDayEntryJson friday { get; set; } = null!;
        public HoursDayEntryJson saturday { get; set; } = null!;
        public HoursDayEntryJson sunday { get; set; } = null!;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool allowanceHours { get; set; }
    }

    /// <summary>
    /// Both parts are nullable, so a day with nothing entered (null, null) stays distinct from one
    /// holding 0 and 0.
    /// </summary>
    public class HoursDayEntryJson
    {
        public int? hours { get; set; }
        public int? minutes { get; set; }
    }

    /// <summary>
    /// Kilometer rows also carry project, department and a billable flag, and use
    /// KilometersDayEntryJson instead of hours and minutes.
    /// </summary>
    public class KilometersLineJson : EntryJson
    {
        public IdentifierDataJson project { get; set; } = null!;
        public IdentifierDataJson department { get; set; } = null!;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isBillable { get; set; }
        public KilometersDayEntryJson monday { get; set; } = null!;
        public KilometersDayEntryJson tuesday { get; set; } = null!;
        public KilometersDayEntryJson wednesday { get; set; } = null!;
        public KilometersDayEntryJson thursday { get; set; } = null!;
        public KilometersDayEntryJson friday { get; set; } = null!;
        public KilometersDayEntryJson saturday { get; set; } = null!;
        public KilometersDayEntryJson sunday { get; set; } = null!;
    }

    /// <summary>
    /// amount is a non-nullable int, so a JSON null is skipped and reads as 0, the same as an
    /// explicit zero.
    /// </summary>
    public class KilometersDayEntryJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int amount { get; set; }
    }

    /// <summary>
    /// Base for every line, code and invoice type here, giving each one an identifier.
    /// </summary>
    public class EntryJson
    {
        public IdentifierDataJson identifier { get; set; } = null!;
    }

    /// <summary>
    /// All five fields are strings, percentage included, so numeric use needs parsing.
    /// </summary>
    public class IdentifierDataJson
    {
        public string abbreviation { get; set; } = null!;
        public string description { get; set; } = null!;
        public string code { get; set; } = null!;
        public string percentage { get; set; } = null!;
        public string valueCountType { get; set; } = null!;
    }

    /// <summary>
    /// The three long identifiers read 0 when missing or null.
    /// </summary>
    public class CompanyInfoJson
    {
        public string name { get; set; } = null!;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long companyNumber { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long companyBdfId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long companyBllId { get; set; }
    }

    /// <summary>
    /// Pairs a setting name with a boolean that reads false when missing or null.
    /// </summary>
    public class CompanySettingJson
    {
        public string name { get; set; } = null!;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool value { get; set; }
    }

    /// <summary>
    /// Holds three flags and a validDays string list; the flags read false when missing or null,
    /// and the list is null when absent.
    /// </summary>
    public class PerformanceCodeJson : EntryJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool workingHours { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool kilometerLine { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool allowanceHours { get; set; }
        public List<string> validDays { get; set; }
    }

    /// <summary>
    /// Empty subclasses that only separate project and department entries by type; both take
    /// validDays and isDefault from InvoiceDataJson.
    /// </summary>
    public class InvoiceProjectJson : InvoiceDataJson
    {
    }

    public class InvoiceDepartmentJson : InvoiceDataJson
    {
    }

    /// <summary>
    /// validDays is null when absent, and isDefault is false when missing or null.
    /// </summary>
    public class InvoiceDataJson : EntryJson
    {
        public List<string> validDays { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isDefault { get; set; }
    }
}
