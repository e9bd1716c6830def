/*
 * Syncs and reports sickness through the mobile API and keeps the local health message store in
 * line with the server. A background sync posts to the report resource and turns the entries into
 * reports. It then either stores a message for the open report or clears the store. Reporting sick
 * stores a message on success, and reporting better clears it. The report methods deliver results
 * through onSuccess and onFailure callbacks. Dates are sent and parsed with fixed date and
 * date-time patterns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MileFen.Core.Extensions;
using MeltaVo.Core.Model.Entities.Health;
using MeltaVo.Core.Model.Health;
using MeltaVo.Core.Model.Health.Enums;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;
using HealthMessage = MeltaVo.Core.Code.Health.Common.Entities.HealthMessage;

namespace MeltaVo.Core.Services.Impl
{
    public class HealthService : AbstractSyncableRegisteredUserService, IHealthService
    {
        private const string HealthReportResource = "health/report";
        private const string HealthReportSickResource = "health/report/sick";
        private const string HealthReportBetterResource = "health/report/better";
        private const string HealthDateFormat = "yyyy-MM-dd";
        private const string HealthDateTimeFormat = "yyyy-MM-dd HH:mm";

        /// <summary>
        /// Set by MvvmCross property injection, so it is null until the container fills it.
        /// </summary>
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        [MvxInject]
        public IHealthRepository HealthRepository { get; set; }

        protected override async Task<bool> DoSync()
        {
            // While the app is in the background nothing is fetched, and the sync still counts as
            // successful.
            if (!DependencyUtils.Resolve<ISecuredNavigator>().IsAppInForeground)
            {
                return true;
            }

            var result = await MobileApiService.ExecutePostAsync<HealthReportResponse>(HealthReportResource);

            if (result.Status == ServiceStatus.Success)
            {
                // The store mirrors only the first report without a recovery date; when none is
                // open, the stored messages are deleted.
                var healthReport = GetOpenHealthReport(result.Data);
                if (healthReport == null)
                {
                    await HealthRepository.DeleteAllAsync();
                }
                else
                {
                    await HealthRepository.InsertNewAsync(Create(healthReport));
                }

                return true;
            }

            // An invalid token stops the background service if one is registered and also returns
            // true; only other failures return false.
            if (result.Status == ServiceStatus.InvalidToken)
            {
                DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();
                return true;
            }

            return false;
        }

        private HealthMessage Create(HealthReport healthReport)
        {
            var message = new HealthMessage();
            // Casts between two SicknessType enums by numeric value, so their members must share
            // underlying values.
            message.SetSicknessType((Code.Health.Common.SicknessType)healthReport.SicknessType);
            return message;
        }

        private HealthReport GetOpenHealthReport(HealthReportResponse response)
        {
            var reports = Create(response.entries);
            // Reports keep the server's order, so when several are open the first one wins.
            foreach (var healthReport in reports)
            {
                if (!healthReport.RecoveryDateTime.HasValue)
                {
                    return healthReport;
                }
            }

            return null;
        }

        /// <summary>
        /// This is an explicit interface implementation, reachable only through an IHealthService
        /// reference.
        /// </summary>
        async Task<HealthMessage> IHealthService.GetHealthMessageAsync()
        {
            return await HealthRepository.GetMessageAsync();
        }

        public async Task GetHealthReports(Func<List<HealthReport>, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecutePostAsync<HealthReportResponse>(HealthReportResource);

            if (result.Status == ServiceStatus.Success)
            {
                // Every entry becomes a report with no filtering, so open and closed reports all
                // reach onSuccess.
                await onSuccess(Create(result.Data.entries));
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        async Task IHealthService.ReportBetter(BetterData betterData, Func<ReportBetterResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new ReportBetterRequest
            {
                betterDay = FormatAsDate(betterData.BetterDay),
                betterTime = betterData.BetterTime
            };

            var result = await MobileApiService.ExecutePostAsync<ReportBetterResponse>(HealthReportBetterResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                // Maps the response text to a ReportBetterResult by description, passing Error as
                // the default.
                var status = result.Data.result.ToEnumFromDescription(ReportBetterResult.Error);
                if (status == ReportBetterResult.Success)
                {
                    // Only a confirmed recovery clears the store; onSuccess still receives every
                    // other result.
                    await HealthRepository.DeleteAllAsync();
                }

                await onSuccess(status);
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        private string FormatAsDate(DateTime dateTime) => dateTime.Convert(HealthDateFormat);

        /// <summary>
        /// A null input stays null, so an optional date that is absent is sent as null rather than
        /// formatted.
        /// </summary>
        private string FormatAsDate(DateTime? dateTime) => dateTime == null ? null : FormatAsDate(dateTime.Value);

        async Task IHealthService.ReportSick(SickData sickData, Func<ReportSickResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new ReportSickRequest
            {
                expectedRecoveryDate = FormatAsDate(sickData.ExpectedRecoveryDate),
                firstSicknessDay = FormatAsDate(sickData.FirstSicknessDay),
                firstSicknessTime = sickData.FirstSicknessTime,
                sicknessType = sickData.SicknessType.GetDescriptionFromEnumValue(),
                phoneNumber = sickData.PhoneNumber
            };

            var result = await MobileApiService.ExecutePostAsync<ReportSickResponse>(HealthReportSickResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                var status = result.Data.result.ToEnumFromDescription(ReportSickResult.Error);
                // Only an accepted report stores a message locally; the next foreground sync then
                // inserts or deletes based on server data.
                if (status == ReportSickResult.Success)
                {
                    var healthMessage = new HealthMessage();
                    healthMessage.SetSicknessType((Code.Health.Common.SicknessType)sickData.SicknessType);

                    await HealthRepository.InsertNewAsync(healthMessage);
                }

                await onSuccess(status);
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        private List<HealthReport> Create(List<HealthEntryJson> entries)
        {
            var reports = new List<HealthReport>();

            foreach (var entry in entries)
            {
                reports.Add(Create(entry));
            }

            return reports;
        }

        private HealthReport Create(HealthEntryJson entry)
        {
            var report = new HealthReport();
            // Sickness is passed as the default for the description lookup.
            var sicknessType = entry.sicknessType.ToEnumFromDescription(SicknessType.Sickness);

            // The first sickness date is parsed with date and time, the expected recovery date
            // with date only, and the recovery date with date and time.
            report.ReportDateTime = entry.firstSicknessDate.Convert(HealthDateTimeFormat);
            report.SicknessType = sicknessType;

            if (!string.IsNullOrEmpty(entry.expectedRecoveryDate))
                report.ExpectedRecoveryDateTime = entry.expectedRecoveryDate.Convert(HealthDateFormat);

            // A null or empty recovery date leaves RecoveryDateTime unset, and that is what marks
            // a report as open.
            if (!string.IsNullOrEmpty(entry.recoveryDate))
                report.RecoveryDateTime = entry.recoveryDate.Convert(HealthDateTimeFormat);

            return report;
        }
    }
}
