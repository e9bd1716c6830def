/*
 * Shows a paged list of vacancy search results inside a tab and keeps it in step with search
 * criteria that other screens leave in temporary storage. A full load starts from TabAppeared or a
 * refresh. It takes its request from a stored query string, from the stored current criteria, or
 * from a default request of 20 items. The vacancy service then calls back OnSearchSuccess or
 * OnSearchError, which update the bound collection on the main thread. Load-more appends further
 * pages, using the current item count as the offset. _vacancyNavigationInfo holds the current
 * request and result, and it is shared by loading, paging, the refined-filter navigation and
 * bundle save/restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesSavedVacanciesStatusService;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Vacancies.VacanciesRefinedSearch;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Vacancies.VacanciesTabs
{
    public class VacanciesResultSubViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Page size for each request. It is also the threshold below which load-more is skipped,
        /// because a first page with fewer items cannot have a next page.
        /// </summary>
        public const int DefaultSearchSize = 20;
        public const string StorageKeyCurrentVacancyNavigationInfo = "StorageKeyCurrentVacancyNavigationInfo";
        /// <summary>
        /// Temporary-storage key for a query string. When this key holds a non-empty value, a full
        /// load converts that string into the search instead of using stored criteria.
        /// </summary>
        public const string StorageKeyOpenVacancyOverviewWithFilters = "OpenVacancyOverviewWithFilters";
        
        private readonly IVacancyService _vacancyService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly ISavedVacanciesStatusService _savedVacanciesStatusService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Total hit count from the last result. It is passed as ResultsCount when opening the
        /// refined filter page.
        /// </summary>
        private int _numberOfVacancies;
        private string _emptyViewMessageText;
        private MvxNotifyTask _loadVacancyDetailTask;
        private MvxNotifyTask _loadingMoreTask;
        private bool _isRefreshing;
        private bool _emptyViewEnabled;
        private bool _enableLoadMore;
        private bool _isLoadingMore;

        /// <summary>
        /// Ids already reported in view-item analytics. Nothing in this class clears it, so each
        /// vacancy is reported at most once per view model instance, even across refreshes.
        /// </summary>
        private readonly List<string> _viewedVacancies = new List<string>();

        /// <summary>
        /// Starts true so the first TabAppeared runs a full load. It is cleared when state comes
        /// from a bundle or once that load has begun.
        /// </summary>
        private bool _shouldInitialize = true;
        /// <summary>
        /// Current search request plus its last result. It stays null until a load creates it, and
        /// it is saved to and restored from the bundle.
        /// </summary>
        private VacancyNavigationInfo _vacancyNavigationInfo;

        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesResult;

        private string _noVacanciesEmptyViewText => TextService.Format(Messages.Messages.vacancies_resultpage_emptyview_message_label, TextType.Label);
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string EmptyViewButtonText =>
            TextService.Format(Messages.Messages.vacancies_resultpage_emptyview_button_action, TextType.Action);

        public string EmptyViewLoadingText =>
            TextService.Format(Messages.Messages.vacancies_resultpage_emptyview_loading_label, TextType.Label);

        public MvxObservableCollection<VacancyItem> VacancyItems { get; } = new MvxObservableCollection<VacancyItem>();

        /// <summary>
        /// Each command property builds a new command instance on every read, so a binding keeps
        /// whichever instance it read.
        /// </summary>
        public IMvxAsyncCommand<VacancyItem> VacancySavedCommand
            => new MvxAsyncCommand<VacancyItem>(ExecuteVacancySavedCommandAsync);

        public IMvxAsyncCommand<IList> VacancyItemsViewedCommand => new MvxAsyncCommand<IList>(async args =>
        {
            await ExecuteVacancyItemsViewedCommand(args);
            await Task.CompletedTask;
        });

        public IMvxAsyncCommand FilterCommand => new MvxAsyncCommand(ExecuteFilterCommandAsync);

        /// <summary>
        /// Wraps the navigation in an MvxNotifyTask and returns at once, so the command finishes
        /// before navigation does; the view can bind to LoadVacancyDetailTask for its progress and
        /// errors.
        /// </summary>
        public IMvxAsyncCommand<VacancyItem> VacancyItemClickCommand => new MvxAsyncCommand<VacancyItem>(async item =>
        {
            LoadVacancyDetailTask = MvxNotifyTask.Create(ExecuteVacancyItemClickCommandAsync(item));
            await Task.CompletedTask;
        });
        
        public IMvxAsyncCommand LoadDataCommand => new MvxAsyncCommand(ExecuteLoadDataCommandAsync);

        public IMvxAsyncCommand EmptyViewClickedCommand => new MvxAsyncCommand(ExecuteEmptyViewClickedCommandAsync);

        /// <summary>
        /// Stores the running page load in LoadingMoreTask so the view can bind to its state while
        /// the command itself returns.
        /// </summary>
        public IMvxAsyncCommand LoadMoreCommand =>
            MileFen.Core.Utils.MvxUtils.CreateAsyncCommand(() =>
                LoadingMoreTask = MvxNotifyTask.Create(() => ExecuteLoadMoreAsync()));

        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(ExecuteRefreshCommandAsync);

        /// <summary>
        /// Set by the view. It is invoked after the list is replaced, and the null-conditional
        /// calls make it optional.
        /// </summary>
        public Action ActionScrollToTop;

        public string EmptyViewMessageText
        {
            get => _emptyViewMessageText;
            private set => SetProperty(ref _emptyViewMessageText, value);
        }

        public MvxNotifyTask LoadVacancyDetailTask
        {
            get => _loadVacancyDetailTask;
            private set => SetProperty(ref _loadVacancyDetailTask, value);
        }

        public MvxNotifyTask LoadingMoreTask
        {
            get => _loadingMoreTask;
            private set => SetProperty(ref _loadingMoreTask, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            // Unlike the SetProperty-based properties, this setter raises a change notification on
            // every assignment, even when the value is unchanged.
            set
            {
                _isRefreshing = value;
                
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public bool EmptyViewEnabled
        {
            get
            {
                return _emptyViewEnabled;
            }

            set
            {
                _emptyViewEnabled = value;
                RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }

        public bool EnableLoadMore
        {
            get
            {
                return _enableLoadMore;
            }

            set
            {
                _enableLoadMore = value;
                RaisePropertyChanged(() => EnableLoadMore);
            }
        }

        /// <summary>
        /// Set by ReloadFromBundle. Initialize reads it to decide whether the tab still needs its
        /// first load.
        /// </summary>
        public bool ReloadedFromBundle { get; set; }

        public VacanciesResultSubViewModel(IVacancyService vacancyService, 
            IServiceErrorHandlingService serviceErrorHandlingService, ITemporaryDataService temporaryDataService,
            IDeviceInfoService deviceInfoService,
            ISavedVacanciesStatusService savedVacanciesStatusService, 
            IMvxMessenger messenger)
        {
            _vacancyService = vacancyService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _temporaryDataService = temporaryDataService;
            _deviceInfoService = deviceInfoService;
            _savedVacanciesStatusService = savedVacanciesStatusService;
            _messenger = messenger;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            if (!ReloadedFromBundle)
            {
                // Default to perform a load data action when loading this view first time. This if-check is necessary because
                // RefinedFilterCommand also causes this method, and we do not want to re-load data at that case becuase we need to add
                // additional search filters to the search result already stored in previous view.
                _shouldInitialize = true;
            }
            else
            {
                _shouldInitialize = false;
            }
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // iOS reapplies stored criteria while the view is appearing, and Android does the same
            // in ViewAppeared, so each platform runs it once per appearance.
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
            {
                await LoadSearchFilterAndSearchResult();
            }
        }

        public override void TabAppeared()
        {
            base.TabAppeared();

            // Points the main screen's second right image button at this tab's filter command each
            // time the tab is shown.
            _messenger.Publish(new MainViewModelChangeSecondRightImageButtonClickCommand(this, FilterCommand));

             // The load runs on a thread-pool task, so TabAppeared returns without waiting for it.
             // The result callbacks marshal collection changes back to the main thread.
             Task.Run(async () =>
             {
                if (_shouldInitialize)
                {
                    // Cleared before the first await, so a tab appearing again while the load is
                    // running takes the else branch instead of starting a second load.
                    _shouldInitialize = false;
                    IsRefreshing = true;
                    await ExecuteLoadDataCommandAsync();
                }
                else
                {
                    //Refresh savedstatus for vacancyitems
                    _savedVacanciesStatusService.UpdateSavedStatusForVacancies(VacancyItems);
                    //Set emptyview to be visible
                    EmptyViewEnabled = true;
                }
            });
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                await LoadSearchFilterAndSearchResult();
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Items and navigation info are stored so a recreated view model can show the same
            // list without a new request.
            SaveStateToBundle(bundle, nameof(VacancyItems), VacancyItems);
            SaveStateToBundle(bundle, nameof(_vacancyNavigationInfo), _vacancyNavigationInfo);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            ReloadedFromBundle = true;

            // Avoid necesseraly initializing as we've got the data stored in the bundle.
            _shouldInitialize = false;

            // Restores into the existing collection instance, which the view binds to, rather than
            // replacing it.
            ReloadFromBundle<VacancyItem>(state, nameof(VacancyItems), VacancyItems);
            _vacancyNavigationInfo = ReloadFromBundle(state, nameof(_vacancyNavigationInfo), _vacancyNavigationInfo);
        }

        /// <summary>
        /// Chooses the request for a full load. A stored query string takes priority and is
        /// converted by the service, which then continues in OnConvertQueryStringSuccess or
        /// OnConvertQueryStringError. Otherwise the stored current criteria, the existing request
        /// or a default request of 20 items is used, starting at offset 0.
        /// </summary>
        private async Task ExecuteLoadDataCommandAsync()
        {
            var urlVacancyOverviewWithFilters = await _temporaryDataService.LoadSelection<string>(StorageKeyOpenVacancyOverviewWithFilters);

            if (!string.IsNullOrEmpty(urlVacancyOverviewWithFilters))
            {
                await _vacancyService.ConvertQueryStringAsync(urlVacancyOverviewWithFilters, OnConvertQueryStringSuccess, OnConvertQueryStringError);
            }
            else
            {
                //Load latest search criteria from temporary data storage
                var latestVacancyInfo = await _temporaryDataService.LoadSelection<VacancyNavigationInfo>("VacanciesCurrentSearchCriteria");
                if(latestVacancyInfo != null)
                {
                    // When nothing is stored, the previous request is kept, so a refresh repeats
                    // the last search.
                    _vacancyNavigationInfo = latestVacancyInfo;
                }

                //If no data found, use empty search
                if (_vacancyNavigationInfo == null)
                {
                    _vacancyNavigationInfo = new VacancyNavigationInfo
                    {
                        SearchRequest = new VacancySearch
                        {
                            From = 0,
                            Size = DefaultSearchSize,
                        }
                    };
                }
                else
                {
                    // Resets the offset that load-more may have advanced. For example, after two
                    // extra pages From is 40, and without this reset a refresh would fetch from
                    // item 40.
                    _vacancyNavigationInfo.SearchRequest.From = 0;
                }

                // In case we're navigating back from refined search result view, we want to reload the tags filtered from refined search result view.
                await LoadSearchFilterAndSearchResult();
                // Reset again because LoadSearchFilterAndSearchResult may have swapped in a
                // different request object whose From is not 0.
                _vacancyNavigationInfo.SearchRequest.From = 0;

                await _vacancyService.SearchVacanciesAsync(_vacancyNavigationInfo.SearchRequest,
                    OnSearchSuccess, OnSearchError);
            }
        }

        /// <summary>
        /// A null conversion result falls back to the default request, and stored refined criteria
        /// may then replace it. A non-null result is used as converted, with its own From and Size,
        /// and stored criteria are not applied.
        /// </summary>
        private async Task OnConvertQueryStringSuccess(VacancySearch vacancySearch)
        {
            if (vacancySearch == null)
            {
                _vacancyNavigationInfo = new VacancyNavigationInfo
                {
                    SearchRequest = new VacancySearch
                    {
                        From = 0,
                        Size = DefaultSearchSize,
                    }
                };

                // In case we're navigating back from refined search result view, we want to reload the tags filtered from refined search result view.
                await LoadSearchFilterAndSearchResult();
                await _vacancyService.SearchVacanciesAsync(_vacancyNavigationInfo.SearchRequest, OnSearchSuccess, OnSearchError);
            }
            else
            {
                _vacancyNavigationInfo = new VacancyNavigationInfo
                {
                    SearchRequest = vacancySearch
                };

                await _vacancyService.SearchVacanciesAsync(_vacancyNavigationInfo.SearchRequest, OnSearchSuccess, OnSearchError);
            }
        }

        /// <summary>
        /// Reports the conversion failure, then still searches with the default request so the tab
        /// is not left empty without a reason.
        /// </summary>
        private async Task OnConvertQueryStringError(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IVacancyService.ConvertQueryStringAsync));

            _vacancyNavigationInfo = new VacancyNavigationInfo
            {
                SearchRequest = new VacancySearch
                {
                    From = 0,
                    Size = DefaultSearchSize,
                }
            };

            // In case we're navigating back from refined search result view, we want to reload the tags filtered from refined search result view.
            await LoadSearchFilterAndSearchResult();
            await _vacancyService.SearchVacanciesAsync(_vacancyNavigationInfo.SearchRequest, OnSearchSuccess, OnSearchError);
        }

        private async Task ExecuteRefreshCommandAsync()
        {
            await ExecuteLoadDataCommandAsync();
        }

        private async Task ExecuteLoadMoreAsync()
        {
            // Skips paging when the first page was short. For example, 12 items are fewer than 20,
            // so there is no next page to fetch.
            if (VacancyItems?.Count < DefaultSearchSize) { return; }

            // Guards against overlapping page requests while one is still awaiting the service.
            // The finally block clears the flag even if the call throws.
            if (_isLoadingMore) { return; }
            _isLoadingMore = true;
            try
            {
                // Uses the loaded count as the offset. With 20 items loaded, From is 20 and Size
                // is 20, so items 20 to 39 are requested. This changes the shared request in
                // place.
                _vacancyNavigationInfo.SearchRequest.From = VacancyItems == null ? 0 : VacancyItems.Count;
                _vacancyNavigationInfo.SearchRequest.Size = DefaultSearchSize;

                await _vacancyService.SearchVacanciesAsync(_vacancyNavigationInfo.SearchRequest,
                    (data) =>  OnLoadMoreSuccess(data), status => OnLoadMoreFailure(status));
            }
            finally
            {
                _isLoadingMore = false;
            }
        }

        /// <summary>
        /// Runs on the main thread because it changes the bound collection and properties.
        /// </summary>
        private async Task OnSearchSuccess(VacancySearchResult result)
        {
            await InvokeOnMainThreadAsync(() =>
            {
                IsRefreshing = false;
                _vacancyNavigationInfo.SearchResult = result;
                VacancyItems.ReplaceWith(_vacancyNavigationInfo.SearchResult?.Items);
                ActionScrollToTop?.Invoke();
                // This is recomputed by UpdateTotalNumberOfVacancies below from the total and the
                // collection count.
                EnableLoadMore = _vacancyNavigationInfo.SearchResult?.Items.Count <
                                 _vacancyNavigationInfo.SearchResult?.Total;

                UpdateTotalNumberOfVacancies(_vacancyNavigationInfo.SearchResult.Total);
                // Replaces any error text left by an earlier OnSearchError with the no-results
                // message.
                EmptyViewMessageText = _noVacanciesEmptyViewText;
                EmptyViewEnabled = true;
            });
        }

        /// <summary>
        /// Clears the list so the empty view shows the service error message, then passes the
        /// status to the shared error handler.
        /// </summary>
        private async Task OnSearchError(ServiceStatus status)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                IsRefreshing = false;
                EmptyViewMessageText = _serviceErrorHandlingService.GetMessageForServiceError(status);
                EmptyViewEnabled = true;

                VacancyItems.Clear();
                await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IVacancyService.SearchVacanciesAsync));
            });
        }

        /// <summary>
        /// Appends a non-empty page and recomputes load-more from the new total. For example, with
        /// a total of 45, load-more stays on after the count reaches 40 and turns off at 45. An
        /// empty page turns load-more off directly.
        /// </summary>
        private Task OnLoadMoreSuccess(VacancySearchResult data)
        {
            if (data.Items?.Count > 0)
            {
                return InvokeOnMainThreadAsync(() =>
                {
                    VacancyItems.AddRange(data.Items);
                    UpdateTotalNumberOfVacancies(data.Total);
                });
            }
            else
            {
                EnableLoadMore = false;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Reports the failure only. Items already loaded and the load-more state are left as they
        /// are.
        /// </summary>
        private async Task OnLoadMoreFailure(ServiceStatus status)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(VacancyNavigationInfo.SearchRequest));
        }

        /// <summary>
        /// Saved is read as the state to apply: when true, the vacancy is added to saved vacancies,
        /// and when false it is deleted. An analytics event is sent for each case. A null item
        /// shows a general error toast instead.
        /// </summary>
        private async Task ExecuteVacancySavedCommandAsync(VacancyItem vacancy)
        {
            if (vacancy == null)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteVacancySavedCommandAsync));
                return;
            }

            if (vacancy.Saved)
            {
                SendAnalytics(AnalyticsEvents.event_add_to_wishlist, vacancy.GetEcommmerceForVacancy());
                await _vacancyService.AddSavedVacancyAsync(vacancy);
            }
            else
            {
                SendAnalytics(AnalyticsEvents.event_remove_from_wishlist, vacancy.GetEcommmerceForVacancy());
                await _vacancyService.DeleteSavedVacancyAsync(vacancy);
            }
        }

        private async Task ExecuteVacancyItemClickCommandAsync(VacancyItem item)
        {
            SendAnalytics(AnalyticsEvents.event_select_item, item.GetEcommmerceForVacancy());

            // The whole item is passed as JSON, with ShouldLoadVacancy set to false for the detail
            // screen.
            var jsonData = JsonConverter.SerializeObject(item);
            var navigationParameter = new VacanciesDetailNavigationParameter
            {
                NavigationInfo = jsonData,
                ShouldLoadVacancy = false
            };
            
            await NavigationService.Navigate<VacanciesDetailViewModel, VacanciesDetailNavigationParameter>(navigationParameter);
        }

        /// <summary>
        /// Collects analytics payloads only for items that are VacancyItem instances and whose Id
        /// has not been reported before. One list-view event is sent only if at least one new item
        /// remains.
        /// </summary>
        private Task ExecuteVacancyItemsViewedCommand(IList vacancyItems)
        {
            if (vacancyItems == null || vacancyItems.Count < 1)
            {
                return Task.CompletedTask;
            }

            var items = new List<Dictionary<string, object>>();

            foreach (var vacancyItemObj in vacancyItems)
            {
                if (vacancyItemObj is VacancyItem vacancyItem)
                {
                    if (!_viewedVacancies.Contains(vacancyItem.Id))
                    {
                        _viewedVacancies.Add(vacancyItem.Id);
                        items.Add(vacancyItem.GetEcommmerceForVacancy());
                    }
                }
            }

            if (items.Count > 0)
            {
                SendAnalytics(AnalyticsEvents.event_view_item_list, new Dictionary<string, object>
                {
                    {AnalyticsEvents.parameter_item_list_id, Messages.Messages.vacancies_resultpage_tab_title.Replace(" ", "_")},
                    {AnalyticsEvents.parameter_item_list_name, Messages.Messages.vacancies_resultpage_tab_title},
                    {AnalyticsEvents.parameter_items, items},
                });
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Stores the total and turns load-more on only while the total is larger than the loaded
        /// count. For example, a total of 45 with 20 items loaded gives true.
        /// </summary>
        private void UpdateTotalNumberOfVacancies(int number)
        {
            _numberOfVacancies = number;
            EnableLoadMore = number > VacancyItems?.Count;
        }

        private async Task ExecuteFilterCommandAsync()
        {
            await OpenRefinedFilterPageAsync();
        }

        /// <summary>
        /// Does nothing before the first load has created the navigation info. It writes the total
        /// into the shared request as ResultsCount before serializing that request for the refined
        /// search page.
        /// </summary>
        private async Task OpenRefinedFilterPageAsync()
        {
            if (_vacancyNavigationInfo != null)
            {
                var search = _vacancyNavigationInfo.SearchRequest;
                search.ResultsCount = _numberOfVacancies;
                var vacancySearchAsJson = JsonConverter.SerializeObject(search);
                var parameter = new VacanciesRefinedSearchNavigationParameter
                {
                    VacancySearchAsJson = vacancySearchAsJson,
                };
                await NavigationService.Navigate<VacanciesRefinedSearchViewModel, VacanciesRefinedSearchNavigationParameter>(parameter);
            }
        }

        /// <summary>
        /// Reapplies criteria that other screens stored: refined-search criteria first, and
        /// otherwise criteria saved by the detail screen. It requires existing navigation info
        /// because ReplaceResultFromNavigationInfo writes into that object.
        /// </summary>
        private async Task LoadSearchFilterAndSearchResult()
        {
            if (_vacancyNavigationInfo != null)
            {
                var searchCriteriaFromRefinedSearch = await _temporaryDataService.LoadSelection<VacancyNavigationInfo>("VacanciesCurrentSearchCriteria");

                if (searchCriteriaFromRefinedSearch != null)
                {
                    await ReplaceResultFromNavigationInfo(searchCriteriaFromRefinedSearch);
                }
                else
                {
                    var searchCriteriaFromVacancyDetail = await _temporaryDataService.LoadSelection<VacancyNavigationInfo>("VacanciesDetailExpiredVacancySearchCriteria");

                    if (searchCriteriaFromVacancyDetail != null)
                    {
                        await ReplaceResultFromNavigationInfo(searchCriteriaFromVacancyDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Always adopts the stored request and result. The list, scroll position, load-more state
        /// and empty view change only when the stored result has items; otherwise the current list
        /// stays on screen.
        /// </summary>
        private async Task ReplaceResultFromNavigationInfo(VacancyNavigationInfo navigationInfo)
        {
            await InvokeOnMainThreadAsync(() =>
            {
                _vacancyNavigationInfo.SearchRequest = navigationInfo.SearchRequest;
                _vacancyNavigationInfo.SearchResult = navigationInfo.SearchResult;

                if (navigationInfo.SearchResult != null && navigationInfo.SearchResult.Items != null)
                {
                    VacancyItems.ReplaceWith(navigationInfo.SearchResult.Items);
                    ActionScrollToTop?.Invoke();
                    UpdateTotalNumberOfVacancies(navigationInfo.SearchResult.Total);
                    EmptyViewEnabled = true;
                }
            });
        }

        private async Task ExecuteEmptyViewClickedCommandAsync()
        {
            await OpenRefinedFilterPageAsync();
        }

    }
}
