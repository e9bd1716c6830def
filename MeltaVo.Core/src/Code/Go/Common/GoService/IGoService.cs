/*
 * Declares job operations whose results arrive through async success and failure delegates rather
 * than return values. Every call except RegisterCallbackAsync takes such a pair.
 */
using MeltaVo.Core.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Go.Common.GoService
{
    public interface IGoService
    {
        Task GetJobsAsync(GoJobType goJobType,
            Func<GetJobsResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetJobAsync(string requestNumber, GoJobType goJobType,
            Func<GetJobResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Both handlers receive the GoJob that was passed in, so one shared handler can tell which
        /// job a result belongs to.
        /// </summary>
        Task ApplyToJobAsync(GoJob job,
            Func<GoJobApplyResult, GoJob, Task> onSuccessAsync,
            Func<ServiceStatus, GoJob, Task> onFailureAsync);

        Task ApplyToJobsOfClusterAsync(List<string> requestNumbers,
            Func<GoJobClusterApplyResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task RegisterCallbackAsync();

        Task RequestOnboardingAsync(GoJob job,
            Func<OnboardingRequestResultType, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);
    }
}
