/*
 * Sends availability entries to a REST API, downloads availability weeks into a local repository,
 * and serves cached unavailability reasons and color schemes. RefreshAvailabilityAsync posts a
 * week request and maps the JSON to entities through the Create overloads. It stores each week,
 * then reads the requested week back through GetCachedAvailabilityAsync, which first fills the
 * reason and color lists if they are empty and patches missing days. The two lists are shared
 * state: the synchronous getters read them under a monitor lock, RefreshCacheData fills them under
 * an async lock, and UpdateCacheAsync replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using MvvmCross.IoC;
using MileFen.Core.Extensions;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Availability;
using MeltaVo.Core.Services.Rest.Responses.Availability;
using MeltaVo.Core.Utils;
using AvailabilityColorScheme = MeltaVo.Core.Model.Entities.Availability.AvailabilityColorScheme;
using AvailabilityDay = MeltaVo.Core.Model.Entities.Availability.AvailabilityDay;
using AvailabilityInfo = MeltaVo.Core.Model.Entities.Availability.AvailabilityInfo;
using AvailabilityInterval = MeltaVo.Core.Model.Entities.Availability.AvailabilityInterval;
using AvailabilityReason = MeltaVo.Core.Model.Entities.Availability.AvailabilityReason;
using AvailabilitySpecialDay = MeltaVo.Core.Model.Entities.Availability.AvailabilitySpecialDay;
using AvailabilityWeek = MeltaVo.Core.Model.Entities.Availability.AvailabilityWeek;

namespace MeltaVo.Core.Services.Impl
{
    public class AvailabilityService : AbstractCacheable, IAvailabilityService
    {
        #region private properties

        /// <summary>
        /// Monitor lock for the synchronous getters. Writers assign a new list rather than editing
        /// the old one, so a reader always sees one whole list.
        /// </summary>
        private readonly object thisLock = new object();

        /// <summary>
        /// Serializes RefreshCacheData so that two concurrent callers don't both fetch reasons and
        /// colors from the server; a plain lock statement cannot be held across an await.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();

        /// <summary>
        /// Looked up by exact, case-sensitive Name. While the list is empty, every color getter
        /// returns DefaultColor.
        /// </summary>
        private List<AvailabilityColorScheme> _colorSchemes = new List<AvailabilityColorScheme>();

        /// <summary>
        /// An empty list is what makes RefreshCacheData fetch reasons from the server.
        /// </summary>
        private List<AvailabilityReason> _unavailabilityReasons = new List<AvailabilityReason>();

        #endregion

        #region injected service

        /// <summary>
        /// Filled by MvvmCross injection after construction, so these properties are null until
        /// then, and every method here dereferences them without checks.
        /// </summary>
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        [MvxInject]
        public IAvailabilityWeekRepository AvailabilityWeekRepository { get; set; }

        [MvxInject]
        public IAvailabilityColorRepository AvailabilityColorRepository { get; set; }

        [MvxInject]
        public IAvailabilityReasonRepository AvailabilityReasonRepository { get; set; }

        #endregion

        #region private constants

        /// <summary>
        /// Request dates carry a 24-hour time and no offset; a 14:30 start ends in "T14:30:00".
        /// </summary>
        private const string RequestDateFormat = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// Returned by all four color getters when no scheme name matches.
        /// </summary>
        private const string DefaultColor = "#d2d2d2";

        private const string AvailabilityResource = "availability";
        private const string AvailabilityWeekResource = "availability/week";
        private const string AvailabilityColorSchemeResource = "colorCodes";
        private const string AvailabilityReasonsResource = "availability/unavailabilityReasons";

        #endregion

        #region IAvailabilityService implementation

        /// <summary>
        /// Sends the type as its enum description string and both dates as text, then returns the
        /// API result unchanged, so the caller must check the status.
        /// </summary>
        public async Task<DataServiceResult<AvailabilityRequestResponse>> SendAvailabilityAsync(AvailabilityData availabilityData)
        {
            AvailabilityRequest request = new AvailabilityRequest
            {
                availabilityType = availabilityData.AvailabilityType.GetDescriptionFromEnumValue(),
                dateFrom = availabilityData.DateFrom.Convert(RequestDateFormat),
                dateTo = availabilityData.DateTo.Convert(RequestDateFormat),
                note = availabilityData.Note,
            };

            // The reason index is set only for Unavailable; for any other type the field keeps its
            // default value.
            if (AvailabilityTypes.Unavailable == availabilityData.AvailabilityType)
            {
                request.unavailabilityReasonIndex = availabilityData.UnavailabilityReasonIndex;
            }

            return await MobileApiService.ExecutePostAsync<AvailabilityRequestResponse>(AvailabilityResource, request);
        }

        /// <summary>
        /// An explicit interface implementation, so it is reachable only through
        /// IAvailabilityService. It returns the field's list reference itself, and the lock covers
        /// only that read. Before RefreshCacheData or UpdateCacheAsync has run, callers get an
        /// empty list.
        /// </summary>
        List<AvailabilityReason> IAvailabilityService.GetUnavailabilityReasons()
        {
            lock (thisLock)
            {
                return _unavailabilityReasons;
            }
        }

        /// <summary>
        /// GetCheckState maps BeenCalled to the Planned_Event name, so both states share one
        /// scheme. If several schemes have the same name, FirstOrDefault takes the first one.
        /// </summary>
        public string GetBackgroundColor(AvailabilityStates state)
        {
            lock (thisLock)
            {
                var strState = GetCheckState(state);
                var availabilityColor = _colorSchemes.FirstOrDefault(t => t.Name == strState);
                return availabilityColor == null ? DefaultColor : availabilityColor.BackgroundColor;
            }
        }

        public string GetForegroundColor(AvailabilityStates state)
        {
            lock (thisLock)
            {
                var strState = GetCheckState(state);
                var availabilityColor = _colorSchemes.FirstOrDefault(t => t.Name == strState);
                return availabilityColor == null ? DefaultColor : availabilityColor.ForegroundColor;
            }
        }

        /// <summary>
        /// Approval types are matched directly by their enum name, with no remapping, against the
        /// same list that the state overloads use.
        /// </summary>
        public string GetBackgroundColor(ApprovalProcessTypes type)
        {
            lock (thisLock)
            {
                var availabilityColor = _colorSchemes.FirstOrDefault(t => t.Name == type.ToString());
                return availabilityColor == null ? DefaultColor : availabilityColor.BackgroundColor;
            }
        }

        public string GetForegroundColor(ApprovalProcessTypes type)
        {
            lock (thisLock)
            {
                var availabilityColor = _colorSchemes.FirstOrDefault(t => t.Name == type.ToString());
                return availabilityColor == null ? DefaultColor : availabilityColor.ForegroundColor;
            }
        }

        /// <summary>
        /// Asks the server for one week (maxResult 1), stores it, and then reads it back from the
        /// repository. As a result, onSuccess gets the stored week with its missing days filled,
        /// not the raw response. On a non-success status only onFailure runs.
        /// </summary>
        public async Task RefreshAvailabilityAsync(Func<AvailabilityWeek, Task> onSuccess, Func<ServiceStatus, Task> onFailure, int year, int week)
        {
            Func<Task> onRefreshSuccess = async () =>
            {
                var cachedWeek = await GetCachedAvailabilityAsync(year, week);
                await onSuccess.Invoke(cachedWeek);
            };

            await DoRefreshAvailabilities(1, onRefreshSuccess, onFailure, year, week);
        }

        /// <summary>
        /// Loads reasons and colors first if needed. Returns null when the repository has no such
        /// week; otherwise each null day is replaced by the matching day of a mock week built from
        /// DtStartDate.
        /// </summary>
        public async Task<AvailabilityWeek> GetCachedAvailabilityAsync(int year, int week)
        {
            await RefreshCacheData();

            var aWeek = await AvailabilityWeekRepository.GetAvailabilityWeekAsync(year, week);
            if (aWeek != null)
            {
                // Only null days are replaced, and the week object is changed in place; days that
                // are present keep their data even when they hold no intervals.
                var mockWeek = AvailabilityWeek.CreateMockFor(aWeek.DtStartDate);
                aWeek.AvailabilityMonday = aWeek.AvailabilityMonday ?? mockWeek.AvailabilityMonday;
                aWeek.AvailabilityTuesday = aWeek.AvailabilityTuesday ?? mockWeek.AvailabilityTuesday;
                aWeek.AvailabilityWednesday = aWeek.AvailabilityWednesday ?? mockWeek.AvailabilityWednesday;
                aWeek.AvailabilityThursday = aWeek.AvailabilityThursday ?? mockWeek.AvailabilityThursday;
                aWeek.AvailabilityFriday = aWeek.AvailabilityFriday ?? mockWeek.AvailabilityFriday;
                aWeek.AvailabilitySaturday = aWeek.AvailabilitySaturday ?? mockWeek.AvailabilitySaturday;
                aWeek.AvailabilitySunday = aWeek.AvailabilitySunday ?? mockWeek.AvailabilitySunday;
            }

            return aWeek;
        }

        #endregion

        #region abstract cacheable override implementation

        /// <summary>
        /// Because both lists keep their content, RefreshCacheData sees them as non-empty after a
        /// reset and does not call the server again.
        /// </summary>
        public override void ResetCache()
        {
            // Stammdaten bleiben
        }

        /// <summary>
        /// Reloads both lists from the local repositories only, without calling the server and
        /// without taking either lock. If a repository is empty, its list becomes empty and the
        /// next RefreshCacheData fetches it again.
        /// </summary>
        public override async Task UpdateCacheAsync()
        {
            _unavailabilityReasons = await AvailabilityReasonRepository.GetAllAsync();
            _colorSchemes = await AvailabilityColorRepository.GetAllAsync();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Year and week default to 0 when the caller omits them. The weeks are mapped and upserted
        /// one at a time, and onSuccess runs only after all of them are stored. An exception while
        /// mapping or storing leaves the loop, and then neither callback runs.
        /// </summary>
        private async Task DoRefreshAvailabilities(int maxResult, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure, int year = 0, int week = 0)
        {
            AvailabilityWeeksRequest request = new AvailabilityWeeksRequest { maxResult = maxResult, year = year, week = week };
            var availabilityResult = await MobileApiService.ExecutePostAsync<AvailabilityWeeksResponse>(AvailabilityWeekResource, request);
            if (availabilityResult.Status == ServiceStatus.Success)
            {
                // If a successful response has zero weeks, nothing is stored but onSuccess still
                // runs. Through RefreshAvailabilityAsync it then reads whatever the repository
                // already holds, which may be null.
                foreach (var avWeekJson in availabilityResult.Data.weeks)
                {
                    var avWeek = new AvailabilityWeek
                    {
                        Year = avWeekJson.year,
                        Week = avWeekJson.weekNumber,
                        StartDate = avWeekJson.startDate,
                        EndDate = avWeekJson.endDate,
                        AvailabilityMonday = Create(avWeekJson.availabilityMonday),
                        AvailabilityTuesday = Create(avWeekJson.availabilityTuesday),
                        AvailabilityWednesday = Create(avWeekJson.availabilityWednesday),
                        AvailabilityThursday = Create(avWeekJson.availabilityThursday),
                        AvailabilityFriday = Create(avWeekJson.availabilityFriday),
                        AvailabilitySaturday = Create(avWeekJson.availabilitySaturday),
                        AvailabilitySunday = Create(avWeekJson.availabilitySunday),
                    };

                    await AvailabilityWeekRepository.InsertOrUpdateAsync(avWeek);
                }

                await onSuccess.Invoke();
            }
            else
            {
                await onFailure.Invoke(availabilityResult.Status);
            }
        }

        /// <summary>
        /// Each list is filled only when it is empty: fetch from the server, insert into the
        /// repository, then reload from the repository, so the list reflects everything the
        /// repository holds. If the server call fails, nothing is inserted and the list may stay
        /// empty, so the next call tries again.
        /// </summary>
        private async Task RefreshCacheData()
        {
            // A second caller waits here and, once the first has finished, finds the lists filled
            // and skips both fetches.
            using (await _asyncLock.LockAsync())
            {
                if (!_unavailabilityReasons.Any())
                {
                    await GetAvailabilityReasonsAsync();
                    _unavailabilityReasons = await AvailabilityReasonRepository.GetAllAsync();
                }

                if (!_colorSchemes.Any())
                {
                    await GetAvailabilityColorSchemeAsync();
                    _colorSchemes = await AvailabilityColorRepository.GetAllAsync();
                }
            }
        }

        /// <summary>
        /// avalability reasons abrufen
        /// </summary>
        private async Task GetAvailabilityReasonsAsync()
        {
            // No query parameters are sent. On a non-success status the method simply returns, and
            // the caller's reload from the repository then decides what the list holds.
            var result = await MobileApiService.ExecuteGetAsync<UnavailabilityReasonsResponse>(AvailabilityReasonsResource, null);
            if (result.Status == ServiceStatus.Success)
            {
                List<AvailabilityReason> reasons = new List<AvailabilityReason>();
                foreach (AvailabilityReasonJson reasonJson in result.Data.unavailabilityReasons)
                {
                    AvailabilityReason avReason = new AvailabilityReason
                    {
                        UnavailabilityReasonIndex = reasonJson.unavailabilityReasonIndex,
                        UnavailabilityReasonText = reasonJson.unavailabilityReasonText,
                    };

                    reasons.Add(avReason);
                }

                await AvailabilityReasonRepository.InsertAllAsync(reasons);
            }
        }

        /// <summary>
        /// avalability color scheme abrufen
        /// </summary>
        private async Task GetAvailabilityColorSchemeAsync()
        {
            // The same pattern as the reasons fetch. A failed status inserts nothing, so the color
            // lookups keep returning DefaultColor until a later fetch succeeds.
            var result = await MobileApiService.ExecuteGetAsync<ColorCodesResponse>(AvailabilityColorSchemeResource, null);
            if (result.Status == ServiceStatus.Success)
            {
                List<AvailabilityColorScheme> colorSchemes = new List<AvailabilityColorScheme>();
                foreach (AvailabilityColorSchemeJson avColorSchemeJson in result.Data.colorCodes)
                {
                    AvailabilityColorScheme avColorScheme = new AvailabilityColorScheme
                    {
                        BackgroundColor = avColorSchemeJson.backgroundColor,
                        ForegroundColor = avColorSchemeJson.foregroundColor,
                        Description = avColorSchemeJson.description,
                        Name = avColorSchemeJson.name,
                    };

                    colorSchemes.Add(avColorScheme);
                }

                await AvailabilityColorRepository.InsertAllAsync(colorSchemes);
            }
        }

        /// <summary>
        /// Example: GetBackgroundColor(AvailabilityStates.BeenCalled) looks up the scheme named
        /// "Planned_Event". Every other state is looked up under its own enum name.
        /// </summary>
        private static string GetCheckState(AvailabilityStates state)
        {
            return state == AvailabilityStates.BeenCalled ? AvailabilityStates.Planned_Event.ToString() : state.ToString();
        }

        #endregion

        #region factory methods

        /// <summary>
        /// The C# compiler picks the Create overload by the argument's static type: intervals use
        /// the info overload, and specialDay uses the overload that passes null through. The day
        /// JSON and its availabilities list must be non-null; otherwise the NullReferenceException
        /// ends the week loop in DoRefreshAvailabilities.
        /// </summary>
        private static AvailabilityDay Create(AvailabilityDayJson avDayJson)
        {
            var avDay = new AvailabilityDay();
            avDay.Date = avDayJson.date;
            // Each day gets its own new list, so days never share interval collections.
            avDay.Availabilities = new List<AvailabilityInterval>();

            foreach (AvailabilityIntervalJson avInterval in avDayJson.availabilities)
            {
                AvailabilityInterval avIntervalResult = new AvailabilityInterval
                {
                    Start = avInterval.start,
                    End = avInterval.end,
                    Type = avInterval.type,
                    AvailabilityInfo = Create(avInterval.info),
                };
                avDay.Availabilities.Add(avIntervalResult);
            }

            avDay.AvailabilitySpecialDay = Create(avDayJson.specialDay);

            return avDay;
        }

        /// <summary>
        /// Null in, null out, so a day without a special day keeps AvailabilitySpecialDay as null.
        /// </summary>
        private static AvailabilitySpecialDay Create(SpecialDayJson avSpecialDayJson)
        {
            if (avSpecialDayJson == null)
            {
                return null;
            }

            AvailabilitySpecialDay avSpecilaDay = new AvailabilitySpecialDay
            {
                Start = avSpecialDayJson.start,
                End = avSpecialDayJson.end,
                Description = avSpecialDayJson.description,
                ApprovalProces = avSpecialDayJson.approvalProces,
            };
            return avSpecilaDay;
        }

        /// <summary>
        /// A field-by-field copy with no null check, unlike the special-day overload, so every
        /// interval in the response must carry an info object.
        /// </summary>
        private static AvailabilityInfo Create(AvailabilityInfoJson avInfoJson)
        {
            var avInfo = new AvailabilityInfo
            {
                Approval = avInfoJson.approval,
                ApprovalBy = avInfoJson.approvalBy,
                ApprovalSource = avInfoJson.approvalSource,
                ApprovalTime = avInfoJson.approvalTime,
                CreationBy = avInfoJson.creationBy,
                CreationSource = avInfoJson.creationSource,
                CreationTime = avInfoJson.creationTime,
                Customer = avInfoJson.customer,
                EndOriginal = avInfoJson.endOriginal,
                EventName = avInfoJson.eventName,
                Location = avInfoJson.location,
                Note = avInfoJson.note,
                SpecialAvailabilityReason = avInfoJson.specialAvailabilityReason,
                StartOriginal = avInfoJson.startOriginal,
                Task = avInfoJson.task,
                TotalText = avInfoJson.totalText
            };
            return avInfo;
        }

        #endregion

    }
}
