/*
 * Mirrors the user's open sickness report into a local health repository and sends sick and better
 * reports to the mobile API. DoSync fetches all reports, takes the first one without a recovery
 * time, and then either clears the repository or stores a message built from that report.
 * ReportSick stores a message only when the server answers Success, and ReportBetter clears the
 * repository only on Success, so the local message follows whether the user is currently reported
 * sick. Dates from the server are parsed with fixed formats, and dates sent to it use yyyy-MM-dd.
 */
using MvvmCross;
using PCLCrypto;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Health.Common.Entities;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Impl;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Health.Common.HealthService
{
    public class HealthService : AbstractSyncableRegisteredUserService, IHealthService
    {
        /// <summary>
        /// The plain report path serves both DoSync and GetHealthReports; sick and better reports
        /// each post to their own sub-path.
        /// </summary>
        private const string _healthReportResource = "health/report";
        private const string _healthReportSickResource = "health/report/sick";
        private const string _healthReportBetterResource = "health/report/better";
        /// <summary>
        /// The date-only format is used for sent days and for expected recovery; the date-time
        /// format is used for first sickness and actual recovery read from the server.
        /// </summary>
        private const string _healthDateFormat = "yyyy-MM-dd";
        private const string _healthDateTimeFormat = "yyyy-MM-dd HH:mm";

        private readonly IMobileApiService _mobileApiService;
        private readonly IHealthRepository _healthRepository;


        public HealthService(IMobileApiService mobileApiService, IHealthRepository healthRepository)
        {
            _mobileApiService = mobileApiService;
            _healthRepository = healthRepository;
        }


        /// <summary>
        /// In the background no request is made, yet the method returns true, so the sync counts as
        /// done. An invalid token stops the background service and also returns true. Only other
        /// failure statuses return false.
        /// </summary>
        protected override async Task<bool> DoSync()
        {
            if (!DependencyUtils.Resolve<ICustomNavigationService>().IsAppInForeground)
            {
                return true;
            }

            var result = await _mobileApiService.ExecutePostAsync<HealthReportResponse>(_healthReportResource);
            if (result.Status == ServiceStatus.Success)
            {
                // An open report is one with no RecoveryDateTime; when there is none, the stored
                // message is removed.
                var openHealthReport = GetOpenHealthReport(result.Data);

                if (openHealthReport == null)
                {
                    await _healthRepository.DeleteAllAsync();
                }
                else
                {
                    await _healthRepository.InsertNewAsync(Create(openHealthReport));
                }

                return true;
            }

            if (result.Status == ServiceStatus.InvalidToken)
            {
                DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();
                return true;
            }

            return false;
        }

        public async Task<HealthMessage> GetHealthMessageAsync()
        {
            return await _healthRepository.GetMessageAsync();
        }

        /// <summary>
        /// Hands results to callbacks instead of returning them. On Success every entry is
        /// converted and passed to onSuccess; any other status goes to onFailure with that status.
        /// </summary>
        public async Task GetHealthReports(Func<List<HealthReport>, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await _mobileApiService.ExecutePostAsync<HealthReportResponse>(_healthReportResource);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess(Create(result.Data.entries));
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        public async Task ReportBetter(BetterData betterData, Func<ReportBetterResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new ReportBetterRequest
            {
                betterDay = FormatAsDate(betterData.BetterDay),
                betterTime = betterData.BetterTime
            };
            var result = await _mobileApiService.ExecutePostAsync<ReportBetterResponse>(_healthReportBetterResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                // Parses the server's result string, with ReportBetterResult.Error passed as the
                // fallback. onSuccess runs for every successful call, even when the parsed result
                // is not Success, so callers must check the value they receive.
                var status = result.Data.result.ToEnumFromDescription(ReportBetterResult.Error);

                if (status == ReportBetterResult.Success)
                {
                    // Only a confirmed better report clears the local message.
                    await _healthRepository.DeleteAllAsync();
                }
             
                await onSuccess(status);
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        public async Task ReportSick(SickData sickData, Func<ReportSickResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // Nullable dates go through the overload that keeps null as null; the sickness type is
            // sent as its enum description, the same string HealthMessage stores.
            var request = new ReportSickRequest
            {
                expectedRecoveryDate = FormatAsDate(sickData.ExpectedRecoveryDate),
                firstSicknessDay = FormatAsDate(sickData.FirstSicknessDay),
                firstSicknessTime = sickData.FirstSicknessTime,
                sicknessType = sickData.SicknessType.GetDescriptionFromEnumValue(),
                phoneNumber = sickData.PhoneNumber
            };
            var result = await _mobileApiService.ExecutePostAsync<ReportSickResponse>(_healthReportSickResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                // Same pattern as ReportBetter: ReportSickResult.Error is the fallback, and
                // onSuccess receives whatever value was parsed.
                var status = result.Data.result.ToEnumFromDescription(ReportSickResult.Error);

                if (status == ReportSickResult.Success)
                {
                    // The local message keeps only the sickness type; dates and phone number are
                    // not stored.
                    var health = new HealthMessage();
                    health.SetSicknessType(sickData.SicknessType);
                    await _healthRepository.InsertNewAsync(health);
                }

                await onSuccess(status);
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        private HealthMessage Create(HealthReport healthReport)
        {
            var result = new HealthMessage();
            result.SetSicknessType(healthReport.SicknessType);
            return result;
        }

        /// <summary>
        /// Returns the first report whose RecoveryDateTime is null, in server order, or null when
        /// the list is empty or every report has a recovery. Example: entries [recovered, open A,
        /// open B] yield open A.
        /// </summary>
        private HealthReport GetOpenHealthReport(HealthReportResponse response)
        {
            var healthReports = Create(response.entries);

            foreach (var healhRecord in healthReports)
            {
                if (healhRecord.RecoveryDateTime == null)
                {
                    return healhRecord;
                }
            }

            return null;
        }

        private string FormatAsDate(DateTime dateTime) => dateTime.Convert(_healthDateFormat);
        /// <summary>
        /// Nullable overload: null stays null, and any other value is formatted with the date-only
        /// pattern.
        /// </summary>
        private string FormatAsDate(DateTime? dateTime) => dateTime == null ? null : FormatAsDate(dateTime.Value);

        private List<HealthReport> Create(List<HealthEntryJson> entries)
        {
            var result = new List<HealthReport>();

            foreach (var entry in entries)
            {
                result.Add(Create(entry));
            }

            return result;
        }

        /// <summary>
        /// The first sickness date is parsed with the date-time format, while expected recovery
        /// uses the date-only format. A null or empty recovery string leaves RecoveryDateTime
        /// unset, which GetOpenHealthReport treats as an open report.
        /// </summary>
        private HealthReport Create(HealthEntryJson entry)
        {
            var healthReport = new HealthReport();
            healthReport.ReportDateTime = entry.firstSicknessDate.Convert(_healthDateTimeFormat);
            healthReport.SicknessType = entry.sicknessType.ToEnumFromDescription(SicknessType.Sickness);

            if (!string.IsNullOrEmpty(entry.expectedRecoveryDate))
            {
                healthReport.ExpectedRecoveryDateTime = entry.expectedRecoveryDate.Convert(_healthDateFormat);
            }

            if (!string.IsNullOrEmpty(entry.recoveryDate))
            {
                healthReport.RecoveryDateTime = entry.recoveryDate.Convert(_healthDateTimeFormat);
            }

            return healthReport;
        }

    }
}
