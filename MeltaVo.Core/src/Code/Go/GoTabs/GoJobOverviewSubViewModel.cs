/*
 * Fetches the JobOverview list of jobs through the Go service and keeps the shown jobs current
 * between fetches. First load, refresh and a tap on the empty view each call GetJobsAsync with
 * GoJobType.JobOverview and pass success and error callbacks. Load and empty-view taps use the
 * load callbacks, while refresh uses the refresh ones. OnTimerElapsed then removes expired jobs or
 * updates their countdown text on the main thread.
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
using System.Linq;
using MvvmCross.Base;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;

using MeltaVo.Core.Code.Go;

using System.Timers;

namespace MeltaVo.Core.Code.Go.GoTabs
{
    public class GoJobOverviewSubViewModel : BaseGoTabSubViewModel
    {
        public static string AnalyticsComponentName = MeltaVo.Core.Code.Common.ScreenAnalytics.JobOverview;
        protected override string NoJobsEmptyViewText => TextService.Format(MeltaVo.Core.Messages.Messages.go_overview_emptyview_label, TextType.Label);

        public GoJobOverviewSubViewModel(IGoService goService, IMvxMessenger messenger, IServiceErrorHandlingService serviceErrorHandlingService, IMvxMainThreadAsyncDispatcher mainThreadAsyncDispatcher, ITemporaryDataService temporaryDataService, IOnboardingService onboardingService) :
            base(goService, messenger, serviceErrorHandlingService, mainThreadAsyncDispatcher, temporaryDataService, onboardingService)
        { }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;


        /// <summary>
        /// Tapping the empty view repeats the first load with the same callbacks, so the
        /// placeholder acts as a retry.
        /// </summary>
        protected override async Task ExecuteEmptyViewClickedCommandAsync()
        {
            await GoService.GetJobsAsync(GoJobType.JobOverview, OnLoadJobsSuccess, OnLoadJobsErrorAsync);
        }

        protected override async Task ExecuteLoadDataCommandAsync()
        {
            await GoService.GetJobsAsync(GoJobType.JobOverview, OnLoadJobsSuccess, OnLoadJobsErrorAsync);
        }

        /// <summary>
        /// Refresh differs from load only in its callbacks, which lets the base class handle a
        /// refreshed result apart from a first load.
        /// </summary>
        protected override async Task ExecuteRefreshDataCommandAsync()
        {
            await GoService.GetJobsAsync(GoJobType.JobOverview, OnRefreshJobsSuccess, OnRefreshJobsErrorAsync);
        }

        public void OnTimerElapsed()
        {
            // The body is queued to the main thread, so the job collection is only changed there,
            // whatever thread calls this method.
            this.InvokeOnMainThread(() =>
            {
                if (GoJobs != null)
                {
                    // ToList takes a snapshot of the expired jobs first, because removing items
                    // while the Where query over GoJobs is still enumerating would change the
                    // collection during iteration.
                    var expiredJobs = GoJobs.Where(x => x.IsExpired).ToList();

                    // Removal and text updates never happen in the same tick: with three jobs of
                    // which one has expired, only that one is removed, and the other two keep
                    // their old timer text until the next call.
                    if (expiredJobs.Count > 0)
                    {
                        GoJobs.RemoveItems(expiredJobs);
                    }
                    else
                    {
                        foreach (var job in GoJobs)
                        {
                            job.UpdateTimerText();
                        }
                    }
                }
            });
        }
        protected virtual Task OnLoadJobsSuccess(GetJobsResult result) => OnLoadJobsSuccess(result, GoJobType.JobOverview);


    }
}
