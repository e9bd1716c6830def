/*
 * Declares health report operations. Fetching the list, reporting sick and reporting better
 * deliver their outcome to an onSuccess or onFailure delegate, while GetHealthMessageAsync returns
 * its HealthMessage directly. The success handlers receive a result enum, which can itself name a
 * rejection such as an overlapping sickness.
 */
using MvvmCross.WeakSubscription;
using MeltaVo.Core.Code.Health.Common.Entities;
using MeltaVo.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Health.Common.HealthService
{
    public interface IHealthService
    {
        Task GetHealthReports(Func<List<HealthReport>, Task> onSuccess,
                              Func<ServiceStatus, Task> onFailure);

        Task ReportSick(SickData sickData,
                        Func<ReportSickResult, Task> onSuccess,
                        Func<ServiceStatus, Task> onFailure);

        Task ReportBetter(BetterData betterData,
                          Func<ReportBetterResult, Task> onSuccess,
                          Func<ServiceStatus, Task> onFailure);

        Task<HealthMessage> GetHealthMessageAsync();
    }
}
