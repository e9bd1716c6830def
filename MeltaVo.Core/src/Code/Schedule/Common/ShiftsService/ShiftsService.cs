/*
 * Wraps the mobile REST API and the local schedule store for shift work. Each call method builds a
 * request and awaits a GET or POST on IMobileApiService. It then awaits one of two callbacks: on
 * Success it maps the response data through ShiftsMapper, otherwise it passes the ServiceStatus.
 * Results come back through those callbacks rather than return values, so callers continue their
 * work inside them. CacheFutureShiftItems turns a flat item list into week entities and stores
 * those that fall in a window starting this week. GetCachedFutureShiftsAsync rebuilds a flat list
 * from the store with the same window test.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Schedule.Entities;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Shifts;
using MeltaVo.Core.Services.Rest.Responses.Shifts;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Schedule.Common.ShiftsService
{
    public class ShiftsService : IShiftsService
    {
        /// <summary>
        /// Day and abbreviated month name for the summary's date span, while hourMinuteFormat gives
        /// 24-hour times for the overlap text in reject dialogs.
        /// </summary>
        private const string dateFormat = "d MMM";
        private const string hourMinuteFormat = "HH:mm";

        /// <summary>
        /// Relative resource paths passed to IMobileApiService. Only the detail path is a format
        /// string, filled with the shift identifier for a GET. The extraShifts path is also fetched
        /// with GET, and the rest are POST targets.
        /// </summary>
        private const string _urlGetShiftDetail = "shifts/detail?shiftId={0}";
        private const string _urlGetExtraShiftsResource = "schedule/extraShifts";
        private const string _urlAcceptShift = "shifts/accept";
        private const string _urlRejectShift = "shifts/reject";
        private const string _urlConfirmShifts = "shifts/confirm";
        private const string _urlSummaryShifts = "shifts/summary";
        private const string _urlSearchShifts = "shifts/search";
        private const string _urlExportShiftEvents = "shifts/export";
        private const string _urlApproveExtraShiftResource = "schedule/extraShifts/approve";
        private const string _urlOfferShift = "shifts/offer";
        private const string _urlRevokeOfferShift = "shifts/revokeOffer";

        /// <summary>
        /// Injected collaborators, each set once in the constructor: REST calls, stored week
        /// entities and localized text.
        /// </summary>
        private readonly IMobileApiService _mobileApiService;
        private readonly IScheduleRepository _scheduleRepository;
        private readonly ITextService _textService;

        public ShiftsService(IMobileApiService mobileApiService, IScheduleRepository scheduleRepository, ITextService textService)
        {
            this._mobileApiService = mobileApiService;
            this._scheduleRepository = scheduleRepository;
            this._textService = textService;
        }

        /// <summary>
        /// Asks the export endpoint for shift events between the two dates, passed as given, and
        /// hands the mapped ShiftEvent list to onSuccessAsync.
        /// </summary>
        async Task IShiftsService.GetEvents(DateTime startDate, DateTime endDate, Func<List<ShiftEvent>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ShiftsExportRequest
            {
                startDate = startDate,
                endDate = endDate
            };

            DataServiceResult<ShiftsExportResponse> result = await _mobileApiService.ExecutePostAsync<ShiftsExportResponse>(_urlExportShiftEvents, request);

            // Only Success counts as success; every other status is handed to onFailureAsync
            // unchanged.
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(ShiftsMapper.CreateEvents(result.Data.events));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Accepts by the shift's CallUpId, not its Id. The server's resultType string is turned
        /// into AcceptShiftResultType by description, with Error passed as the fallback value.
        /// </summary>
        async Task IShiftsService.Accept(Shift shift, Func<AcceptShiftResultType, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ShiftsAcceptRequest
            {
                callUpId = shift.CallUpId
            };

            DataServiceResult<ShiftsAcceptResponse> result = await _mobileApiService.ExecutePostAsync<ShiftsAcceptResponse>(_urlAcceptShift, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.resultType.ToEnumFromDescription(AcceptShiftResultType.Error));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Offer and RevokeOffer send the shift's Id, while Accept and Reject send CallUpId, so a
        /// Shift must carry whichever identifier the action needs.
        /// </summary>
        async Task IShiftsService.Offer(Shift shift, Func<OfferShiftResultType, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ShiftsOfferRequest
            {
                shiftId = shift.Id
            };

            DataServiceResult<ShiftsOfferResponse> result = await _mobileApiService.ExecutePostAsync<ShiftsOfferResponse>(_urlOfferShift, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.resultType.ToEnumFromDescription(OfferShiftResultType.Error));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// A fixed limit of 24 weeks, wrapped in an already completed task. It is public, unlike
        /// the explicit interface members, so it can also be called on the class itself.
        /// </summary>
        public Task<int> GetExportNumberOfWeeksAllowed() => Task.FromResult(24);

        async Task IShiftsService.RevokeOffer(Shift shift, Func<RevokeOfferShiftResultType, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ShiftsRevokeOfferRequest
            {
                shiftId = shift.Id
            };

            DataServiceResult<ShiftsRevokeOfferResponse> result = await _mobileApiService.ExecutePostAsync<ShiftsRevokeOfferResponse>(_urlRevokeOfferShift, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.resultType.ToEnumFromDescription(RevokeOfferShiftResultType.Error));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Confirms several shifts in one request. On success the callback gets the overall result
        /// type and also the identifiers of the shifts the server listed in errorShiftIdentifiers.
        /// </summary>
        async Task IShiftsService.Confirm(List<Shift> shifts, Func<ConfirmShiftsResultType, List<long>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ShiftsConfirmRequest
            {
                identifiers = ShiftsMapper.CreateIdentifiers(shifts)
            };

            DataServiceResult<ShiftsConfirmResponse> result = await _mobileApiService.ExecutePostAsync<ShiftsConfirmResponse>(_urlConfirmShifts, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.resultType.ToEnumFromDescription(ConfirmShiftsResultType.Error), ShiftsMapper.GetShiftIdentifiers(result.Data.errorShiftIdentifiers));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Fetches totals for the week chosen by the criteria's date and week offset, then builds
        /// the period label from the response's start and end weeks.
        /// </summary>
        async Task IShiftsService.Summary(SearchCriteria searchCriteria, Func<ShiftsSummary, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ShiftsSummaryRequest
            {
                date = searchCriteria.Date = searchCriteria.Date,
                weekOffset = searchCriteria.WeekOffset
            };

            DataServiceResult<ShiftsSummaryResponse> result = await _mobileApiService.ExecutePostAsync<ShiftsSummaryResponse>(_urlSummaryShifts, request);

            if (result.Status == ServiceStatus.Success)
            {
                ShiftsSummary summary = ShiftsMapper.CreateShiftsSummary(result.Data.summary);

                // The span runs from the start week's start date to the end week's end date, each
                // written in dateFormat.
                string dateString = result.Data.startWeek.startDate.Convert(dateFormat) + " - " + result.Data.endWeek.endDate.Convert(dateFormat);

                // Equal start dates on both weeks mean a single week, labelled like "12 (span)".
                // Otherwise both week numbers are joined by the localized from-to text, like "12
                // <from-to> 14 (span)".
                summary.PeriodText = (result.Data.startWeek.startDate == result.Data.endWeek.startDate) ?
                    $"{result.Data.startWeek.weekNumber} ({dateString})" :
                    $"{result.Data.startWeek.weekNumber} {_textService.Format(Messages.Messages.date_fromto, TextType.Default)} {result.Data.endWeek.weekNumber} ({dateString})";

                await onSuccessAsync(summary);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// GetDetail and GetShift call the same detail endpoint and differ only in the mapper: this
        /// one gives a ShiftDetail, the other a Shift.
        /// </summary>
        async Task IShiftsService.GetDetail(long shiftIdentifier, Func<ShiftDetail, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            DataServiceResult<ShiftsDetailResponse> result = await _mobileApiService.ExecuteGetAsync<ShiftsDetailResponse>(string.Format(_urlGetShiftDetail, shiftIdentifier));

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(ShiftsMapper.CreateShiftDetail(result.Data.shiftDetail));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Mirrors Accept: it sends CallUpId and passes RejectShiftResultType.Error as the fallback
        /// when parsing the result text.
        /// </summary>
        async Task IShiftsService.Reject(Shift shift, Func<RejectShiftResultType, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ShiftsRejectRequest
            {
                callUpId = shift.CallUpId
            };

            DataServiceResult<ShiftsRejectResponse> result = await _mobileApiService.ExecutePostAsync<ShiftsRejectResponse>(_urlRejectShift, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.resultType.ToEnumFromDescription(RejectShiftResultType.Error));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Unlike Summary, also sends the criteria's filters, converted to shift type values. The
        /// week shifts come back as a List&lt;object&gt; built by CreateWeekShifts.
        /// </summary>
        async Task IShiftsService.Search(SearchCriteria searchCriteria, Func<List<object>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new ShiftsSearchRequest
            {
                date = searchCriteria.Date = searchCriteria.Date,
                weekOffset = searchCriteria.WeekOffset,
                filters = ShiftsMapper.CreateShiftTypeValues(searchCriteria.Filters)
            };

            DataServiceResult<ShiftsSearchResponse> result = await _mobileApiService.ExecutePostAsync<ShiftsSearchResponse>(_urlSearchShifts, request);

            if (result.Status == ServiceStatus.Success)
            {
                List<object> responseData = ShiftsMapper.CreateWeekShifts(result.Data.weekShifts);

                await onSuccessAsync(responseData);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        async Task IShiftsService.GetShift(long shiftIdentifier, Func<Shift, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            DataServiceResult<ShiftsDetailResponse> result = await _mobileApiService.ExecuteGetAsync<ShiftsDetailResponse>(string.Format(_urlGetShiftDetail, shiftIdentifier));

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(ShiftsMapper.CreateShift(result.Data.shiftDetail));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Rebuilds a flat list from stored weeks. Each kept Week is followed by its mapped shifts,
        /// or by a single Empty marked LoadedFromCache when it has none. When nothing is stored, an
        /// empty list is returned, not null.
        /// </summary>
        async Task<List<object>> IShiftsService.GetCachedFutureShiftsAsync(int preferredWeeksInFutureToRetrieve)
        {
            var allDataItems = new List<object>();

            List<WeekEntity> allStoredWeekEntities = await _scheduleRepository.GetStoredWeekEntities();

            if (allStoredWeekEntities is null || allStoredWeekEntities.Count == 0)
            {
                return allDataItems;
            }

            // Values below one are raised to one, so the window covers at least the current week:
            // with 1, it spans the start day plus 6 days.
            if (preferredWeeksInFutureToRetrieve < 1)
            {
                preferredWeeksInFutureToRetrieve = 1;
            }

            foreach (WeekEntity weekEntity in allStoredWeekEntities)
            {
                Week week = ShiftsMapper.CreateWeek(weekEntity);

                if (week is null)
                {
                    //Our stored weeks should never be null, but if they are, we skip them.
                    continue;
                }

                // The window starts at StartOfWeek with Monday, computed from DateTime.Now on each
                // pass. With 4 preferred weeks, the end is the start plus 27 days, the Sunday of
                // the fourth week.
                DateTime dateStartRange = DateTime.Now.StartOfWeek(DayOfWeek.Monday);
                DateTime dateEndRange = dateStartRange.AddDays((7 * preferredWeeksInFutureToRetrieve) - 1);


                // A week is skipped only when neither its start nor its end date falls in the
                // window, so a week crossing either edge is still kept.
                if (!week.StartDate.IsInRange(dateStartRange, dateEndRange) && !week.EndDate.IsInRange(dateStartRange, dateEndRange))
                {
                    //Neither start or end-date of week is within the preferred wished range - skip it.
                    continue;
                }

                allDataItems.Add(week);

                // A null or empty shift collection still leaves the Week in the list, followed by
                // an Empty. Shifts that map to null are dropped, so a week whose shifts all fail
                // to map has nothing after it.
                if (weekEntity.ShiftEntities is not null && weekEntity.ShiftEntities.Count > 0)
                {
                    foreach (ShiftEntity shiftEntity in weekEntity.ShiftEntities)
                    {
                        Shift shift = ShiftsMapper.CreateShift(shiftEntity);

                        if (shift is not null)
                        {
                            allDataItems.Add(shift);
                        }
                    }
                }
                else
                {
                    //Add an empty-item back - as we're back-populating it with cached info.
                    allDataItems.Add(new Empty { LoadedFromCache = true });
                }
            }

            return allDataItems;
        }

        /// <summary>
        /// Stores the future part of a flat item list: CreateWeekEntitiesWithChildren groups the
        /// items into week entities, and only weeks overlapping the window are kept.
        /// </summary>
        async Task IShiftsService.CacheFutureShiftItems(List<object> items, int preferredWeeksInFutureToStore)
        {
            // Null or empty input, or items that yield no weeks, return before the repository is
            // touched, so the stored weeks stay as they are.
            if (items is null || items.Count == 0)
            {
                return;
            }

            List<WeekEntity> allWeekEntitiesFromItemsList = ShiftsMapper.CreateWeekEntitiesWithChildren(items);

            if (allWeekEntitiesFromItemsList == null || allWeekEntitiesFromItemsList.Count == 0)
            {
                return;
            }

            // Same clamp and window rule as GetCachedFutureShiftsAsync, here tested on the
            // entities' DateTimeStartDate and DateTimeEndDate.
            if (preferredWeeksInFutureToStore < 1)
            {
                preferredWeeksInFutureToStore = 1;
            }

            var weekEntitiesInFuture = new List<WeekEntity>();

            foreach (WeekEntity weekEntity in allWeekEntitiesFromItemsList)
            {
                DateTime dateStartRange = DateTime.Now.StartOfWeek(DayOfWeek.Monday);
                DateTime dateEndRange = dateStartRange.AddDays((7 * preferredWeeksInFutureToStore) - 1);

                if (!weekEntity.DateTimeStartDate.IsInRange(dateStartRange, dateEndRange) && !weekEntity.DateTimeEndDate.IsInRange(dateStartRange, dateEndRange))
                {
                    //Neither start or end-date of week is within the preferred wished range - skip it.
                    continue;
                }

                weekEntitiesInFuture.Add(weekEntity);
            }

            // Called even when every week was filtered out, in which case the repository gets an
            // empty list; what it then keeps or replaces is decided by StoreWeekEntities.
            await _scheduleRepository.StoreWeekEntities(weekEntitiesInFuture);
        }

        /// <summary>
        /// Picks the reject-dialog body. Without an original shift or overlap, it uses the plain
        /// not-mandatory text. With an overlap, Original.Confirmed chooses the mandatory or
        /// not-mandatory overlap text, each given the overlap's start and end as HH:mm.
        /// </summary>
        string IShiftsService.GetRejectMessageBodyText(Shift shift)
        {
            if (shift.Original is null || shift.Original.Overlap is null)
            {
                return _textService.Format(Messages.Messages.shift_reject_notmandatory_dialogapply_body, TextType.Body);
            }

            return shift.Original.Confirmed switch
            {
                true => _textService.Format(Messages.Messages.shift_reject_overlap_mandatory_dialogapply_body, TextType.Body, GetFormattedStartTime(shift.Original.Overlap), GetFormattedEndTime(shift.Original.Overlap)),
                false => _textService.Format(Messages.Messages.shift_reject_overlap_notmandatory_dialogapply_body, TextType.Body, GetFormattedStartTime(shift.Original.Overlap), GetFormattedEndTime(shift.Original.Overlap))
            };
        }

        /// <summary>
        /// Loads extra shifts with a parameterless GET and passes the mapped list to onSuccess.
        /// </summary>
        async Task IShiftsService.GetExtraShiftsAsync(Func<List<ExtraShift>, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var extraShiftsResult = await _mobileApiService.ExecuteGetAsync<ExtraShiftsResponse>(_urlGetExtraShiftsResource);

            if (extraShiftsResult.Status == ServiceStatus.Success)
            {
                await onSuccess(ShiftsMapper.CreateExtraShifts(extraShiftsResult.Data.shifts));
            }
            else
            {
                await onFailure(extraShiftsResult.Status);
            }
        }

        /// <summary>
        /// Approves an extra shift by its int id, while the detail lookups take long identifiers.
        /// </summary>
        async Task IShiftsService.ApproveExtraShiftAsync(int shiftId, Func<ApproveExtraShiftResultEnum, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new ApproveExtraShiftRequest
            {
                shiftId = shiftId
            };

            var approveResult = await _mobileApiService.ExecutePostAsync<ApproveExtraShiftResponse>(_urlApproveExtraShiftResource, request);

            if (approveResult.Status == ServiceStatus.Success)
            {
                // Uses ?. on Data, unlike the other calls; when Data is null, Error reaches
                // onSuccess.
                await onSuccess(approveResult.Data?.approveResult.ToEnumFromDescription(ApproveExtraShiftResultEnum.Error) ?? ApproveExtraShiftResultEnum.Error);
            }
            else
            {
                await onFailure(approveResult.Status);
            }
        }

        /// <summary>
        /// Both helpers format overlap times with hourMinuteFormat for the reject-dialog
        /// placeholders. GetRejectMessageBodyText calls them only after checking that the overlap
        /// is not null.
        /// </summary>
        string GetFormattedStartTime(ShiftOverlap overlap) => overlap.StartDate.Convert(hourMinuteFormat);

        string GetFormattedEndTime(ShiftOverlap overlap) => overlap.EndDate.Convert(hourMinuteFormat);
    }
}
