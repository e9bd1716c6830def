/*
 * Fetches the MyJobs list of jobs through the Go service, following the same flow as the overview
 * tab but with GoJobType.MyJobs. Load and empty-view taps pass the load callbacks, and refresh
 * passes the refresh callbacks. The one-argument OnLoadJobsSuccess fixes the job type before it
 * hands results to the base class.
 */
using System;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Common;
using Newtonsoft.Json;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using RestSharp;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MvvmCross.Base;
using MeltaVo.Core.Services;

using MeltaVo.Core.Code.Go;


using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using Newtonsoft.Json.Linq;

namespace MeltaVo.Core.Code.Go.GoTabs
{
    /// <summary>
    /// Navigation parameter with no members, so it carries no data.
    /// </summary>
    public class GoMyJobsNavigationParameter { }

    public class GoMyJobsSubViewModel : BaseGoTabSubViewModel
    {
        public static string AnalyticsComponentName = MeltaVo.Core.Code.Common.ScreenAnalytics.MyJobs;
        protected override string NoJobsEmptyViewText => TextService.Format(MeltaVo.Core.Messages.Messages.go_myjobs_emptyview_label, TextType.Label);
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public GoMyJobsSubViewModel(IGoService goService, IMvxMessenger messenger, IServiceErrorHandlingService serviceErrorHandlingService, IMvxMainThreadAsyncDispatcher mainThreadAsyncDispatcher, ITemporaryDataService temporaryDataService, IOnboardingService onboardingService) :
            base(goService, messenger, serviceErrorHandlingService, mainThreadAsyncDispatcher, temporaryDataService, onboardingService)
        {}

        /// <summary>
        /// Passing the one-argument OnLoadJobsSuccess as the success callback means the job type
        /// travels with the callback rather than with the result.
        /// </summary>
        protected override async Task ExecuteLoadDataCommandAsync()
        {
            await GoService.GetJobsAsync(GoJobType.MyJobs, OnLoadJobsSuccess, OnLoadJobsErrorAsync);
        }

        protected override async Task ExecuteRefreshDataCommandAsync()
        {
            await GoService.GetJobsAsync(GoJobType.MyJobs, OnRefreshJobsSuccess, OnRefreshJobsErrorAsync);
        }

        /// <summary>
        /// A tap on the empty view repeats the first load with the same callbacks, acting as a
        /// retry.
        /// </summary>
        protected override async Task ExecuteEmptyViewClickedCommandAsync()
        {
            await GoService.GetJobsAsync(GoJobType.MyJobs, OnLoadJobsSuccess, OnLoadJobsErrorAsync);
        }

        /// <summary>
        /// Fixes the job type to MyJobs and forwards to the two-argument base overload; because it
        /// is virtual, a subclass can change how a loaded result is handled.
        /// </summary>
        protected virtual Task OnLoadJobsSuccess(GetJobsResult result) => OnLoadJobsSuccess(result, GoJobType.MyJobs);
    }
}
