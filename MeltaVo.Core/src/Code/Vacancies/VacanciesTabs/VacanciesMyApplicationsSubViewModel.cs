/*
 * Shows the signed-in user's job applications in a vacancies tab and routes taps to detail
 * screens. The first time the tab appears after Initialize, it loads in the background. Anonymous
 * users get the empty view at once. Everyone else gets the list through IVacancyService, whose
 * success and error callbacks update the bound collection, the empty-view text and the refresh
 * flag. Tapping an application passes both the vacancy and the application as JSON to the detail
 * screen, and a motivation tap opens its own screen. Vacancies scrolled into view are reported to
 * analytics once per id, and the empty-view button switches to the results tab.
 */
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using System.Threading.Tasks;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Code.Common.Services.Text;
using System.Collections;
using System.Collections.Generic;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using System;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MvvmCross.Base;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Model;
using MeltaVo.Core.Services;
using MvvmCross.Presenters.Hints;
using MeltaVo.Core.Code.Vacancies.VacanciesSavedVacancies;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;

namespace MeltaVo.Core.Code.Vacancies.VacanciesTabs
{
    public class VacanciesMyApplicationsSubViewModel : BaseTabViewModel
    {
        #region Fields

        private readonly IVacancyService _vacancyService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IMvxJsonConverter _jsonConverter;
        private readonly IUserService _userService;
        private bool _isRefreshing;
        private string _emptyViewMessageText;
        private bool _enableEmptyView;
        /// <summary>
        /// Ids already sent in a list-view analytics event; kept for the life of the view model, so
        /// scrolling back over an item never reports it again.
        /// </summary>
        private readonly List<string> _viewedVacancies = new List<string>();

        #endregion

        #region Properties

        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesMyApplications;
        /// <summary>
        /// Re-formatted through TextService on every read; used in the constructor and again after
        /// a successful load, to put back the default text after an error message replaced it.
        /// </summary>
        private string _noVacanciesEmptyViewText => TextService.Format(Messages.Messages.vacancies_myapplications_emptyview_explanation_label, TextType.Label);
        public string EmptyViewButtonText => TextService.Format(Messages.Messages.vacancies_myapplications_emptyview_button_action, TextType.Action);
        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(ExecuteRefreshCommandAsync);
        public IMvxAsyncCommand<IList> VacancyItemsViewedCommand => new MvxAsyncCommand<IList>(ExecuteVacancyItemsViewedCommand);
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }
        public string EmptyViewMessageText
        {
            get => _emptyViewMessageText;
            private set => SetProperty(ref _emptyViewMessageText, value);
        }
        public MvxObservableCollection<JobApplication> JobApplications { get; } = new MvxObservableCollection<JobApplication>();
        public IMvxAsyncCommand LoadDataCommand => new MvxAsyncCommand(ExecuteLoadDataCommandAsync);
        public IMvxAsyncCommand<JobApplication> JobApplicationClickCommand => new MvxAsyncCommand<JobApplication>(ExecuteJobApplicationClickCommandAsync);
        public IMvxAsyncCommand<JobApplication> ViewMotivationCommand => new MvxAsyncCommand<JobApplication>(ExecuteViewMotivationCommandCommandAsync);
        public IMvxAsyncCommand EmptyViewClickedCommand => new MvxAsyncCommand(ExecuteEmptyViewClickedCommandAsync);
        public bool ReloadedFromBundle { get; set; }
        /// <summary>
        /// Starts true and is set true again in Initialize; TabAppeared clears it before loading,
        /// so later appearances of the tab do not reload.
        /// </summary>
        private bool _shouldInitialize = true;
        /// <summary>
        /// Indicates whether EmptyLayout should be visible
        /// </summary>
        public bool EnableEmptyView
        {
            get
            {
                return _enableEmptyView;
            }
            set
            {
                _enableEmptyView = value;
                RaisePropertyChanged(() => EnableEmptyView);
            }
        }
        #endregion

        #region IBaseTabWithScreenAnalyticsViewModel implementation

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #endregion

        #region Constructor

        public VacanciesMyApplicationsSubViewModel(IVacancyService vacancyService, IServiceErrorHandlingService serviceErrorHandlingService,
            IMvxJsonConverter jsonConverter, IUserService userService)
        {
            _vacancyService = vacancyService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _jsonConverter = jsonConverter;
            _userService = userService;
            EmptyViewMessageText = _noVacanciesEmptyViewText;
        }

        #endregion

        #region Lifecycle

        public override async Task Initialize()
        {
            await base.Initialize();
            _shouldInitialize = true;
        }

        public override void TabAppeared()
        {
            base.TabAppeared();
            // The flag check, the spinner flag and the load all run on a thread-pool thread, so
            // TabAppeared returns without waiting for the service.
            Task.Run(async () =>
            {
                if (_shouldInitialize)
                {
                    _shouldInitialize = false;
                    IsRefreshing = true;
                    await ExecuteLoadDataCommandAsync();
                }
            });
        }

        #endregion

        #region Commands

        private async Task ExecuteJobApplicationClickCommandAsync(JobApplication jobApplication)
        {
            // An application without a VacancyItem is ignored: no analytics and no navigation.
            if (jobApplication.VacancyItem != null)
            {
                // Fix the apply state, as the VacancyItem state may not be valid
                jobApplication.VacancyItem.Expired = false;
                // The vacancy goes as NavigationInfo and the whole application as
                // JobApplicationJson, with ShouldLoadVacancy false and this tab's analytics name
                // as the source list.
                string vacancyItemJsonData = _jsonConverter.SerializeObject(jobApplication.VacancyItem);
                string jobApplicationJsonData = _jsonConverter.SerializeObject(jobApplication);

                var navigationParameter = new VacanciesDetailNavigationParameter
                {
                    NavigationInfo = vacancyItemJsonData,
                    JobApplicationJson = jobApplicationJsonData,
                    ShouldLoadVacancy = false,
                    SourceListName = AnalyticsComponentName
                };

                // The select-item event is sent before the navigation is awaited.
                SendAnalytics(AnalyticsEvents.event_select_item, jobApplication.VacancyItem.GetEcommmerceForVacancy());
                await NavigationService.Navigate<VacanciesDetailViewModel, VacanciesDetailNavigationParameter>(navigationParameter);
            }
        }
        private async Task ExecuteViewMotivationCommandCommandAsync(JobApplication jobApplication)
        {
            // A null or empty motivation makes the tap do nothing.
            if (!string.IsNullOrEmpty(jobApplication.Motivation))
            {
                await NavigationService.Navigate<Vacancies.VacanciesMyApplicationsMotivation.VacanciesMyApplicationsMotivationViewModel, JobApplication>(
                    jobApplication);
            }
        }
        private async Task ExecuteLoadDataCommandAsync()
        {
            await LoadDataAsync();
        }
        private async Task LoadDataAsync()
        {
            // For anonymous users the service is never called; the empty view and the stopped
            // spinner are set directly.
            if (_userService.IsLoggedInAnonymous())
            {
                EnableEmptyView = true;
                IsRefreshing = false;
            }
            else
            {
                // Results arrive only through the two callbacks; this await does not itself touch
                // the collection or the flags.
                await _vacancyService.GetMyApplicationsAsync(OnGetMyApplicationsSuccess, OnGetMyApplicationsError);
            }
        }
        private async Task ExecuteEmptyViewClickedCommandAsync()
        {
            // Go to Results tab
            await NavigationService.ChangePresentation(new MvxPagePresentationHint(
                typeof(VacanciesResultSubViewModel)));
        }
        private async Task ExecuteRefreshCommandAsync()
        {
            await ExecuteLoadDataCommandAsync();
        }
        private Task ExecuteVacancyItemsViewedCommand(IList vacancyItems)
        {
            // A null or empty batch sends nothing.
            if (vacancyItems == null || vacancyItems.Count < 1)
                return Task.CompletedTask;
            var ecommercedVacancies = new List<Dictionary<string, object>>();
            foreach (var vacancyItemEntry in vacancyItems)
            {
                // Entries that are not VacancyItem instances are skipped without error.
                var vacancyItem = vacancyItemEntry as VacancyItem;
                if (vacancyItem != null)
                {
                    // Example: a first batch with ids A and B reports two items; a later batch
                    // with B and C reports only C.
                    if (!_viewedVacancies.Contains(vacancyItem.Id))
                    {
                        _viewedVacancies.Add(vacancyItem.Id);
                        ecommercedVacancies.Add(vacancyItem.GetEcommmerceForVacancy());
                    }
                }
            }

            // The event is sent only if at least one new id was found; the list id is the tab
            // title with spaces turned into underscores.
            if (ecommercedVacancies.Count > 0)
                SendAnalytics(AnalyticsEvents.event_view_item_list, new Dictionary<string, object>()
                {
                    { AnalyticsEvents.parameter_item_list_id, Messages.Messages.vacancies_myapplications_tab_title.Replace(" ", "_") },
                    { AnalyticsEvents.parameter_item_list_name, Messages.Messages.vacancies_myapplications_tab_title },
                    { AnalyticsEvents.parameter_items, ecommercedVacancies }
                });
            return Task.CompletedTask;
        }

        #endregion

        #region Private service methods

        private async Task OnGetMyApplicationsSuccess(List<JobApplication> jobApplications)
        {
            // Runs the updates on the main thread, because this callback can be reached from the
            // Task.Run started in TabAppeared and these members are bound to the view.
            await InvokeOnMainThreadAsync(() =>
            {
                // Restores the default text in case an earlier error replaced it.
                EmptyViewMessageText = _noVacanciesEmptyViewText;
                // ReplaceWith swaps the whole contents rather than merging with the previous list.
                JobApplications.ReplaceWith(jobApplications);
                // Set after every successful load; the item count is not checked here.
                EnableEmptyView = true;
                IsRefreshing = false;
            });
        }
        private async Task OnGetMyApplicationsError(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                // The error handler is awaited before the spinner flag is cleared.
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IVacancyService.GetMyApplicationsAsync));
                IsRefreshing = false;
            });
            // The error text and the empty-view flag are set after the main-thread block has
            // completed.
            EmptyViewMessageText = _serviceErrorHandlingService.GetMessageForServiceError(serviceStatus);
            EnableEmptyView = true;
        }


        #endregion
    }
}
