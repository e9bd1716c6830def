/*
 * Loads and sends timesheet data through the mobile API and converts it between server JSON and
 * the app model. Incoming placements are built in a fixed order: templates come from the
 * performance codes first, then each server line is matched to a template and created through the
 * placement. An unmatched line is kept only on a Final overview. Outgoing, only placements with
 * submit rights whose overview is missing or Draft are mapped back to JSON, and empty day values
 * are sent as null. After a save or send, the server result becomes a TimesheetUpdateResult, and
 * the returned declaration numbers are written back into the same TimesheetData that was sent.
 * Server calls report through awaited onSuccess and onFailure callbacks instead of return values.
 */
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Services.Impl
{
    /// <summary>
    /// Builds the timesheet week list, converts server week and placement JSON into the app model
    /// and back, and turns server validation results into localized messages. Dependencies are
    /// property-injected by MvvmCross, so they are null until the container has filled them.
    /// </summary>
    public class TimesheetService : ITimesheetService
    {
        /// <summary>
        /// Number of weeks GetTimesheetWeeks asks the server for in one request. GetTimesheetWeek
        /// passes its own limit of 1 instead.
        /// </summary>
        public const int MaxResult = 5;
        /// <summary>
        /// Used only by GetStartSearchDate to place the default search start five weeks after the
        /// current Monday. GetWeeks writes its span as literals (42 days, 12 weeks), so changing
        /// this constant does not change that list.
        /// </summary>
        private const int MaxFutureWeeks = 5;
        private const int MaxPastWeeks = 6;

        /// <summary>
        /// The placeholder takes a line abbreviation. For example, "OT" gives
        /// "timesheet_hoursline_OT_text". A null abbreviation is formatted as an empty string,
        /// which gives "timesheet_hoursline__text".
        /// </summary>
        private const string HoursLineCodeKey = "timesheet_hoursline_{0}_text";

        /// <summary>
        /// Every resource is sent with POST. The weeks resource serves both GetTimesheetWeeks and
        /// GetTimesheetWeek. Save and send go through UpdateTimesheetWeek and differ only in the
        /// resource and the contract-hours flag.
        /// </summary>
        private const string TimesheetMetadataResource = "timesheet/metadata";
        private const string TimesheetWeeksResource = "timesheet/weeks";
        private const string TimesheetWeekSaveResource = "timesheet/save";
        private const string TimesheetWeekSendResource = "timesheet/send";
        /// <summary>
        /// The prefix is joined with an enum member name to form a text key, for example
        /// "timesheet.validation.UnknownError". The holiday case can add the suffix "Saldo".
        /// </summary>
        private const string TimesheetValidationKeyPrefix = "timesheet.validation.";

        /// <summary>
        /// Every server call dereferences this property, so the async methods can only run after
        /// injection has set it.
        /// </summary>
        [MvvmCross.IoC.MvxInjectAttribute]
        public IMobileApiService MobileApiService { get; set; }

        /// <summary>
        /// Used by UpdateErrorResult for messages and by every JSON-to-model mapping for line
        /// descriptions. Those mappings rely on Get returning the key itself when no text is found.
        /// </summary>
        [MvvmCross.IoC.MvxInjectAttribute]
        public ITextService TextService { get; set; }

        [MvvmCross.IoC.MvxInjectAttribute]
        public ILanguageService LanguageService { get; set; }

        /// <summary>
        /// Makes no server call. The result depends only on DateTime.Today, so two calls on the
        /// same day give equal weeks. Because this is an explicit interface implementation, it can
        /// only be reached through ITimesheetService.
        /// </summary>
        List<TimesheetWeek> ITimesheetService.GetWeeks()
        {
            var weeks = new List<TimesheetWeek>();
            // Today is read once, so every week and every IsCurrent check use the same date, even
            // if midnight passes during the loop.
            var today = DateTime.Today;

            // Starts six weeks (42 days) back and snaps to that week's Monday. Twelve weeks then
            // cover six past weeks, the current week and five future weeks, matching MaxPastWeeks
            // and MaxFutureWeeks.
            var sixWeeksAgo = today.AddDays(-42);
            var intialDate = sixWeeksAgo.StartOfWeek(DayOfWeek.Monday);

            // Example: if today is Wednesday 15 May, 42 days back is Wednesday 3 April. Its
            // Monday, 1 April, is the first start date, and the twelfth week starts 17 June.
            for (int i = 0; i < 12; i++)
            {
                // Adding whole weeks to a Monday keeps every start date on a Monday. For example,
                // with the first start of 1 April, i = 3 gives 22 April, and that week ends on 28
                // April.
                var startDate = intialDate.AddDays(i * 7);

                // Both the year and the week number come from the Monday, so the week-year
                // boundary is decided by where the Monday falls.
                var year = startDate.GetYearOfWeek();
                var week = startDate.GetWeekOfYear();
                // The key uses the week-based year, not the calendar year, so a week that spans
                // the new year keeps a single identifier.
                var timesheetWeek = new TimesheetWeek($"{year}-{week}")
                {
                    Year = year,
                    Week = week,
                    StartDate = startDate,
                    EndDate = startDate.AddDays(6),
                    IsCurrent = startDate.Equals(today.StartOfWeek(DayOfWeek.Monday))
                };
                weeks.Add(timesheetWeek);
            }

            return weeks;
        }

        /// <summary>
        /// Sends only the year and week of the given TimesheetWeek. On Success, the metadata
        /// becomes a TimesheetData through Create(TimesheetMetadataJson), which gives an empty
        /// TimesheetData when the metadata is null. Any other status goes to onFailure, and the
        /// task completes only after the chosen callback has finished.
        /// </summary>
        async Task ITimesheetService.GetMetadataAsync(TimesheetWeek week, Func<TimesheetData, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new TimesheetWeekMetadataRequest()
            {
                year = week.Year,
                week = week.Week
            };
            var metadataResult = await MobileApiService.ExecutePostAsync<TimesheetWeekMetadataResponse>(TimesheetMetadataResource, request);

            if (metadataResult.Status == ServiceStatus.Success)
            {
                // The conversion builds a new Placement list, with ids starting at 1, each time
                // the metadata is loaded.
                var timesheetData = Create(metadataResult.Data.timesheetMetadata);
                await onSuccess(timesheetData);
            }
            else
            {
                await onFailure(metadataResult.Status);
            }
        }

        /// <summary>
        /// Passes the caller's validateContractHours flag through to the request. Apart from that
        /// and the resource name, send behaves exactly like save.
        /// </summary>
        async Task ITimesheetService.SendTimesheetWeek(TimesheetData timesheet, bool returnUpdatedWeek, bool validateContractHours, Func<TimesheetUpdateResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            await UpdateTimesheetWeek(timesheet, returnUpdatedWeek, validateContractHours, TimesheetWeekSendResource, onSuccess, onFailure);
        }

        /// <summary>
        /// Always sends validateContractHours as false.
        /// </summary>
        async Task ITimesheetService.SaveTimesheetWeek(TimesheetData timesheet, bool returnUpdatedWeek, Func<TimesheetUpdateResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            await UpdateTimesheetWeek(timesheet, returnUpdatedWeek, false, TimesheetWeekSaveResource, onSuccess, onFailure);
        }

        /// <summary>
        /// The order of steps is: build the request, post it, read the update status, fill in error
        /// text, copy declaration numbers into the timesheet, convert the updated week if one was
        /// asked for, then call onSuccess. onSuccess also runs when the server reports an error, so
        /// callers must check HasError. onFailure covers only a failed call or a missing result.
        /// </summary>
        private async Task UpdateTimesheetWeek(TimesheetData timesheet, bool returnUpdatedWeek, bool validateContractHours, string resource, Func<TimesheetUpdateResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // The request contains only the placements that pass the filter in
            // Create(List<Placement>). The year and week come from the timesheet itself.
            var request = new TimesheetUpdateWeekRequest
            {
                updateWeek = Create(timesheet, returnUpdatedWeek, validateContractHours)
            };
            var saveResult = await MobileApiService.ExecutePostAsync<TimesheetUpdateWeekResponse>(resource, request);

            // A successful transport status with a missing body or result is reported through
            // onFailure, carrying the Success status.
            if (saveResult.Status == ServiceStatus.Success && saveResult.Data != null && saveResult.Data.result != null)
            {
                var result = new TimesheetUpdateResult();
                // A status string that matches no known description maps to Invalid, so it is
                // treated as an error rather than a success.
                var updateStatus = saveResult.Data.result.updateStatus.ToEnumFromDescription(
                    TimesheetUpdateStatus.Invalid);
                // Only Success clears the error. Invalid and every other status run
                // UpdateErrorResult, which sets the message text.
                switch (updateStatus)
                {
                    case TimesheetUpdateStatus.Success:
                        result.HasError = false;
                        break;
                    default:
                        result.HasError = true;
                        UpdateErrorResult(result, timesheet, saveResult.Data.result);
                        break;
                }

                // Declaration numbers are copied back into the local placements on error as well
                // as on success, so a later save updates the existing declarations instead of
                // creating new ones.
                UpdateDeclarationNumbers(saveResult.Data.result, timesheet);
                // Create(TimesheetMetadataJson) accepts a null updatedWeek and returns an empty
                // TimesheetData, so asking for the week never leaves UpdatedWeek null.
                if (returnUpdatedWeek)
                {
                    result.UpdatedWeek = Create(saveResult.Data.result.updatedWeek);
                }

                // The timesheet has already been changed by UpdateDeclarationNumbers at this
                // point, so the callback sees the new numbers.
                await onSuccess(result);
            }
            else
            {
                await onFailure(saveResult.Status);
            }
        }

        /// <summary>
        /// Each mapping pairs a placement number with a declaration number, both as strings. A
        /// mapping with either value null or empty is skipped, so a partial mapping never clears an
        /// existing number.
        /// </summary>
        private void UpdateDeclarationNumbers(TimesheetUpdateResultJson jsonData, TimesheetData timesheet)
        {
            foreach (var mapping in jsonData.placementMappings)
            {
                if (!string.IsNullOrEmpty(mapping.declarationNumber) && !string.IsNullOrEmpty(mapping.placementNumber))
                {
                    UpdateDeclarationNumbers(timesheet.Placements, mapping.placementNumber, mapping.declarationNumber);
                }
            }
        }

        /// <summary>
        /// The match is an exact string comparison with PlacementNumber.ToString(), so the server
        /// must send the number in that same text form. The loop does not stop at the first match,
        /// so every placement with that number is updated.
        /// </summary>
        private void UpdateDeclarationNumbers(List<Placement> placements, string placementNumber, string declarationNumber)
        {
            foreach (var placement in placements)
            {
                if (placement.PlacementNumber.ToString() == placementNumber)
                {
                    UpdateDeclarationNumber(placement, declarationNumber);
                }
            }
        }

        private void UpdateDeclarationNumber(Placement placement, string declarationNumber)
        {
            // A Final overview is left as it is. Otherwise a placement with hour lines gets a
            // draft overview carrying the new declaration number, and a placement without lines
            // loses its overview, so the model matches what the server now holds.
            if (placement.HoursOverview != null && placement.HoursOverview.Status == HoursSubmitStatus.Final)
            {
                //Pass: already update no need to update
            }
            else
            {
                if (placement.HasHourLines())
                {
                    // A newly created overview is marked Online and Draft. For example, a
                    // placement with lines, no overview and the number "4711" gets a Draft
                    // overview whose DeclarationNumber is 4711.
                    if (placement.HoursOverview == null)
                    {
                        placement.HoursOverview = new HoursOverview();
                        placement.HoursOverview.Creator = TimesheetCreator.Online;
                        placement.HoursOverview.Status = HoursSubmitStatus.Draft;
                    }
                    // A declaration number that does not parse as a long is ignored. The overview
                    // keeps its previous number, or the default for a newly created overview.
                    if (long.TryParse(declarationNumber, out var value))
                    {
                        placement.HoursOverview.DeclarationNumber = value;
                    }
                }
                else
                {
                    // With its overview removed, the placement passes the null-overview test in
                    // Create(List<Placement>) again and is sent as new on the next save.
                    placement.HoursOverview = null;
                }
            }
        }

        /// <summary>
        /// Sets only ErrorMessage, and HasWarning in the contract-hours case. The caller has
        /// already set HasError. The placement number in the result picks the company name used as
        /// the message argument.
        /// </summary>
        private void UpdateErrorResult(TimesheetUpdateResult updateResult, 
            TimesheetData timesheet, TimesheetUpdateResultJson result)
        {
            // A placementError string that matches no description becomes UnknownError and
            // therefore shows the generic message.
            var error = result.placementError.ToEnumFromDescription(
                TimesheetUpdatePlacementError.UnknownError);

            // Returns an empty string when no placement matches the number in the result.
            var companyName = GetCompanyName(timesheet, result.placementNumber);

            // Every path that reaches the final TextService.Get assigns key. The two cases that
            // return early set ErrorMessage themselves.
            string key;
            switch (error)
            {
                case TimesheetUpdatePlacementError.HolidayHoursExceeded:
                    // When the server sends a balance parameter, the "Saldo" variant of the
                    // message shows it. Otherwise the message names the company.
                    if (result.placementErrorParams != null && result.placementErrorParams.Count > 0)
                    {
                        // Only the first parameter is used. For example, parameters ["12.5"] give
                        // the key "timesheet.validation.HolidayHoursExceededSaldo" with "12.5" as
                        // its argument.
                        updateResult.ErrorMessage = TextService.Get(
                            TimesheetValidationKeyPrefix + error.ToString() + "Saldo", TextType.Default, result.placementErrorParams[0]);
                    }
                    else
                    {
                        updateResult.ErrorMessage = TextService.Get(
                            TimesheetValidationKeyPrefix + error.ToString(), TextType.Default, companyName);
                    }
                    return;

                case TimesheetUpdatePlacementError.ContractHoursNotEqualWithTotalhours:
                    // result.contractHours is passed as the only format argument.
                    updateResult.ErrorMessage = TextService.Get(
                           TimesheetValidationKeyPrefix + error.ToString(), TextType.Default, result.contractHours);
                    // A contract-hours mismatch is marked as a warning in addition to HasError.
                    // The contract hours fill the message, not the company name.
                    updateResult.HasWarning = true;
                    return;

                case TimesheetUpdatePlacementError.PlacementDataInvalid:
                case TimesheetUpdatePlacementError.HoursLineInvalid:
                case TimesheetUpdatePlacementError.UpdateDeclarationDoesNotExist:
                case TimesheetUpdatePlacementError.FinalDeclarationAlreadyExist:
                case TimesheetUpdatePlacementError.UnknownError:
                    // Errors about invalid data or declaration state all show the generic
                    // unknown-error message.
                    key = TimesheetValidationKeyPrefix + TimesheetUpdatePlacementError.UnknownError.ToString();
                    break;

                default:
                    // The key is the enum member name after the prefix, so any further error value
                    // needs a text under that exact key. The company name is the format argument.
                    key = TimesheetValidationKeyPrefix + error.ToString();
                    break;
            }

            updateResult.ErrorMessage = TextService.Get(
                key, TextType.Default, companyName);
        }

        /// <summary>
        /// Uses the same string comparison as UpdateDeclarationNumbers and returns the first match.
        /// A placement with no CompanyInfo gives whatever CompanyName holds by default.
        /// </summary>
        private static string GetCompanyName(TimesheetData timesheet, string placementNumber)
        {
            foreach (var placement in timesheet.Placements)
            {
                if (placementNumber == placement.PlacementNumber.ToString())
                {
                    return placement.CompanyName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the request body. placementUpdates can be an empty list when no placement
        /// qualifies, and the request is still sent in that case.
        /// </summary>
        private static TimesheetUpdateWeekJson Create(TimesheetData timesheet, bool returnUpdatedWeek, bool validateContractHours)
        {
            var json = new TimesheetUpdateWeekJson()
            {
                placementUpdates = Create(timesheet.Placements),
                year = timesheet.Year,
                week = timesheet.Week,
                returnUpdatedWeek = returnUpdatedWeek,
                validateContractHours = validateContractHours
            };
            return json;
        }

        private static List<PlacementUpdateJson> Create(List<Placement> placements)
        {
            List<PlacementUpdateJson> placementUpdates = new List<PlacementUpdateJson>();
            foreach (var placement in placements)
            {
                // Only placements the user may submit and that are not yet final are sent. A Final
                // placement is never re-sent, so it cannot be overwritten by the app.
                if (placement.HasSubmitRights() &&
                    (placement.HoursOverview == null
                     || placement.HoursOverview.Status == HoursSubmitStatus.Draft))
                {
                    // Each qualifying placement is converted on its own, in list order.
                    placementUpdates.Add(Create(placement));
                }
            }
            return placementUpdates;
        }

        /// <summary>
        /// The declaration number is set only when an overview exists, and the memo only when a
        /// memo line exists. Otherwise those fields keep the defaults of HoursOverviewJson.
        /// </summary>
        private static PlacementUpdateJson Create(Placement placement)
        {
            var json = new PlacementUpdateJson();
            json.placementNumber = placement.PlacementNumber;
            var hourOverviewJson = new HoursOverviewJson();

            if (placement.HoursOverview != null)
            {
                hourOverviewJson.declarationNumber = placement.HoursOverview.DeclarationNumber;
            }

            if (placement.MemoLine != null)
            {
                hourOverviewJson.memo = placement.MemoLine.Memo;
            }

            // The three line lists are walked with foreach, so each must be non-null, even if it
            // is empty.
            hourOverviewJson.workingHoursLines = CreateWorkingHoursLines(placement.WorkingHoursLines);
            hourOverviewJson.otherHoursLines = CreateOtherHoursLines(placement.OtherHoursLines);
            hourOverviewJson.kilometersLines = CreateKilometersLines(placement.KilometersLines);

            json.hoursOverview = hourOverviewJson;
            return json;
        }

        /// <summary>
        /// Produces one JSON line per model line, in the same order. An empty list gives an empty
        /// list.
        /// </summary>
        private static List<HoursLineJson> CreateOtherHoursLines(List<HoursLine> lines)
        {
            List<HoursLineJson> json = new List<HoursLineJson>();
            foreach (var line in lines)
            {
                json.Add(Create(line));
            }
            return json;
        }

        private static HoursLineJson Create(HoursLine line)
        {
            HoursLineJson json = new HoursLineJson();
            Map(line, json);
            return json;
        }

        /// <summary>
        /// Working-hours lines also come through this overload from Create(WorkingHoursLine). All
        /// seven days are always written, and each may be null.
        /// </summary>
        private static void Map(HoursLine from, HoursLineJson to)
        {
            // The description sent is the model's display text. When the line was read from the
            // server, that text may be localized and may already carry the " (n%)" suffix.
            to.identifier = CreateIdentifier(from);
            to.monday = Create(from.Monday);
            to.tuesday = Create(from.Tuesday);
            to.wednesday = Create(from.Wednesday);
            to.thursday = Create(from.Thursday);
            to.friday = Create(from.Friday);
            to.saturday = Create(from.Saturday);
            to.sunday = Create(from.Sunday);
        }

        private static HoursDayEntryJson? Create(HoursDayEntry from)
        {
            // Only entries of the Hours template type are sent. An empty entry (0 hours and 0
            // minutes) is sent as null, so the server receives no value for that day.
            if (from == null || from.GetTemplateType() != DayTemplateType.Hours)
            {
                return null;
            }

            var json = from;
            // For example, 0 h 30 m is sent as hours 0 and minutes 30, while 0 h 0 m is sent as
            // null.
            if (json.Hours == 0 && json.Minutes == 0)
            {
                return null;
            }

            var jsonDayEntry = new HoursDayEntryJson();
            jsonDayEntry.hours = json.Hours;
            jsonDayEntry.minutes = json.Minutes;
            return jsonDayEntry;
        }

        /// <summary>
        /// Generic over DayLine&lt;T&gt;, so one method serves hours lines and kilometres lines
        /// alike.
        /// </summary>
        private static IdentifierDataJson CreateIdentifier<T>(DayLine<T> from)
            where T: BaseDayEntry
        {
            var description = new IdentifierDataJson();
            description.abbreviation = from.Abbreviation;
            description.description = from.Description;
            description.code = from.TypeCode;
            description.percentage = from.Percentage;
            return description;
        }

        private static List<WorkingHoursLineJson> CreateWorkingHoursLines(List<WorkingHoursLine> lines)
        {
            List<WorkingHoursLineJson> json = new List<WorkingHoursLineJson>();
            foreach (var line in lines)
            {
                json.Add(Create(line));
            }
            return json;
        }

        /// <summary>
        /// The department and project go out as identifiers that carry only a code. Their
        /// descriptions are not sent.
        /// </summary>
        private static WorkingHoursLineJson Create(WorkingHoursLine line)
        {
            var json = new WorkingHoursLineJson();
            json.department = CreateIdentifier(line.DepartmentCode);
            json.project = CreateIdentifier(line.ProjectCode);
            Map(line, json);
            return json;
        }

        private static IdentifierDataJson CreateIdentifier(string code)
        {
            // An empty or null code gives a null identifier, so no department or project is sent.
            if (!string.IsNullOrEmpty(code))
            {
                var dataJson = new IdentifierDataJson();
                dataJson.code = code;
                return dataJson;
            }
            return null;
        }

        private static List<KilometersLineJson> CreateKilometersLines(List<KilometersLine> kilometersLines)
        {
            List<KilometersLineJson> json = new List<KilometersLineJson>();
            foreach (var line in kilometersLines)
            {
                json.Add(Create(line));
            }
            return json;
        }

        /// <summary>
        /// isBillable is sent so that, when the week is read back, the line can be matched to its
        /// billable or non-billable template.
        /// </summary>
        private static KilometersLineJson Create(KilometersLine line)
        {
            var json = new KilometersLineJson();
            json.department = CreateIdentifier(line.DepartmentCode);
            json.project = CreateIdentifier(line.ProjectCode);
            json.isBillable = line.IsBillable;
            Map(line, json);
            return json;
        }

        private static void Map(KilometersLine from, KilometersLineJson to)
        {
            to.identifier = CreateIdentifier(from);
            to.monday = Create(from.Monday);
            to.tuesday = Create(from.Tuesday);
            to.wednesday = Create(from.Wednesday);
            to.thursday = Create(from.Thursday);
            to.friday = Create(from.Friday);
            to.saturday = Create(from.Saturday);
            to.sunday = Create(from.Sunday);
        }

        /// <summary>
        /// For example, a value of 12 is sent as amount 12.
        /// </summary>
        private static KilometersDayEntryJson? Create(KilometersDayEntry from)
        {
            // A zero kilometre value is sent as null, in the same way as an empty hours entry.
            if (from == null || from.Value == 0)
            {
                return null;
            }
            var jsonDayEntry = new KilometersDayEntryJson();
            jsonDayEntry.amount = from.Value;
            return jsonDayEntry;
        }

        /// <summary>
        /// year and week default to 0, which makes the search start at the default date.
        /// ignoreMetadata is true, so this list request asks for less data than GetTimesheetWeek.
        /// The weeks are converted with Create(TimesheetSubmitWeekJson), which returns null for a
        /// null entry, so the list can contain nulls.
        /// </summary>
        public async Task GetTimesheetWeeks(Func<List<TimesheetSubmitWeek>, Task> onSuccess, Func<ServiceStatus, Task> onFailure, int year = 0, int week = 0)
        {
            var startSearchDate = GetStartSearchDate(year, week);
            // The search year and week are read back from the start date, so a shift that crosses
            // a year boundary also changes the year.
            var searchYear = startSearchDate.GetYearOfWeek();
            var searchWeek = startSearchDate.GetWeekOfYear();

            var request = new TimesheetSubmitWeeksRequest()
            {
                year = searchYear,
                week = searchWeek,
                maxResult = MaxResult,
                ignoreMetadata = true
            };
            var timesheetWeeksResult = await MobileApiService.ExecutePostAsync<TimesheetSubmitWeeksResponse>(TimesheetWeeksResource, request);

            if (timesheetWeeksResult.Status == ServiceStatus.Success)
            {
                var timesheetWeeks = new List<TimesheetSubmitWeek>();
                foreach (var weekJson in timesheetWeeksResult.Data.weeks)
                {
                    timesheetWeeks.Add(Create(weekJson));
                }

                await onSuccess(timesheetWeeks);
            }
            else
            {
                await onFailure(timesheetWeeksResult.Status);
            }
        }

        /// <summary>
        /// Asks for a single week with ignoreMetadata false. onSuccess receives null when the
        /// server returns no weeks.
        /// </summary>
        public async Task GetTimesheetWeek(Func<TimesheetSubmitWeek, Task> onSuccess, Func<ServiceStatus, Task> onFailure, int year, int week)
        {
            var startSearchDate = GetStartSearchDate(year, week);
            // Undoes the one-week shift in GetStartSearchDate. With maxResult 1, the result is the
            // requested week, or null if the server returns no weeks.
            startSearchDate = startSearchDate.AddDays(7);
            var searchYear = startSearchDate.GetYearOfWeek();
            var searchWeek = startSearchDate.GetWeekOfYear();

            var request = new TimesheetSubmitWeeksRequest()
            {
                year = searchYear,
                week = searchWeek,
                maxResult = 1,
                ignoreMetadata = false
            };
            var timesheetWeeksResult = await MobileApiService.ExecutePostAsync<TimesheetSubmitWeeksResponse>(TimesheetWeeksResource, request);

            if (timesheetWeeksResult.Status == ServiceStatus.Success)
            {
                TimesheetSubmitWeek timesheetWeek = null;
                // Only the first returned week is converted. maxResult is 1, so no more are
                // expected.
                if (timesheetWeeksResult.Data.weeks.Count > 0)
                {
                    timesheetWeek = Create(timesheetWeeksResult.Data.weeks[0]);
                }

                await onSuccess(timesheetWeek);
            }
            else
            {
                await onFailure(timesheetWeeksResult.Status);
            }
        }

        /// <summary>
        /// With no year or week given, the search starts five weeks after this week's Monday.
        /// Otherwise it starts one week before the first day of the given week.
        /// </summary>
        private static DateTime GetStartSearchDate(int year, int week)
        {
            // Both values must be positive. A zero or negative year or week falls back to the
            // default start date.
            if (year > 0 && week > 0)
            {
                // One week earlier than the requested week. GetTimesheetWeek adds these 7 days
                // back, so it asks the server for exactly the requested week.
                return DateTimeExtensions.GetFirstDayOfWeek(year, week).AddDays(-7);
            }
            else
            {
                var dateTime = DateTime.Today;

                // For example, on Wednesday 15 May the current Monday is 13 May. Adding 35 days
                // gives Monday 17 June, which is the start of the last week in GetWeeks.
                return dateTime.StartOfWeek(DayOfWeek.Monday).AddDays(MaxFutureWeeks * 7);
            }
        }

        /// <summary>
        /// The start and end dates are worked out locally from the year and week. No server dates
        /// are used. The placements go through the same mapping as the metadata.
        /// </summary>
        private TimesheetSubmitWeek Create(TimesheetSubmitWeekJson input)
        {
            if (input == null)
            {
                return null;
            }

            var week = new TimesheetSubmitWeek($"{input.year}-{input.week}");
            week.Year = input.year;
            week.Week = input.week;

            var firstDayOfWeekof = DateTimeExtensions.GetFirstDayOfWeek(input.year, input.week);
            week.StartDate = firstDayOfWeekof;
            week.EndDate = firstDayOfWeekof.AddDays(6);
            week.Placements = Create(input.placements);
            return week;
        }

        /// <summary>
        /// Never returns null. When input is null, the year, week and placements keep the defaults
        /// of TimesheetData.
        /// </summary>
        private TimesheetData Create(TimesheetMetadataJson input)
        {
            var weekData = new TimesheetData();
            if (input != null)
            {
                weekData.Year = input.year;
                weekData.Week = input.week;
                weekData.Placements = Create(input.placements);
            }
            return weekData;
        }

        /// <summary>
        /// input is walked with foreach, so it must be non-null. Numbering restarts at 1 on every
        /// call, so ids are unique only within one list.
        /// </summary>
        private List<Placement> Create(List<PlacementJson> input)
        {
            var placements = new List<Placement>();

            // Ids are positions in the server list starting at 1, so they are only stable while
            // the server keeps the same order.
            int index = 1;
            foreach (var placementJson in input)
            {
                placements.Add(Create(placementJson, index++));
            }

            return placements;
        }

        /// <summary>
        /// The templates must be set before any line is added, because each server line is created
        /// from a matching template. The overview must be set before the line loops, because they
        /// read its Status. SyncFilters runs last.
        /// </summary>
        private Placement Create(PlacementJson input, int identifier)
        {
            var placement = new Placement
            {
                Id = identifier,
                DepartmentRequired = input.departmentRequired,
                EndDate = input.endDate.Convert(),
                FunctionName = input.functionName,
                PlacementNumber = input.placementNumber,
                ProjectRequired = input.projectRequired,
                StartDate = input.startDate.Convert(),
                UserRights = Create(input.userRights),
                MemoLineTemplate = CreateMemoTemplate(),
            };

            // A missing companyInfo leaves the four company fields at their defaults.
            if (input.companyInfo != null)
            {
                placement.CompanyBdfId = input.companyInfo.companyBdfId;
                placement.CompanyBllId = input.companyInfo.companyBllId;
                placement.CompanyNumber = input.companyInfo.companyNumber;
                placement.CompanyName = input.companyInfo.name;
            }

            // Other-hours, working-hours and kilometres templates are built from the same
            // performanceCodes list. Each code goes into at most one kind, by its flags.
            placement.SetOtherHourLineTemplate(CreateOtherHoursTemplate(input.performanceCodes));
            placement.SetWorkingHourTemplates(CreateWorkingHoursTemplates(input));
            placement.SetKilometersTemplates(CreateKilometersTemplates(input));

            if (input.hoursOverview != null)
            {
                // CreateHoursOverview turns a missing or unknown status into Final, which changes
                // which of the lines below are kept.
                placement.HoursOverview = CreateHoursOverview(input.hoursOverview);

                if (!string.IsNullOrEmpty(input.hoursOverview.memo))
                {
                    //Add memo
                    var memoLine = placement.Create(placement.MemoLineTemplate);
                    memoLine.Memo = input.hoursOverview.memo;
                }

                if (input.hoursOverview.otherHoursLines != null)
                {
                    foreach (var otherHoursLine in input.hoursOverview.otherHoursLines)
                    {
                        // exists records whether any template matched. It decides whether the line
                        // is dropped or kept without a template.
                        bool exists = false;
                        foreach (var otherTemplate in placement.OtherHoursLineTemplate.Templates)
                        {
                            // Comparing Percentage with == compares string values, because
                            // Percentage comes from identifier.percentage, a string that
                            // CreateDescription also takes.
                            if (otherTemplate.Abbreviation == otherHoursLine.identifier.abbreviation &&
                                otherTemplate.Percentage == otherHoursLine.identifier.percentage)
                            {
                                // The loop does not stop at the first match, so every template
                                // with the same abbreviation and percentage creates its own line.
                                var line = placement.Create(otherTemplate);
                                // Map then overwrites the description, codes and day values of the
                                // new line with the server's values.
                                Map(otherHoursLine, line);
                                exists = true;
                            }
                        }

                        // Final overviews are shown read-only as the server sent them, so their
                        // lines are kept even when no current performance code still offers them.
                        if (placement.HoursOverview.Status == HoursSubmitStatus.Final && !exists)
                        {
                            // On a Draft overview, a line that matches no template is dropped and
                            // is not shown.
                            placement.OtherHoursLines.Add(Create(otherHoursLine));
                        }
                    }
                }

                if (input.hoursOverview.workingHoursLines != null)
                {
                    foreach (var workingHoursLine in input.hoursOverview.workingHoursLines)
                    {
                        bool exists = false;
                        foreach (var workingHoursTemplate in placement.WorkingHoursLineTemplates)
                        {
                            if (workingHoursTemplate.Abbreviation == workingHoursLine.identifier.abbreviation &&
                               workingHoursTemplate.Percentage == workingHoursLine.identifier.percentage)
                            {
                                // The project and department codes and descriptions come from the
                                // server line and are null when it has none.
                                var line = placement.Create(
                                    workingHoursTemplate,
                                    workingHoursLine.project?.code,
                                    workingHoursLine.department?.code,
                                    workingHoursLine.project?.description,
                                    workingHoursLine.department?.description
                                );
                                Map(workingHoursLine, line);
                                exists = true;
                            }
                        }

                        if (placement.HoursOverview.Status == HoursSubmitStatus.Final && !exists)
                        {
                            placement.WorkingHoursLines.Add(Create(workingHoursLine));
                        }
                    }
                }

                if (input.hoursOverview.kilometersLines != null)
                {
                    foreach (var kilometersLine in input.hoursOverview.kilometersLines)
                    {
                        bool exists = false;
                        foreach (var kilometersTemplate in placement.KilometersLineTemplates)
                        {
                            // Kilometres lines must also match on IsBillable, because a
                            // performance code can yield both a billable and a non-billable
                            // kilometres template with the same abbreviation and percentage.
                            if (kilometersTemplate.Abbreviation == kilometersLine.identifier.abbreviation &&
                               kilometersTemplate.Percentage == kilometersLine.identifier.percentage &&
                                kilometersTemplate.IsBillable == kilometersLine.isBillable)
                            {
                                var line = placement.Create(
                                    kilometersTemplate, 
                                    kilometersLine.project?.code, 
                                    kilometersLine.department?.code, 
                                    kilometersLine.project?.description, 
                                    kilometersLine.department?.description
                                );
                                Map(kilometersLine, line);
                                exists = true;
                            }
                        }

                        if (placement.HoursOverview.Status == HoursSubmitStatus.Final && !exists)
                        {
                            // Kept as a standalone line that is not tied to any template. It
                            // carries the server's billability and codes.
                            placement.KilometersLines.Add(Create(kilometersLine));
                        }
                    }
                }

            }
            // Runs after every line has been added, so the filters see the placement's final set
            // of lines.
            placement.SyncFilters();
            return placement;
        }

        /// <summary>
        /// A null userRights gives a default UserRights, not null, so later rights checks need no
        /// null test.
        /// </summary>
        private static UserRights Create(UserRightsJson userRights)
        {
            if (userRights == null)
            {
                return new UserRights();
            }

            return new UserRights()
            {
                WriteAllTypeOfHours = userRights.writeAllTypeOfHours,
                WriteHoursAsTime = userRights.writeHoursAsTime,
                WriteNonBillableHours = userRights.writeNonBillableHours,
            };
        }

        /// <summary>
        /// Used only for lines on Final overviews that match no template. The line gets its
        /// description and days from the JSON alone.
        /// </summary>
        private HoursLine Create(HoursLineJson hoursLineJson)
        {
            var line = new HoursLine();
            Map(hoursLineJson, line);

            return line;
        }

        /// <summary>
        /// The department and project descriptions are copied as well as the codes, so a read-only
        /// line can show them without a template.
        /// </summary>
        private WorkingHoursLine Create(WorkingHoursLineJson workingHoursLineJson)
        {
            var line = new WorkingHoursLine
            {
                DepartmentCode = workingHoursLineJson.department?.code,
                DepartmentDescription = workingHoursLineJson.department?.description,
                ProjectCode = workingHoursLineJson.project?.code,
                ProjectDescription = workingHoursLineJson.project?.description
            };
            Map(workingHoursLineJson, line);
            return line;
        }

        private KilometersLine Create(KilometersLineJson kilometersLineJson)
        {
            var line = new KilometersLine
            {
                DepartmentCode = kilometersLineJson.department?.code,
                DepartmentDescription = kilometersLineJson.department?.description,
                ProjectCode = kilometersLineJson.project?.code,
                ProjectDescription = kilometersLineJson.project?.description,
                IsBillable = kilometersLineJson.isBillable
            };
            Map(kilometersLineJson, line);
            return line;
        }

        private void Map(KilometersLineJson from, KilometersLine to)
        {
            // Looks up a localized text under the key built from the abbreviation. If the lookup
            // returns the key itself, no text exists for it, and the server description is used
            // instead.
            string alternativeKey = string.Format(HoursLineCodeKey, from.identifier?.abbreviation);
            string lineDescription = TextService.Get(alternativeKey);
            to.Description = lineDescription.Equals(alternativeKey) ? from.identifier?.description : lineDescription;
            // Example: description "Overtime" with percentage "125" becomes "Overtime (125%)". An
            // empty or null percentage leaves the description unchanged.
            to.Description = CreateDescription(to.Description, from.identifier?.percentage);
            to.Abbreviation = from.identifier.abbreviation;
            to.TypeCode = from.identifier.code;
            to.Percentage = from.identifier.percentage;
            // valueCountType goes through CreateValueCountType, so both an empty value and an
            // unknown value become Neutral.
            to.ValueCountType = CreateValueCountType(from.identifier.valueCountType);

            // Day entries are created only for days the server sent, so days without an entry stay
            // null. MapDays then fills only those days.
            if (from.monday != null)
            {
                to.Monday = new KilometersDayEntry();
            }
            if (from.tuesday != null)
            {
                to.Tuesday = new KilometersDayEntry();
            }
            if (from.wednesday != null)
            {
                to.Wednesday = new KilometersDayEntry();
            }
            if (from.thursday != null)
            {
                to.Thursday = new KilometersDayEntry();
            }
            if (from.friday != null)
            {
                to.Friday = new KilometersDayEntry();
            }
            if (from.saturday != null)
            {
                to.Saturday = new KilometersDayEntry();
            }
            if (from.sunday != null)
            {
                to.Sunday = new KilometersDayEntry();
            }

            // The entries were just created for exactly the days present in the JSON, so every
            // non-null JSON day has an entry to receive its amount.
            MapDays(from, to);
        }

        private TimesheetValueCountType CreateValueCountType(string value)
        {
            // An empty value or an unknown description both map to Neutral.
            return string.IsNullOrEmpty(value) ? TimesheetValueCountType.Neutral :
                value.ToEnumFromDescription(TimesheetValueCountType.Neutral);
        }

        private void MapDays(KilometersLineJson from, KilometersLine to)
        {
            MapIfNotNull(from.monday, to.Monday);
            MapIfNotNull(from.tuesday, to.Tuesday);
            MapIfNotNull(from.wednesday, to.Wednesday);
            MapIfNotNull(from.thursday, to.Thursday);
            MapIfNotNull(from.friday, to.Friday);
            MapIfNotNull(from.saturday, to.Saturday);
            MapIfNotNull(from.sunday, to.Sunday);
        }

        /// <summary>
        /// Does nothing unless both sides exist, so a day that has a JSON value but no entry is
        /// skipped.
        /// </summary>
        private void MapIfNotNull(KilometersDayEntryJson from, KilometersDayEntry to)
        {
            if (from != null && to != null)
            {
                to.Value = from.amount;
            }
        }

        /// <summary>
        /// C# concatenation treats null as empty, so a null description with percentage "50" gives
        /// " (50%)".
        /// </summary>
        private string CreateDescription(string description, string percentage)
        {
            if (string.IsNullOrEmpty(percentage))
            {
                return description;
            }
            else
            {
                return description + string.Format(" ({0}%)", percentage);
            }
        }

        /// <summary>
        /// Follows the same steps as the kilometres Map, but also copies AllowanceHours and creates
        /// HoursDayEntry days. Working-hours JSON lines also arrive through this overload.
        /// </summary>
        private void Map(HoursLineJson from, HoursLine to)
        {
            string alternativeKey = string.Format(HoursLineCodeKey, from.identifier?.abbreviation);
            string lineDescription = TextService.Get(alternativeKey);
            to.Description = lineDescription.Equals(alternativeKey) ? from.identifier?.description : lineDescription;
            to.Description = CreateDescription(to.Description, from.identifier?.percentage);
            to.Abbreviation = from.identifier.abbreviation;
            to.TypeCode = from.identifier.code;
            to.Percentage = from.identifier.percentage;
            to.ValueCountType = CreateValueCountType(from.identifier.valueCountType);

            to.AllowanceHours = from.allowanceHours;

            if (from.monday != null)
            {
                to.Monday = new HoursDayEntry();
            }
            if (from.tuesday != null)
            {
                to.Tuesday = new HoursDayEntry();
            }
            if (from.wednesday != null)
            {
                to.Wednesday = new HoursDayEntry();
            }
            if (from.thursday != null)
            {
                to.Thursday = new HoursDayEntry();
            }
            if (from.friday != null)
            {
                to.Friday = new HoursDayEntry();
            }
            if (from.saturday != null)
            {
                to.Saturday = new HoursDayEntry();
            }
            if (from.sunday != null)
            {
                to.Sunday = new HoursDayEntry();
            }

            MapDays(from, to);
        }

        private void MapDays(HoursLineJson from, HoursLine to)
        {
            MapIfNotNull(from.monday, to.Monday);
            MapIfNotNull(from.tuesday, to.Tuesday);
            MapIfNotNull(from.wednesday, to.Wednesday);
            MapIfNotNull(from.thursday, to.Thursday);
            MapIfNotNull(from.friday, to.Friday);
            MapIfNotNull(from.saturday, to.Saturday);
            MapIfNotNull(from.sunday, to.Sunday);
        }

        /// <summary>
        /// Static and shared by every hours line type. The template-type check is made on the
        /// target entry, so a non-Hours entry keeps its values.
        /// </summary>
        private static void MapIfNotNull(HoursDayEntryJson from, BaseDayEntry to)
        {
            // The "as" cast is only reached after the template type is confirmed to be Hours, so
            // it is not expected to yield null. Missing hours or minutes default to 0.
            if (from != null && to != null && to.GetTemplateType() == DayTemplateType.Hours)
            {
                var entry = to as HoursDayEntry;
                entry.Hours = from.hours ?? 0;
                entry.Minutes = from.minutes ?? 0;
            }
        }

        /// <summary>
        /// Copies the declaration number and process status code unchanged.
        /// </summary>
        private static HoursOverview CreateHoursOverview(HoursOverviewJson input)
        {
            var hoursOverview = new HoursOverview();
            hoursOverview.DeclarationNumber = input.declarationNumber;
            // A status that is missing or unknown defaults to Final. Such an overview is treated
            // as read-only and is excluded from updates.
            hoursOverview.Status = input.status.ToEnumFromDescription(HoursSubmitStatus.Final);
            // A creator that is missing or unknown defaults to Other.
            hoursOverview.Creator = input.creator.ToEnumFromDescription(TimesheetCreator.Other);
            hoursOverview.ProcessStatusCode = input.processStatusCode;
            return hoursOverview;
        }

        /// <summary>
        /// The description comes from the Messages resource through TextService.Format, not from a
        /// key lookup, so it does not depend on the server.
        /// </summary>
        private MemoLineTemplate CreateMemoTemplate()
        {
            var memoLine = new MemoLineTemplate();
            memoLine.Description = TextService.Format(MeltaVo.Core.Messages.Messages.timesheet_hoursline_memo_text);
            return memoLine;
        }

        /// <summary>
        /// Passing false selects codes whose workingHours is false and that are not kilometre
        /// lines.
        /// </summary>
        private OtherHoursLineTemplate CreateOtherHoursTemplate(List<PerformanceCodeJson> input)
        {
            var template = new OtherHoursLineTemplate();
            template.Description = TextService.Format(MeltaVo.Core.Messages.Messages.timesheet_hoursline_other_text);

            template.Templates = Create<HoursLineTemplate>(input, false);

            return template;
        }

        /// <summary>
        /// The department and project lists are built here, separately from those in
        /// CreateKilometersTemplates, so the working-hours and kilometres templates never share
        /// list instances.
        /// </summary>
        private List<WorkingHoursLineTemplate> CreateWorkingHoursTemplates(PlacementJson input)
        {
            // input.invoiceDepartments and input.invoiceProjects are walked with foreach, so both
            // must be non-null.
            List<InvoiceDepartment> invoiceDepartments = Create(input.invoiceDepartments);
            List<InvoiceProject> invoiceProjects = Create(input.invoiceProjects);
            List<WorkingHoursLineTemplate> workingHoursLineTemplates = Create<WorkingHoursLineTemplate>(input.performanceCodes, true);

            foreach (WorkingHoursLineTemplate template in workingHoursLineTemplates)
            {
                // All working-hours templates of a placement share the same project and department
                // lists.
                template.Projects = invoiceProjects;
                template.Departments = invoiceDepartments;
            }

            return workingHoursLineTemplates;
        }

        private List<KilometersLineTemplate> CreateKilometersTemplates(PlacementJson input)
        {
            List<InvoiceDepartment> invoiceDepartments = Create(input.invoiceDepartments);
            List<InvoiceProject> invoiceProjects = Create(input.invoiceProjects);
            // Uses the kilometre-only overload, which builds templates only from codes flagged as
            // kilometre lines.
            List<KilometersLineTemplate> kilometersLineTemplates = Create(input.performanceCodes);

            foreach (KilometersLineTemplate template in kilometersLineTemplates)
            {
                if (template.IsBillable)
                {
                    template.Projects = invoiceProjects;
                    template.Departments = invoiceDepartments;
                }
                else
                {
                    // Non-billable kilometre templates get empty lists, so no project or
                    // department can be chosen for them.
                    template.Projects = new List<InvoiceProject>();
                    template.Departments = new List<InvoiceDepartment>();
                }
            }

            return kilometersLineTemplates;
        }

        /// <summary>
        /// T must have a parameterless constructor because Create&lt;T&gt;(PerformanceCodeJson)
        /// creates the template with new T(). Output order follows the order of the codes.
        /// </summary>
        private List<T> Create<T>(List<PerformanceCodeJson> input, bool isWorkingHour) where T : HoursLineTemplate, new()
        {
            List<T> templates = new List<T>();
            foreach (var code in input)
            {
                // Each code goes to the working-hours list or the other-hours list according to
                // workingHours. Kilometre codes are excluded from both, because they become
                // kilometres templates instead.
                if (code.workingHours == isWorkingHour && !code.kilometerLine)
                {
                    templates.Add(Create<T>(code));
                }
            }
            return templates;
        }

        /// <summary>
        /// Builds the same fields as Create&lt;T&gt;(PerformanceCodeJson), except AllowanceHours
        /// and ValueCountType, and adds IsBillable. The days become KilometersDayEntry objects.
        /// </summary>
        private List<KilometersLineTemplate> Create(List<PerformanceCodeJson> input)
        {
            List<KilometersLineTemplate> templates = new List<KilometersLineTemplate>();
            foreach (var code in input)
            {
                if (code.kilometerLine)
                {
                    var template = new KilometersLineTemplate();
                    template.Abbreviation = code.identifier?.abbreviation;

                    string alternativeKey = string.Format(HoursLineCodeKey, code.identifier?.abbreviation);
                    string lineDescription = TextService.Get(alternativeKey);
                    template.Description = lineDescription.Equals(alternativeKey) ? code.identifier?.description : lineDescription;
                    template.Description = CreateDescription(template.Description, code.identifier?.percentage);

                    template.TypeCode = code.identifier?.code;
                    template.Percentage = code.identifier?.percentage;
                    // For kilometre codes, the workingHours flag decides billability. Only
                    // billable templates get project and department choices.
                    template.IsBillable = code.workingHours;
                    // Each day gets an entry only when the code lists it as valid, so a code with
                    // no valid days yields a template on which every day is null.
                    List<ValidDay> validDays = Create(code.validDays);
                    template.Monday = CreateIfExists<KilometersDayEntry>(validDays, ValidDay.Monday);
                    template.Tuesday = CreateIfExists<KilometersDayEntry>(validDays, ValidDay.Tuesday);
                    template.Wednesday = CreateIfExists<KilometersDayEntry>(validDays, ValidDay.Wednesday);
                    template.Thursday = CreateIfExists<KilometersDayEntry>(validDays, ValidDay.Thursday);
                    template.Friday = CreateIfExists<KilometersDayEntry>(validDays, ValidDay.Friday);
                    template.Saturday = CreateIfExists<KilometersDayEntry>(validDays, ValidDay.Saturday);
                    template.Sunday = CreateIfExists<KilometersDayEntry>(validDays, ValidDay.Sunday);
                    templates.Add(template);
                }
            }
            return templates;
        }

        /// <summary>
        /// The description is resolved in the same way as in the line Map methods: a localized text
        /// when one exists, otherwise the server description, plus the percentage suffix.
        /// </summary>
        private T Create<T>(PerformanceCodeJson input) where T : HoursLineTemplate, new()
        {
            var template = new T();
            template.AllowanceHours = input.allowanceHours;
            template.Abbreviation = input.identifier?.abbreviation;

            string alternativeKey = string.Format(HoursLineCodeKey, input.identifier?.abbreviation);
            string lineDescription = TextService.Get(alternativeKey);
            template.Description = lineDescription.Equals(alternativeKey) ? input.identifier?.description : lineDescription;
            template.Description = CreateDescription(template.Description, input.identifier?.percentage);

            template.TypeCode = input.identifier?.code;
            template.Percentage = input.identifier?.percentage;
            template.ValueCountType = CreateValueCountType(input.identifier?.valueCountType);
            List<ValidDay> validDays = Create(input.validDays);
            template.Monday = CreateIfExists<HoursDayEntry>(validDays, ValidDay.Monday);
            template.Tuesday = CreateIfExists<HoursDayEntry>(validDays, ValidDay.Tuesday);
            template.Wednesday = CreateIfExists<HoursDayEntry>(validDays, ValidDay.Wednesday);
            template.Thursday = CreateIfExists<HoursDayEntry>(validDays, ValidDay.Thursday);
            template.Friday = CreateIfExists<HoursDayEntry>(validDays, ValidDay.Friday);
            template.Saturday = CreateIfExists<HoursDayEntry>(validDays, ValidDay.Saturday);
            template.Sunday = CreateIfExists<HoursDayEntry>(validDays, ValidDay.Sunday);
            return template;
        }

        /// <summary>
        /// BaseDayEntry is a class, so default(T) is null. For example, validDays [Monday, Friday]
        /// and the day Tuesday give null.
        /// </summary>
        private T CreateIfExists<T>(List<ValidDay> validDays, ValidDay validDay) where T : BaseDayEntry, new()
        {
            // A day that is not listed as valid gets a null entry, which marks that day as not
            // enterable for the template.
            return (!validDays.Contains(validDay)) ? default(T) : new T();
        }

        /// <summary>
        /// One department is created for each JSON entry, in order. No duplicates are removed.
        /// </summary>
        private List<InvoiceDepartment> Create(List<InvoiceDepartmentJson> input)
        {
            List<InvoiceDepartment> departments = new List<InvoiceDepartment>();
            foreach (var code in input)
            {
                departments.Add(Create<InvoiceDepartment>(code));
            }
            return departments;
        }

        private List<InvoiceProject> Create(List<InvoiceProjectJson> input)
        {
            List<InvoiceProject> projects = new List<InvoiceProject>();
            foreach (var code in input)
            {
                projects.Add(Create<InvoiceProject>(code));
            }
            return projects;
        }

        /// <summary>
        /// Shared by departments and projects. The code and description may be null when identifier
        /// is null, and the valid days are resolved per entry.
        /// </summary>
        private I Create<I>(InvoiceDataJson from) where I : InvoiceData, new()
        {
            I to = new I();
            to.Description = from.identifier?.description;
            to.Code = from.identifier?.code;
            to.IsDefault = from.isDefault;
            to.ValidDays = Create(from.validDays);
            return to;
        }

        /// <summary>
        /// A null list gives an empty list, so an entry without validDays has no valid day at all.
        /// </summary>
        private static List<ValidDay> Create(List<string> input)
        {
            var validDays = new List<ValidDay>();
            if (input != null)
            {
                foreach (var value in input)
                {
                    // A day string that is not recognised maps to Monday, so an unknown value adds
                    // Monday as a valid day.
                    validDays.Add(value.ToEnumFromDescription(
                        ValidDay.Monday));
                }
            }
            return validDays;
        }
    }
}
