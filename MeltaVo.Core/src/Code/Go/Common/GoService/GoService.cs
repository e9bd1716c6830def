/*
 * Wraps the job-related mobile API calls. Each IGoService method builds a request, posts or gets
 * it through IMobileApiService, and reports the outcome through the caller's callbacks instead of
 * a return value. On success the response is turned into a result, either by converting a
 * description string to an enum or through GoMapper; any other status goes to the failure callback
 * unchanged. Most methods catch exceptions from mapping and callbacks, log them, and report
 * ServiceStatus.Error. RequestOnboardingAsync has no such catch, and RegisterCallbackAsync only
 * logs. The methods are explicit interface implementations, so they can be called only through
 * IGoService.
 */
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Go;
using MeltaVo.Core.Services.Rest.Responses.Go;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Go.Common.GoService
{
    public class GoService : IGoService
    {
        /// <summary>
        /// Relative endpoint paths. _urlGetJob ends in a query parameter name, and GetJobAsync
        /// appends the request number to it directly.
        /// </summary>
        private const string _urlGetJobsJobOverview = "student/jobs/find";
        private const string _urlGetJobsMyJobs = "student/jobs/get";
        private const string _urlApplyToJob = "student/job/apply";
        private const string _urlApplyToJobsOfCluster = "student/job/applyToJobsOfCluster";
        private const string _urlGetJob = "student/job/get?requestNumber=";
        private const string _urlCallback = "student/registration/callback";
        private const string _urlRequestOnboarding = "student/onboarding/request";

        private readonly IMobileApiService _mobileApiService;

        public GoService(IMobileApiService mobileApiService)
        {
            _mobileApiService = mobileApiService;
        }

        /// <summary>
        /// A null job sends a null identifier rather than failing. The response string is converted
        /// to the enum with Error as the default value. Anything thrown by the conversion or either
        /// callback propagates to the caller, because there is no try block here.
        /// </summary>
        async Task IGoService.RequestOnboardingAsync(GoJob job, Func<OnboardingRequestResultType, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            GoRequestOnboardingRequest request = new GoRequestOnboardingRequest
            {
                jobIdentifier = job?.RequestNumber 
            };

            DataServiceResult<GoRequestOnboardingResponse> result =
                await _mobileApiService.ExecutePostAsync<GoRequestOnboardingResponse>(_urlRequestOnboarding, request);

            if (result.Status is ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.onboardingRequestResult.ToEnumFromDescription(OnboardingRequestResultType.Error));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Takes no callbacks, so the caller cannot observe the outcome; a non-success status only
        /// writes a trace.
        /// </summary>
        async Task IGoService.RegisterCallbackAsync()
        {
            GoCallbackRequest request = new GoCallbackRequest();

            DataServiceResult<GoCallbackResponse> result =
                await _mobileApiService.ExecutePostAsync<GoCallbackResponse>(_urlCallback, request);

            if (result.Status != ServiceStatus.Success)
            {
                LogTrace.TaggedTrace(nameof(GoService), $"Error occurred when register go callback.");
            }
        }

        /// <summary>
        /// job must not be null because it is read before any try block. It is handed back to both
        /// callbacks so the caller can match the answer to its job.
        /// </summary>
        async Task IGoService.ApplyToJobAsync(GoJob job, Func<GoJobApplyResult, GoJob, Task> onSuccessAsync, Func<ServiceStatus, GoJob, Task> onFailureAsync)
        {
            GoApplyJobRequest request = new GoApplyJobRequest
            {
                requestNumber = job.RequestNumber
            };

            DataServiceResult<GoApplyJobResponse> result =
                await _mobileApiService.ExecutePostAsync<GoApplyJobResponse>(_urlApplyToJob, request);

            // The try covers only the response handling and callbacks. If onFailureAsync throws in
            // the else branch, the catch calls it a second time with ServiceStatus.Error.
            try
            {
                if (result.Status is ServiceStatus.Success)
                {
                    await onSuccessAsync(result.Data.jobApplyResult.ToEnumFromDescription(
                        GoJobApplyResult.Error), job);
                }
                else
                {
                    await onFailureAsync(result.Status, job);
                }
            }
            catch(Exception e)
            {
                LogTrace.TaggedTrace(nameof(GoService), "Exception thrown in ApplyToJobAsync", e);

                await onFailureAsync(ServiceStatus.Error, job);
            }
        }

        /// <summary>
        /// All request numbers go in a single post, and GoMapper builds one combined result from
        /// the response.
        /// </summary>
        async Task IGoService.ApplyToJobsOfClusterAsync(List<string> requestNumbers, Func<GoJobClusterApplyResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            GoApplyJobsOfClusterRequest request = new GoApplyJobsOfClusterRequest
            {
                requestNumbers = requestNumbers
            };
            
            DataServiceResult<GoApplyJobsOfClusterResponse> result =
                await _mobileApiService.ExecutePostAsync<GoApplyJobsOfClusterResponse>(_urlApplyToJobsOfCluster, request);

            try
            {
                if (result.Status is ServiceStatus.Success)
                {
                    await onSuccessAsync(GoMapper.CreateJobClusterApplyResult(result.Data));
                }
                else
                {
                    await onFailureAsync(result.Status);
                }
            }
            catch (Exception e)
            {
                LogTrace.TaggedTrace(nameof(GoService), "Exception thrown in ApplyToJobsOfClusterAsync", e);

                await onFailureAsync(ServiceStatus.Error);
            }
        }

        /// <summary>
        /// Only the two listed job types are handled. Any other value leaves the switch with
        /// neither callback called.
        /// </summary>
        async Task IGoService.GetJobsAsync(GoJobType goJobType, Func<GetJobsResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            switch(goJobType)
            {
                case GoJobType.JobOverview:
                    await GetJobsForJobOverviewAsync(onSuccessAsync, onFailureAsync);
                    break;
                case GoJobType.MyJobs:
                    await GetJobsForMyJobsAsync(onSuccessAsync, onFailureAsync);
                    break;
            }
        }

        /// <summary>
        /// The job type does not change the request; it is passed to the mapper to shape the
        /// result.
        /// </summary>
        async Task IGoService.GetJobAsync(string requestNumber, GoJobType goJobType, Func<GetJobResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            DataServiceResult<GoJobResponse> result =
                await _mobileApiService.ExecuteGetAsync<GoJobResponse>(_urlGetJob + requestNumber);

            try
            {
                if(result.Status is ServiceStatus.Success)
                {
                    await onSuccessAsync(GoMapper.CreateGetJobResult(result.Data, goJobType));
                }
                else
                {
                    await onFailureAsync(result.Status);
                }
            }
            catch(Exception e)
            {
                LogTrace.TaggedTrace(nameof(GoService), "Exception thrown in GetJobAsync", e);

                await onFailureAsync(ServiceStatus.Error);
            }
        }

        /// <summary>
        /// Posts without a request body to the find endpoint and maps the response as a JobOverview
        /// list.
        /// </summary>
        private async Task GetJobsForJobOverviewAsync(Func<GetJobsResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            DataServiceResult<GoJobsResponse> result =
                await _mobileApiService.ExecutePostAsync<GoJobsResponse>(_urlGetJobsJobOverview);

            try
            {
                if (result.Status is ServiceStatus.Success)
                {
                    await onSuccessAsync(GoMapper.CreateGetJobsResult(result.Data, GoJobType.JobOverview));
                }
                else
                {
                    await onFailureAsync(result.Status);
                }
            }
            catch(Exception e)
            {
                LogTrace.TaggedTrace(nameof(GoService), "Exception thrown in GetJobsForJobOverviewAsync", e);

                await onFailureAsync(ServiceStatus.Error);
            }
        }

        /// <summary>
        /// Same flow as the overview method; only the endpoint and the job type given to the mapper
        /// differ.
        /// </summary>
        private async Task GetJobsForMyJobsAsync(Func<GetJobsResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            DataServiceResult<GoJobsResponse> result =
                await _mobileApiService.ExecutePostAsync<GoJobsResponse>(_urlGetJobsMyJobs);

            try
            {
                if (result.Status is ServiceStatus.Success)
                {
                    await onSuccess(GoMapper.CreateGetJobsResult(result.Data, GoJobType.MyJobs));
                }
                else
                {
                    await onFailure(result.Status);
                }
            }
            catch(Exception e)
            {
                LogTrace.TaggedTrace(nameof(GoService), "Exception thrown in GetJobsForMyJobsAsync", e);

                await onFailure(ServiceStatus.Error);
            }
        }
    }
}
