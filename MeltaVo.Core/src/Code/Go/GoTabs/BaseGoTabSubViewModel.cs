/*
 * Keeps the job list, refresh flag and empty-view text of a Go tab. They are filled from results
 * the subclass's service call hands back through the protected callbacks. A successful load
 * replaces the whole list on the main thread and publishes the onboarding status. A failed one
 * only resets the refresh state and passes the status to the shared error handling. Refresh runs
 * through RefreshAsyncCommand, which also fires on every GoJobAppliedMessage; this view model both
 * subscribes to that message and publishes it.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Go.GoDetail;
using MeltaVo.Core.Code.Go.Messages;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Services;
using MeltaVo.Core.ViewModels.Go;

namespace MeltaVo.Core.Code.Go.GoTabs
{
    /// <summary>
    /// Shared job list of the two Go tabs. The subclasses pick the list (job overview or my jobs)
    /// through the Execute*CommandAsync overrides and pass the load and refresh callbacks below to
    /// IGoService.GetJobsAsync. Every loaded result also tells the tab bar the onboarding state
    /// through an OnboardingRequestStatusMessage.
    /// </summary>
    public abstract class BaseGoTabSubViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Read and then cleared when a tab appears, so one stored flag leads to exactly one
        /// GoJobAppliedMessage.
        /// </summary>
        private const string StorageKeyAppliedToJob = "StorageKeyAppliedToJob";

        private readonly IMvxMessenger _messenger;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IMvxMainThreadAsyncDispatcher _mainThreadAsyncDispatcher;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IOnboardingService _onboardingService;
        /// <summary>
        /// The constructor's subscription refreshes this tab on every GoJobAppliedMessage,
        /// including ones this tab publishes itself. MvvmCross messenger subscriptions are weak by
        /// default, so holding the token here keeps the subscription alive as long as the view
        /// model.
        /// </summary>
        private readonly MvxSubscriptionToken _jobAppliedToken;

        private bool _isRefreshing;
        private string _emptyViewMessageText;
        private MvxNotifyTask _loadingTask;
        /// <summary>
        /// True until the first TabAppeared, which does the initial load instead of checking the
        /// applied-job flag.
        /// </summary>
        private bool _shouldInitialize = true;

        protected IGoService GoService { get; }

        protected abstract string NoJobsEmptyViewText { get; }

        protected BaseGoTabSubViewModel(IGoService goService, IMvxMessenger messenger, IServiceErrorHandlingService serviceErrorHandlingService, IMvxMainThreadAsyncDispatcher mainThreadAsyncDispatcher, ITemporaryDataService temporaryDataService, IOnboardingService onboardingService)
        {
            GoService = goService;
            _messenger = messenger;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _mainThreadAsyncDispatcher = mainThreadAsyncDispatcher;
            _temporaryDataService = temporaryDataService;
            _onboardingService = onboardingService;
            _jobAppliedToken = messenger?.Subscribe<GoJobAppliedMessage>(_ => RefreshAsyncCommand.ExecuteAsync());
        }

        public MvxObservableCollection<GoJob> GoJobs { get; } = new MvxObservableCollection<GoJob>();

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public string EmptyViewMessageText
        {
            get => _emptyViewMessageText;
            set => SetProperty(ref _emptyViewMessageText, value);
        }

        public string EmptyViewImageResource => "logo_go";

        public MvxNotifyTask LoadingTask
        {
            get => _loadingTask;
            private set => SetProperty(ref _loadingTask, value);
        }

        /// <summary>
        /// Set by the view so the view model can scroll the list back to the top after a refresh.
        /// </summary>
        public Action ActionScrollToTop { get; set; }

        public IMvxAsyncCommand LoadDataCommand => new MvxAsyncCommand(ExecuteLoadDataCommandAsync);

        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(ExecuteRefreshAsync);

        public IMvxAsyncCommand EmptyViewClickedCommand => new MvxAsyncCommand(ExecuteEmptyViewClickedCommandAsync);

        public IMvxAsyncCommand<GoJob> ItemClickCommand => new MvxAsyncCommand<GoJob>(ExecuteItemClickCommandAsync);

        protected virtual Task ExecuteEmptyViewClickedCommandAsync() => Task.CompletedTask;

        protected abstract Task ExecuteLoadDataCommandAsync();

        protected abstract Task ExecuteRefreshDataCommandAsync();

        public override void TabAppeared()
        {
            base.TabAppeared();

            // The first appearance loads the list; a job applied to from the detail screen
            // refreshes both Go lists when one of them appears next.
            LoadingTask = MvxNotifyTask.Create(async () =>
            {
                if (_shouldInitialize)
                {
                    _shouldInitialize = false;
                    await ExecuteLoadDataCommandAsync();
                    return;
                }

                // The flag is stored as JSON text; a null or empty value means no application has
                // been recorded since it was last cleared.
                var appliedToJob = await _temporaryDataService.LoadSelection<string>(StorageKeyAppliedToJob);
                if (!string.IsNullOrEmpty(appliedToJob) && JsonConverter.DeserializeObject<bool>(appliedToJob))
                {
                    // Cleared before publishing, so a tab that appears later does not publish
                    // again; the single message refreshes every subscribed Go tab, this one
                    // included.
                    await _temporaryDataService.StoreSelection<string>(StorageKeyAppliedToJob, null);
                    _messenger?.Publish(new GoJobAppliedMessage(this));
                }
            });
        }

        protected Task OnLoadJobsSuccess(GetJobsResult result, GoJobType goJobType)
        {
            // The list and the bound properties are changed through the main-thread dispatcher, so
            // the callback may arrive on any thread.
            return _mainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                // A null result empties the list and publishes no onboarding status; the
                // empty-view text is set either way.
                GoJobs.ReplaceWith(result?.GoJobs ?? new System.Collections.Generic.List<GoJob>());
                EmptyViewMessageText = NoJobsEmptyViewText;
                IsRefreshing = false;

                if (result != null)
                {
                    // Maps the request type to the tab bar's flags: Requested sets requested,
                    // InProgress or Started sets in progress, and any other type clears both.
                    _messenger?.Publish(new OnboardingRequestStatusMessage(this,
                        result.NeedsOnboarding,
                        result.OnboardingRequest == OnboardingRequestType.Requested,
                        result.OnboardingRequest == OnboardingRequestType.InProgress || result.OnboardingRequest == OnboardingRequestType.Started));
                }

                return Task.CompletedTask;
            });
        }

        protected async Task OnLoadJobsErrorAsync(ServiceStatus status)
        {
            IsRefreshing = false;
            EmptyViewMessageText = NoJobsEmptyViewText;
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IGoService.GetJobsAsync));
        }

        protected async Task OnRefreshJobsSuccess(GetJobsResult result)
        {
            // The job type passed is taken from the first job currently in the list, or
            // JobOverview when the list is empty. After the list is replaced, the view is scrolled
            // to the top if it has set ActionScrollToTop.
            await OnLoadJobsSuccess(result, GoJobs.Count > 0 ? GoJobs[0].GoJobType : GoJobType.JobOverview);
            ActionScrollToTop?.Invoke();
        }

        protected Task OnRefreshJobsErrorAsync(ServiceStatus status) => OnLoadJobsErrorAsync(status);

        private async Task ExecuteRefreshAsync()
        {
            // IsRefreshing is set before the subclass refresh and reset after it; the success and
            // error callbacks reset it as well.
            IsRefreshing = true;
            await ExecuteRefreshDataCommandAsync();
            IsRefreshing = false;
        }

        private Task ExecuteItemClickCommandAsync(GoJob job)
        {
            // A null item does nothing; otherwise only the request number and job type are passed,
            // and GoJob and MessageId are left unset.
            if (job == null)
            {
                return Task.CompletedTask;
            }

            return NavigationService.Navigate<GoDetailViewModel, GoDetailNavigationParameter>(new GoDetailNavigationParameter
            {
                RequestNumber = job.RequestNumber,
                GoJobType = job.GoJobType
            });
        }
    }
}
