/*
 * Declares the health operations: fetching health reports, reporting sick and reporting better,
 * each answering through success and failure callbacks, plus reading a stored health message
 * returned directly as the Task result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Entities.Health;
using MeltaVo.Core.Model.Health;
using MeltaVo.Core.Model.Health.Enums;
using HealthMessage = MeltaVo.Core.Code.Health.Common.Entities.HealthMessage;

namespace MeltaVo.Core.Services
{
    public interface IHealthService
    {
        /// <summary>
        /// Results arrive through callbacks, not through the returned Task.
        /// </summary>
        Task GetHealthReports(Func<List<HealthReport>, Task> onSuccess, Func<ServiceStatus, Task> onFailure);
        Task ReportSick(SickData sickData, Func<ReportSickResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);
        /// <summary>
        /// Mirrors ReportSick for recovery: BetterData goes in and a ReportBetterResult comes back
        /// through onSuccess.
        /// </summary>
        Task ReportBetter(BetterData betterData, Func<ReportBetterResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// Returns the stored HealthMessage.
        /// </summary>
        Task<HealthMessage> GetHealthMessageAsync();
    }
}
