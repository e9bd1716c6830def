/*
 * Builds the dictionaries sent with analytics events: e-commerce item parameters for a vacancy or
 * a GoJob, and shift parameters for schedule events. The two public e-commerce extensions read
 * fields from their own model and pass them by name into one private builder. That builder fills
 * every item key, using an empty string when a value is missing, adds fixed currency, value and
 * quantity entries, and adds the application type and transaction id only when given. Every date
 * goes through one helper that turns it into year, month and day digits.
 */
using MeltaVo.Core.Code.Go;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Vacancies;
using MeltaVo.Core.Code.Vacancies.Common;
using System;
using System.Collections.Generic;
using CoreGoAnalyticsEvents = MeltaVo.Core.Code.Go.AnalyticsEvents;
using CoreVacancyAnalyticsEvents = MeltaVo.Core.Code.Vacancies.AnalyticsEvents;
using CoreScheduleAnalyticsEvents = MeltaVo.Core.Code.Schedule.AnalyticsEvents;

namespace MeltaVo.Core.Code.Common.Extensions;

public static class AnalyticsExtensions
{
    /// <summary>
    /// Facet code passed to GetFacetValueByCode to read the vacancy's discipline for the item field
    /// parameter.
    /// </summary>
    public const string SearchFacetCodeDisciplines = "di";
    public const string SearchFacetCodeEducationLevels = "el";
    public const string SearchFacetCodeEmploymentTypes = "te";

    /// <summary>
    /// Maps a bool to the shared analytics true and false value constants.
    /// </summary>
    public static string ToAnalytics(this bool boolean) => boolean ? AnalyticsEvents.value_true : AnalyticsEvents.value_false;

    /// <summary>
    /// A null vacancyItem is accepted: every lookup uses ?., so each item field becomes an empty
    /// string and only the fixed entries plus any applType or transactionId carry real values.
    /// </summary>
    public static Dictionary<string, object> GetEcommmerceForVacancy(this VacancyItem vacancyItem, string applType = null, string transactionId = null)
    {
        // The named arguments send this call to the private string overload; contract, salary,
        // education, company and hours all come from the vacancy metadata, looked up by type.
        return GetEcommmerceForVacancy(functionName: vacancyItem?.Title,
            id: vacancyItem?.Id,
            category: CoreVacancyAnalyticsEvents.value_all_items_item_category_app_vacancy,
            field: vacancyItem?.GetFacetValueByCode(SearchFacetCodeDisciplines),
            typeContract: vacancyItem?.GetMetadataDescription(VacancyMetadataItemType.Contract),
            city: vacancyItem?.Location,
            salary: vacancyItem?.GetMetadataDescription(VacancyMetadataItemType.Salary),
            education: vacancyItem?.GetMetadataDescription(VacancyMetadataItemType.Education),
            publishDate: GoogleAnalyticsDateTimeString(vacancyItem?.Date),
            brand: vacancyItem?.GetMetadataDescription(VacancyMetadataItemType.Company),
            hours: vacancyItem?.GetMetadataDescription(VacancyMetadataItemType.Time),
            applType: applType,
            transactionId: transactionId);
    }

    /// <summary>
    /// Works like the vacancy version, but only name, id, category, city, start date and brand are
    /// passed; field, contract, salary, education and hours are left out and so go out as empty
    /// strings.
    /// </summary>
    public static Dictionary<string, object> GetEcommmerceForGoJob(this GoJob goJob, string applType = null, string transactionId = null)
    {
        return GetEcommmerceForVacancy(functionName: goJob?.Function,
            id: goJob?.RequestNumber,
            category: CoreGoAnalyticsEvents.value_all_items_item_category_app_vacancy,
            city: goJob?.Location,
            publishDate: GoogleAnalyticsDateTimeString(goJob?.StartDate),
            brand: goJob?.Brand,
            applType: applType,
            transactionId: transactionId);
    }

    /// <summary>
    /// applType has no default, yet both callers pass it by name, so its position does not matter;
    /// every other field defaults to null.
    /// </summary>
    private static Dictionary<string, object> GetEcommmerceForVacancy(string applType, 
        string functionName = null,
        string id = null,
        string category = null,
        string field = null,
        string typeContract = null,
        string city = null,
        string salary = null,
        string education = null,
        string publishDate = null,
        string brand = null,
        string hours = null,
        string transactionId = null)
    {
        // Each nullable field is coalesced to an empty string, so every item key is always
        // present. The item brand entry is always CompanyUtils.CompanyName; the brand argument
        // goes under the org name key instead.
        var dic = new Dictionary<string, object>
        {
            { AnalyticsEvents.parameter_all_currency, AnalyticsEvents.value_currency },
            { CoreVacancyAnalyticsEvents.parameter_all_value, AnalyticsEvents.value_one },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_name, functionName ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_id, id ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_brand , CompanyUtils.CompanyName},
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_category, category ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_field, field ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_employment_type, typeContract ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_city, city ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_education_name, education ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_salary, salary ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_publish_date, publishDate ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_org_name, brand ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_hours, hours ?? string.Empty },
            { CoreVacancyAnalyticsEvents.parameter_all_items_item_quantity, AnalyticsEvents.value_one },
        };

        // Added only when non-empty, so a null or empty applType leaves the key out rather than
        // sending a blank value.
        if (!string.IsNullOrEmpty(applType))
        {
            dic.Add(CoreVacancyAnalyticsEvents.parameter_all_items_appl_type, applType);
        }

        // transactionId follows the same rule.
        if (!string.IsNullOrEmpty(transactionId))
        {
            dic.Add(CoreVacancyAnalyticsEvents.parameter_transaction_id, transactionId);
        }

        return dic;
    }

    /// <summary>
    /// Gives eight digits, year then month then day with no separators; a null date gives an empty
    /// string.
    /// </summary>
    private static string GoogleAnalyticsDateTimeString(DateTime? dateTime) => dateTime?.ToString("yyyyMMdd") ?? string.Empty;

    #region Add Shift to calendar
    /// <summary>
    /// The shift must not be null: its members are read without ?., so a null shift throws
    /// NullReferenceException. Id is passed as it is; the text fields fall back to empty strings.
    /// </summary>
    public static Dictionary<string, object> GetAllShiftEventParameters(this Schedule.Common.Shift shift)
    {
        return new Dictionary<string, object>
        {
            { CoreScheduleAnalyticsEvents.parameter_shift_id, shift.Id },
            { CoreScheduleAnalyticsEvents.parameter_shift_date_time, GoogleAnalyticsDateTimeString(shift.StartDate) },
            { CoreScheduleAnalyticsEvents.parameter_shift_job_name, shift.EventName ?? string.Empty },
            { CoreScheduleAnalyticsEvents.parameter_shift_company, shift.Company ?? string.Empty },
            { CoreScheduleAnalyticsEvents.parameter_shift_location, shift.Location ?? string.Empty },
        };
    }

    /// <summary>
    /// Same five keys and mapping as the Shift overload, so Shift and ShiftDetail report identical
    /// parameters.
    /// </summary>
    public static Dictionary<string, object> GetAllShiftEventParameters(this Schedule.Common.ShiftDetail shift)
    {
        return new Dictionary<string, object>
        {
            { CoreScheduleAnalyticsEvents.parameter_shift_id, shift.Id },
            { CoreScheduleAnalyticsEvents.parameter_shift_date_time, GoogleAnalyticsDateTimeString(shift.StartDate) },
            { CoreScheduleAnalyticsEvents.parameter_shift_job_name, shift.EventName ?? string.Empty },
            { CoreScheduleAnalyticsEvents.parameter_shift_company, shift.Company ?? string.Empty },
            { CoreScheduleAnalyticsEvents.parameter_shift_location, shift.Location ?? string.Empty },
        };
    }

    /// <summary>
    /// Same five shift keys for an ExtraShift, mapped from its own members: ShiftId as the id,
    /// TaskName as the job name and CustomerName as the company.
    /// </summary>
    public static Dictionary<string, object> GetAllExtraShiftEventParameters(this Schedule.Common.ExtraShift extraShift)
    {
        return new Dictionary<string, object>
        {
            { CoreScheduleAnalyticsEvents.parameter_shift_id, extraShift.ShiftId },
            { CoreScheduleAnalyticsEvents.parameter_shift_date_time, GoogleAnalyticsDateTimeString(extraShift.StartDate) },
            { CoreScheduleAnalyticsEvents.parameter_shift_job_name, extraShift.TaskName ?? string.Empty },
            { CoreScheduleAnalyticsEvents.parameter_shift_company, extraShift.CustomerName ?? string.Empty },
            { CoreScheduleAnalyticsEvents.parameter_shift_location, extraShift.Location ?? string.Empty },
        };
    }
    #endregion
}
