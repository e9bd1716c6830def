/*
 * Drives a schedule list in which Items mixes a LoadOlder marker, Week headers, Shift entries and
 * a LoadMore marker. The list is filled first from the shifts cache and then from searches through
 * IShiftsService. Initialize loads cached shifts when Items is empty and sets a flag that makes
 * TabAppeared fetch fresh data, while later searches page backwards from the first Week or
 * forwards from the last. Users can check shifts and confirm them in bulk from a bottom sheet, or
 * accept or decline a single shift, each behind a two-button dialog whose positive action starts
 * an MvxNotifyTask kept in a property. Service results update shifts in place and write Items back
 * to the cache, and on each appearance the view model reads shift ids stored under five
 * temporary-data keys and applies the matching change.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.Common.ShiftsService;
using MeltaVo.Core.Code.Schedule.ScheduleDetail;
using MeltaVo.Core.Services;
using MileFen.Core.Enums;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Utils;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Schedule.ScheduleTabs;

/// <summary>
/// Implements IMvxViewModel with a navigation parameter, so MvvmCross calls Prepare before
/// Initialize and the start date, start shift id and outdated-data callback are in place before any
/// search criteria are built.
/// </summary>
public class ScheduleOverviewViewModel : BaseTabViewModel,
    IMvxViewModel<ScheduleOverviewNavigationParameter>
{
    private readonly IShiftsService _shiftsService;
    private readonly IDialogService _dialogService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    private readonly ITemporaryDataService _temporaryDataService;
    private readonly IDeviceInfoService _deviceInfoService;
    private readonly IUserSettingService _userSettingService;

    #region StorageKeys

    /// <summary>
    /// Keys read in CheckForCompletedActionFromDetailViewModel; each value is expected to be a
    /// shift id written as text and parsed with int.TryParse.
    /// </summary>
    public const string StorageKeyScheduleDetailViewModelConfirmCallback = "ScheduleDetailViewModelConfirmCallback";
    public const string StorageKeyScheduleDetailViewModelAcceptOrDeclineCallback = "ScheduleDetailViewModelAcceptOrDeclineCallback";
    public const string StorageKeyScheduleDetailViewModelDeletedCallback = "ScheduleDetailViewModelDeletedCallback";
    public const string StorageKeyScheduleDetailViewModelOfferedCallback = "ScheduleDetailViewModelOfferedCallback";
    public const string StorageKeyScheduleDetailViewModelOfferRevokedCallback = "ScheduleDetailViewModelOfferRevokedCallback";

    #endregion

    #region Dialogs

    /// <summary>
    /// Passed as DontAskAgainKey to the dialog service so the confirm dialog's checkbox choice is
    /// stored under this name.
    /// </summary>
    private const string _submitConfirmSchedulesDialogDontAskAgainKey = "schedule_overview_confirm_shifts_dialog";
    /// <summary>
    /// These text properties are evaluated on every read, so each dialog shows the values of the
    /// fields they use at the moment its DialogSettings is built.
    /// </summary>
    private string _shiftConfirmDialogDontAskAgainText => TextService.Format(Messages.Messages.shift_overview_confirm_dialogapply_dontaskagain_label, TextType.Label);
    private string _shiftConfirmDialogTitleText => TextService.Format(Messages.Messages.shift_overview_confirm_dialogapply_title, TextType.Title);
    /// <summary>
    /// The count comes from _shiftsToConfirm, which ExecuteBottomSheetActionCommandAsync assigns
    /// just before building the dialog; if the list were null the argument would be null.
    /// </summary>
    private string _shiftConfirmDialogBodyText => TextService.Format(Messages.Messages.shift_overview_confirm_dialogapply_body, TextType.Body, new object[] { _shiftsToConfirm?.Count });
    private string _shiftConfirmDialogPositiveButtonText => TextService.Format(Messages.Messages.shift_overview_confirm_dialogapply_button_positive_action, TextType.Action);
    private string _shiftConfirmDialogNegativeButtonText => TextService.Format(Messages.Messages.shift_overview_confirm_dialogapply_button_negative_action, TextType.Action);
    private string _shiftConfirmSuccessText => TextService.Format(Messages.Messages.shift_overview_confirm_dialogapply_success_label, TextType.Label, new object[] { _shiftsToConfirm?.Count });
    /// <summary>
    /// Reads _errorShiftIdentifiers, which OnConfirmationSuccess assigns before showing this toast,
    /// so the count matches the ids the service reported as failed.
    /// </summary>
    private string _shiftConfirmSomeFailedText => TextService.Format(Messages.Messages.shift_overview_confirm_dialogapply_some_failed_label, TextType.Label, new object[] { _errorShiftIdentifiers?.Count });

    private string _shiftAcceptDialogTitleText => TextService.Format(Messages.Messages.shift_overview_accept_dialogapply_title, TextType.Title);
    private string _shiftAcceptDialogBodyText => TextService.Format(Messages.Messages.shift_overview_accept_dialogapply_body, TextType.Body);
    private string _shiftAcceptDialogPositiveButtonText => TextService.Format(Messages.Messages.shift_overview_accept_dialogapply_button_positive_action, TextType.Action);
    private string _shiftAcceptDialogNegativeButtonText => TextService.Format(Messages.Messages.shift_overview_accept_dialogapply_button_negative_action, TextType.Action);
    private string _shiftAcceptedSuccesText => TextService.Format(Messages.Messages.shift_overview_accept_dialogapply_success_label, TextType.Label);

    private string _shiftDeclineDialogTitleText => TextService.Format(Messages.Messages.shift_overview_reject_dialogapply_title, TextType.Title);
    /// <summary>
    /// Built by the shifts service from _shiftToDecline; ExecuteDeclineShiftCommandAsync sets that
    /// field before the dialog settings read this property.
    /// </summary>
    private string _shiftDeclineDialogBodyText => _shiftsService.GetRejectMessageBodyText(_shiftToDecline);
    private string _shiftDeclineDialogPositiveButtonText => TextService.Format(Messages.Messages.shift_overview_reject_dialogapply_button_positive_action, TextType.Action);
    private string _shiftDeclineDialogNegativeButtonText => TextService.Format(Messages.Messages.shift_overview_reject_dialogapply_button_negative_action, TextType.Action);
    private string _shiftDeclinedSuccessText => TextService.Format(Messages.Messages.shift_overview_reject_dialogapply_success_label, TextType.Label);

    #endregion

    #region Bottom Sheet Texts

    public string BottomSheetText => TextService.Format(Messages.Messages.shift_overview_confirm_action, TextType.Action);

    #endregion

    #region Screen Analytics

    public static string AnalyticsComponentName => ScreenAnalytics.ScheduleOverview;

    #endregion

    #region ItemUpdate Event

    /// <summary>
    /// Raised only from OnSearchSuccess after a full search has replaced Items, not after loading
    /// older or newer weeks.
    /// </summary>
    public event EventHandler<EventArgs> OnItemsUpdated;

    #endregion

    #region Additional Variables

    /// <summary>
    /// Number of weeks each search spans; loading older weeks negates it. It stays 0 until the
    /// user-setting task completes.
    /// </summary>
    private int _preferredWeeksToRetrieve;
    /// <summary>
    /// Set when Initialize found Items empty; cleared only by a successful full search, so a failed
    /// first fetch is retried the next time the tab appears.
    /// </summary>
    private bool _shouldInitialize;
    private Shift _shiftToAccept;
    private Shift _shiftToDecline;
    /// <summary>
    /// The shift passed to UpdateAcceptedOrDeclinedShiftInVisibleItems, kept so OnGetShiftSuccess
    /// knows which id to remove when the service returns no shift.
    /// </summary>
    private Shift _shiftWhichIsSuccessfullyAcceptedOrDeclined;
    /// <summary>
    /// Optional callback from the navigation parameter, invoked by the IsDataOutdated setter with
    /// each new value.
    /// </summary>
    private Func<bool, Task> _isDataOutdatedHasChanged;
    /// <summary>
    /// Kept so LoadInitialDataFromApi can await the same weeks-count request if it runs before
    /// Initialize has stored the result.
    /// </summary>
    private Task<int> _getNumberOfScheduleWeeksTask;
    /// <summary>
    /// Weak subscription to Items changes; null means not subscribed, which lets both appearance
    /// hooks subscribe only once.
    /// </summary>
    private IDisposable _subscription;

    #endregion

    /// <summary>
    /// Heterogeneous list: after a full search it reads LoadOlder, then Week and Shift entries,
    /// then LoadMore. The week recalculation in OnGetShiftSuccess relies on each Week being
    /// followed by its own shifts.
    /// </summary>
    public MvxObservableCollection<object> Items { get; } = new();

    #region Data Load Variables

    private bool _isDataOutdated;
    private bool _isRefreshing;

    public bool IsDataOutdated
    {
        get => _isDataOutdated;
        set
        {
            // The stored value is updated before the external callback runs, so the callback and
            // bound views see the same value.
            _isDataOutdated = value;
            _isDataOutdatedHasChanged?.Invoke(_isDataOutdated);
            RaisePropertyChanged(() => IsDataOutdated);
        }
    }

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            _isRefreshing = value;
            RaisePropertyChanged(() => IsRefreshing);
        }
    }

    #endregion

    public ScheduleOverviewViewModel(
        IShiftsService shiftsService,
        IDialogService dialogService,
        IServiceErrorHandlingService serviceErrorHandlingService,
        ITemporaryDataService temporaryDataService,
        IDeviceInfoService deviceInfoService,
        IUserSettingService userSettingService)
    {
        _shiftsService = shiftsService;
        _dialogService = dialogService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
        _temporaryDataService = temporaryDataService;
        _deviceInfoService = deviceInfoService;
        _userSettingService = userSettingService;
    }

    #region IMvxViewModel Implementation

    /// <summary>
    /// Copies whichever values the parameter carries; absent values keep their defaults, so
    /// _startDateTime stays DateTime.MinValue and the search starts from now.
    /// </summary>
    public void Prepare(ScheduleOverviewNavigationParameter parameter)
    {
        if (parameter != null)
        {
            if (parameter?.StartDate != null)
            {
                _startDateTime = (DateTime)parameter.StartDate;
            }

            if (parameter?.ShiftId != null)
            {
                // Written to the backing field directly, so no StartShiftId change notification is
                // raised here.
                _startShiftId = (long)parameter.ShiftId;
            }

            if (parameter?.IsDataOutdatedHasChanged != null)
            {
                _isDataOutdatedHasChanged = parameter.IsDataOutdatedHasChanged;
            }
        }
    }

    #endregion

    public override string GetAnalyticsComponentName()
    {
        return AnalyticsComponentName;
    }

    /// <summary>
    /// Persists Items so a recreated view model can show the last list without waiting for the
    /// service.
    /// </summary>
    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        SaveStateToBundle(bundle, nameof(Items), Items);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        var shiftItems = new List<Shift>();
        // The saved entries are read back typed as a list of Shift; a null result leaves Items
        // unchanged.
        shiftItems = ReloadFromBundle(state, nameof(Items), shiftItems);

        if (shiftItems != null)
        {
            // Call on MainThread because otherwise not all items are added to the list (e.g. Shifts)
            InvokeOnMainThread(() =>
            {
                Items.ReplaceWith(shiftItems);
            });
        }

        UpdateBottomSheetDisabledState();
    }

    /// <summary>
    ///     This method is executed after the view is created, during the construction of a mvvmCross view.
    /// </summary>
    public override async Task Initialize()
    {
        await base.Initialize();

        // An empty Items means nothing was restored, so the cache is shown first and the API fetch
        // is deferred to TabAppeared through _shouldInitialize.
        if (Items?.Count == 0)
        {
            // Load initial Data
            _shouldInitialize = true;

            // The task is stored in a field before awaiting so a concurrent LoadInitialDataFromApi
            // can await the same request instead of issuing another.
            _getNumberOfScheduleWeeksTask = _userSettingService.GetNumberOfScheduleWeeksAsync();

            _preferredWeeksToRetrieve = await _getNumberOfScheduleWeeksTask;
            await LoadDataFromCache();
        }
        else
        {
            // Items already holds entries, so only the weeks count is refreshed and no data is
            // reloaded.
            _preferredWeeksToRetrieve = await _userSettingService.GetNumberOfScheduleWeeksAsync();
        }
    }

    public override void TabAppeared()
    {
        base.TabAppeared();

        if (_shouldInitialize)
        {
            // Runs the fetch on a thread-pool task without awaiting it; the UI-facing steps inside
            // switch back to the main thread themselves.
            Task.Run(LoadInitialDataFromApi);
        }
    }

    public override void ViewAppearing()
    {
        base.ViewAppearing();

        // Both ViewAppearing and ViewAppeared check for null, so only the first of them
        // subscribes; ViewDestroy resets the field so a later appearance subscribes again.
        if (_subscription == null)
        {
            _subscription = Items.WeakSubscribe(OnItemsChanged);
        }

        // The detail-screen check runs in ViewAppearing on iOS and in ViewAppeared on Android, so
        // it runs once per appearance on each platform.
        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
        {
            CheckForCompletedActionFromDetailViewModel();
        }
    }

    /// <summary>
    ///     This method is executed after the view has appeared.
    ///     It is usually being used as some sort of trigger to refresh often used resources.
    /// </summary>
    public override void ViewAppeared()
    {
        base.ViewAppeared();

        if (_subscription == null)
        {
            _subscription = Items.WeakSubscribe(OnItemsChanged);
        }

        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
        {
            CheckForCompletedActionFromDetailViewModel();
        }
    }

    public override void ViewDestroy(bool viewFinishing = true)
    {
        // Disposing and nulling the subscription stops bottom-sheet updates from collection
        // changes after the view is gone and lets the next appearance subscribe again.
        _subscription?.Dispose();
        _subscription = null;
        base.ViewDestroy(viewFinishing);
    }

    private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Any add, remove, replace or reset of Items re-evaluates whether the confirm bottom sheet
        // is enabled.
        UpdateBottomSheetDisabledState();
    }

    #region Data Load

    private async Task LoadDataFromCache()
    {
        var cachedItems = await _shiftsService.GetCachedFutureShiftsAsync(_preferredWeeksToRetrieve);

        // A null or empty cache leaves Items empty, so the list stays blank until the API search
        // succeeds.
        if (cachedItems != null && cachedItems.Count > 0)
        {
            // Call on MainThread because otherwise not all items are added to the list (e.g. Shifts)
            await InvokeOnMainThreadAsync(() => { Items.ReplaceWith(cachedItems); });
        }
    }

    private SearchCriteria GetDefaultSearchCriteria()
    {
        // DateTime.MinValue marks that Prepare supplied no start date; in that case the search
        // starts from DateTime.Now and spans _preferredWeeksToRetrieve weeks forward with no
        // shift-type filters.
        return new SearchCriteria
        {
            Date = _startDateTime == DateTime.MinValue ? DateTime.Now : _startDateTime,
            WeekOffset = _preferredWeeksToRetrieve,
            Filters = new List<ShiftType>()
        };
    }

    private async Task LoadInitialDataFromApi()
    {
        // Set on the main thread because this method is started from Task.Run in TabAppeared.
        await InvokeOnMainThreadAsync(() => { IsRefreshing = true; });

        // Covers the case where this runs before Initialize has stored the weeks count; without it
        // the search would span 0 weeks.
        if (_getNumberOfScheduleWeeksTask != null && _preferredWeeksToRetrieve == 0)
        {
            _preferredWeeksToRetrieve = await _getNumberOfScheduleWeeksTask;
        }

        var searchCriteria = GetDefaultSearchCriteria();

        // The service reports through the callbacks rather than a return value; OnSearchSuccess
        // and OnSearchFailure update the list and flags.
        await _shiftsService.Search(searchCriteria, OnSearchSuccess, OnSearchFailure);
    }

    private async Task OnSearchSuccess(List<object> weeksAndShifts)
    {
        // Cleared before anything else so later tab appearances do not start another initial
        // fetch.
        _shouldInitialize = false;

        // The search result is cached before the LoadMore and LoadOlder markers are added to the
        // same list below.
        await _shiftsService.CacheFutureShiftItems(weeksAndShifts, _preferredWeeksToRetrieve);

        await InvokeOnMainThreadAsync(async () =>
        {
            IsRefreshing = false;
            IsDataOutdated = false;

            // A null result shows a general error toast and keeps the current Items, while the
            // refreshing and outdated flags are still reset above.
            if (weeksAndShifts == null)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSearchSuccess));
                return;
            }

            // LoadMore goes at the end and LoadOlder at index 0, giving the layout that the paging
            // methods search through.
            weeksAndShifts.Add(new LoadMore());
            weeksAndShifts.Insert(0, new LoadOlder());

            Items.ReplaceWith(weeksAndShifts);

            RaiseOnItemsUpdated();
        });
    }

    private async Task OnSearchFailure(ServiceStatus serviceStatus)
    {
        IsRefreshing = false;
        // Marks data as outdated, which also notifies the _isDataOutdatedHasChanged callback from
        // the navigation parameter.
        IsDataOutdated = true;
        await InvokeOnMainThreadAsync(async () => await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "Search"));
    }

    #endregion

    #region Refresh Command

    /// <summary>
    /// A new command instance is created on every read of the property.
    /// </summary>
    public IMvxAsyncCommand RefreshAsyncCommand
    {
        get
        {
            return new MvxAsyncCommand(ExecuteRefreshCommandAsync);
        }
    }

    private async Task ExecuteRefreshCommandAsync()
    {
        await RefreshDeclarationsForSelectedWeek();
    }

    private async Task RefreshDeclarationsForSelectedWeek()
    {
        // Uses the same default criteria and callbacks as the initial load, so a successful
        // refresh replaces Items and rewrites the cache.
        IsRefreshing = true;

        var searchCriteria = GetDefaultSearchCriteria();

        // Get new items from service
        await _shiftsService.Search(searchCriteria, OnSearchSuccess, OnSearchFailure);
    }

    #endregion

    #region Item Click Command

    public IMvxAsyncCommand<Shift> ItemClickCommand
    {
        get
        {
            return new MvxAsyncCommand<Shift>(ExecuteItemClickCommandAsync);
        }
    }

    private async Task ExecuteItemClickCommandAsync(Shift item)
    {
        if (item == null)
        {
            return;
        }

        // Shifts shown from the cache do not open the detail screen; only entries from a live
        // search do.
        if (item.LoadedFromCache)
        {
            return;
        }

        var parameters = new ScheduleDetailNavigationParameter
        {
            ShiftId = item.Id
        };

        await NavigationService.Navigate<ScheduleDetailViewModel, ScheduleDetailNavigationParameter>(parameters);
    }

    #endregion

    #region Shift Selection Changed Command

    public IMvxAsyncCommand<Shift> ShiftSelectionChangedAsyncCommand
    {
        get
        {
            return new MvxAsyncCommand<Shift>(ExecuteShiftSelectionChangedCommandAsync);
        }
    }

    private Task ExecuteShiftSelectionChangedCommandAsync(Shift shift)
    {
        // Cached shifts are ignored here too, so checking one does not change the bottom sheet
        // state.
        if (shift == null || shift.LoadedFromCache)
        {
            return Task.CompletedTask;
        }

        if (Items != null)
        {
            foreach (var item in Items)
            {
                if (item is Shift shiftInList)
                {
                    // The same shift can be listed more than once, keep the selection in sync
                    if (shiftInList.Id == shift.Id && !ReferenceEquals(shiftInList, shift))
                    {
                        shiftInList.IsChecked = shift.IsChecked;
                    }
                }
            }
        }

        // Recomputed after syncing so the bottom sheet reflects all copies of the changed shift.
        UpdateBottomSheetDisabledState();

        return Task.CompletedTask;
    }

    #endregion

    #region LoadOlder Command

    public IMvxAsyncCommand LoadOlderShiftsAsyncCommand
    {
        get
        {
            return new MvxAsyncCommand(ExecuteLoadOlderShiftsCommandAsync);
        }
    }

    private async Task ExecuteLoadOlderShiftsCommandAsync()
    {
        // Takes the StartDate of the first Week in list order, which is the oldest shown; with no
        // Week present the search starts from now.
        var oldestRetrievedWeek = DateTime.Now;
        foreach (var item in Items)
        {
            if (item is Week week)
            {
                oldestRetrievedWeek = week.StartDate;
                break;
            }
        }

        // The negative offset searches backwards; for example, with 4 preferred weeks the search
        // covers the 4 weeks before the oldest shown week.
        var searchCriteriaOlderItems = new SearchCriteria
        {
            Date = oldestRetrievedWeek,
            WeekOffset = -_preferredWeeksToRetrieve,
            Filters = new List<ShiftType>()
        };

        IsRefreshing = true;

        await _shiftsService.Search(searchCriteriaOlderItems, OnRetrieveOlderShiftsSuccess, OnRetrieveOlderShiftsFailure);
    }

    private async Task OnRetrieveOlderShiftsSuccess(List<object> newRetrievedOlderWeeksAndShifts)
    {
        SendAnalytics(AnalyticsEvents.event_load_previous_shifts);
        await InvokeOnMainThreadAsync(async () =>
        {
            IsRefreshing = false;

            if (newRetrievedOlderWeeksAndShifts == null)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnRetrieveOlderShiftsSuccess));
                return;
            }

            // totalResult is the service's list itself, so the marker is inserted into that list.
            var totalResult = newRetrievedOlderWeeksAndShifts;
            totalResult.Insert(0, new LoadOlder());

            // Appends every current entry except the old LoadOlder marker, so the older weeks come
            // before the current ones and exactly one LoadOlder remains at the top.
            foreach (var item in Items)
            {
                if (item is not LoadOlder)
                {
                    totalResult.Add(item);
                }
            }

            Items.ReplaceWith(totalResult);
        });
    }

    private async Task OnRetrieveOlderShiftsFailure(ServiceStatus serviceStatus)
    {
        IsRefreshing = false;
        await InvokeOnMainThreadAsync(async () => await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "Search"));
    }

    #endregion

    #region LoadMore Command

    /// <summary>
    /// Holds the latest load-more run so the view can observe its state through LoadingMoreTask.
    /// </summary>
    private MvxNotifyTask _loadingMoreTask;

    public IMvxAsyncCommand LoadMoreCommand
    {
        get
        {
            // Each execution replaces LoadingMoreTask with a new notify task wrapping
            // ExecuteLoadMoreAsync. Unlike loading older weeks, this path never sets IsRefreshing.
            return MileFen.Core.Utils.MvxUtils.CreateAsyncCommand(() =>
                LoadingMoreTask = MvxNotifyTask.Create(ExecuteLoadMoreAsync));
        }
    }

    public MvxNotifyTask LoadingMoreTask
    {
        get => _loadingMoreTask;
        private set => SetProperty(ref _loadingMoreTask, value, nameof(LoadingMoreTask));
    }

    private async Task ExecuteLoadMoreAsync()
    {
        var newestRetrievedWeek = DateTime.Now;
        // Enumerable.Reverse walks from the end, so the first Week found is the newest one shown.
        foreach (var item in Items.Reverse())
        {
            if (item is Week week)
            {
                // Starts the next search on the day after that week's EndDate, so the already
                // loaded last week is not fetched again; with no Week present the search starts
                // from now.
                newestRetrievedWeek = week.EndDate.AddDays(1);
                break;
            }
        }

        var searchCriteriaNewerItems = new SearchCriteria
        {
            Date = newestRetrievedWeek,
            WeekOffset = _preferredWeeksToRetrieve,
            Filters = new List<ShiftType>()
        };

        await _shiftsService.Search(searchCriteriaNewerItems, OnRetrieveLoadMoreShiftsSuccess, OnRetrieveLoadMoreShiftsFailure);
    }

    private async Task OnRetrieveLoadMoreShiftsSuccess(List<object> newRetrievedLoadMoreWeeksAndShifts)
    {
        SendAnalytics(AnalyticsEvents.event_load_future_shifts);
        await InvokeOnMainThreadAsync(async () =>
        {
            if (newRetrievedLoadMoreWeeksAndShifts == null)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnRetrieveLoadMoreShiftsSuccess));
                return;
            }

            // Enumerable.Reverse buffers the items before enumerating, so removing LoadMore
            // entries from Items inside the loop does not disturb the iteration.
            foreach (var item in Items.Reverse())
            {
                if (item is LoadMore loadMore)
                {
                    Items.Remove(item);
                }
            }

            // New weeks and shifts are appended after the existing ones, followed by a single new
            // LoadMore marker at the end.
            Items.AddRange(newRetrievedLoadMoreWeeksAndShifts);
            Items.Add(new LoadMore());
        });
    }

    private async Task OnRetrieveLoadMoreShiftsFailure(ServiceStatus serviceStatus)
    {
        // On failure Items, including the LoadMore marker, stay as they were.
        await InvokeOnMainThreadAsync(async () => await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "Search"));
    }

    #endregion

    #region Bottom Sheet Command

    public IMvxAsyncCommand BottomSheetActionCommand
    {
        get
        {
            return new MvxAsyncCommand(ExecuteBottomSheetActionCommandAsync);
        }
    }

    private List<Shift> _shiftsToConfirm = new List<Shift>();
    private List<long> _errorShiftIdentifiers = new List<long>();
    private DateTime _startDateTime = DateTime.MinValue;

    #region Is BottomSheetVisible

    /// <summary>
    /// Starts disabled; it is enabled only once UpdateBottomSheetDisabledState finds a qualifying
    /// shift.
    /// </summary>
    private bool _isBottomSheetDisabled = true;

    public bool IsBottomSheetDisabled
    {
        get => _isBottomSheetDisabled;
        set
        {
            _isBottomSheetDisabled = value;
            RaisePropertyChanged(() => IsBottomSheetDisabled);
        }
    }

    /// <summary>
    /// The bottom sheet is enabled when at least one Shift is checked, still shows its confirm
    /// button and did not come from the cache; otherwise it is disabled.
    /// </summary>
    private void UpdateBottomSheetDisabledState()
    {
        if (Items == null)
        {
            IsBottomSheetDisabled = false;
            return;
        }

        var isDisabled = true;
        foreach (var item in Items)
        {
            if (item is Shift shift)
            {
                // The loop stops at the first qualifying shift, since one is enough to enable the
                // sheet.
                if (shift.IsChecked && !shift.ConfirmButtonHidden && !shift.LoadedFromCache)
                {
                    isDisabled = false;
                    break;
                }
            }
        }

        IsBottomSheetDisabled = isDisabled;
    }
    #endregion

    #region Submit

    private long _startShiftId;
    /// <summary>
    /// The dialog's positive callback starts ConfirmShifts inside an MvxNotifyTask stored in
    /// ConfirmTask and returns a completed task at once. The isChecked value from the dialog is
    /// passed through to ConfirmShifts.
    /// </summary>
    private Func<bool, Task> _submitConfirmTask => (isChecked) =>
    {
        ConfirmTask = MvxNotifyTask.Create(ConfirmShifts(isChecked));

        return Task.CompletedTask;
    };

    #region KeepTaskAlive

    /// <summary>
    /// Holding the notify task in a property keeps a reference to the confirm run while it
    /// continues after the dialog callback has returned.
    /// </summary>
    private MvxNotifyTask _confirmTask;

    public MvxNotifyTask ConfirmTask
    {
        get => _confirmTask;
        private set => SetProperty(ref _confirmTask, value, nameof(ConfirmTask));
    }

    #endregion

    /// <summary>
    /// Exposes the shift id received through Prepare; the private setter raises change notification
    /// only when called.
    /// </summary>
    public long StartShiftId
    {
        get => _startShiftId;
        private set => SetProperty(ref _startShiftId, value, nameof(StartShiftId));
    }

    #endregion

    #region KeepAlive Tasks

    /// <summary>
    /// AcceptTask and DeclineTask play the same role for the single-shift dialogs as ConfirmTask
    /// does for bulk confirmation.
    /// </summary>
    private MvxNotifyTask _acceptTask;

    public MvxNotifyTask AcceptTask
    {
        get => _acceptTask;
        private set => SetProperty(ref _acceptTask, value, nameof(AcceptTask));
    }

    private MvxNotifyTask _declineTask;

    public MvxNotifyTask DeclineTask
    {
        get => _declineTask;
        private set => SetProperty(ref _declineTask, value, nameof(DeclineTask));
    }

    #endregion

    private async Task ExecuteBottomSheetActionCommandAsync()
    {
        // Taken once so the dialog body can show the count. It is taken again in ConfirmShifts, so
        // the list sent and reported reflects the selection at that moment.
        _shiftsToConfirm = GetUniqueSelectedShifts();

        // Only the positive button sends anything; the cancel and close handlers return completed
        // tasks, so the checked shifts stay checked.
        await _dialogService.ShowDoubleButtonDialog(
            new DialogSettings
            {
                TitleText = _shiftConfirmDialogTitleText,
                BodyText = _shiftConfirmDialogBodyText,
                PositiveButtonText = _shiftConfirmDialogPositiveButtonText,
                NegativeButtonText = _shiftConfirmDialogNegativeButtonText,
                HasCheckBox = true,
                CheckBoxText = _shiftConfirmDialogDontAskAgainText,
                DontAskAgainKey = _submitConfirmSchedulesDialogDontAskAgainKey
            },
            buttonPositiveClickedAction: _submitConfirmTask,
            buttonNegativeClickedAction: SubmitConfirmCancelClicked,
            closeAction: SubmitConfirmClosed);
    }

    private Task SubmitConfirmCancelClicked(bool arg)
    {
        return Task.CompletedTask;
    }

    private Task SubmitConfirmClosed()
    {
        return Task.CompletedTask;
    }

    private List<Shift> GetUniqueSelectedShifts()
    {
        var items = new List<Shift>();

        if (Items == null)
        {
            return items;
        }

        foreach (var item in Items)
        {
            if (item is Shift shift)
            {
                // A shift counts as selected when it is checked and its confirm button is shown.
                // LoadedFromCache is not checked here, unlike in UpdateBottomSheetDisabledState.
                if (shift.IsChecked && !shift.ConfirmButtonHidden)
                {
                    // Deduplicates by Id and keeps the first instance. For example, with shift 7
                    // listed twice and shift 9 once, all checked, the result is [7, 9].
                    var alreadyAdded = items.Any(alreadyAddedShift => alreadyAddedShift.Id == shift.Id);
                    if (!alreadyAdded)
                    {
                        items.Add(shift);
                    }
                }
            }
        }

        return items;
    }

    #region ConfirmShifts

    private async Task ConfirmShifts(bool isChecked)
    {
        _shiftsToConfirm = GetUniqueSelectedShifts();

        SendAnalytics(AnalyticsEvents.event_confirm_shifts);

        // The service reports through the callbacks; OnConfirmationSuccess also receives the ids
        // of shifts that could not be confirmed.
        await _shiftsService.Confirm(_shiftsToConfirm, OnConfirmationSuccess, OnConfirmationFailure);
    }

    private async Task OnConfirmationSuccess(ConfirmShiftsResultType confirmShiftsResultType, List<long> errorShiftIdentifiers)
    {
        // The list taken in ConfirmShifts is kept, so only the shifts just sent are reported.
        _errorShiftIdentifiers = errorShiftIdentifiers;

        // Full success requires both the Success result and no reported error ids; every sent
        // shift is then marked confirmed and Items is written to the cache.
        if (confirmShiftsResultType == ConfirmShiftsResultType.Success && (errorShiftIdentifiers == null || errorShiftIdentifiers.Count == 0))
        {
            await AppToastService.ShowToast(_shiftConfirmSuccessText, AnalyticsComponentName, toastDuration: ToastDuration.Short);
            await UpdateConfirmedShiftsInVisibleItems(_shiftsToConfirm, new List<Shift>());
            await _shiftsService.CacheFutureShiftItems(Items.ToList(), _preferredWeeksToRetrieve);
        }
        else if (confirmShiftsResultType == ConfirmShiftsResultType.NotAllConfirmed || (confirmShiftsResultType == ConfirmShiftsResultType.Success && (errorShiftIdentifiers?.Count > 0)))
        {
            if (_shiftsToConfirm == null)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnConfirmationSuccess));
                return;
            }

            var successfullyConfirmedShifts = new List<Shift>();
            var failedConfirmedShifts = new List<Shift>();

            // Splits the sent shifts by id. For example, sending [3, 5, 8] with error ids [5]
            // gives successes [3, 8] and failures [5].
            foreach (var shift in _shiftsToConfirm)
            {
                var hasFailed = false;

                if (errorShiftIdentifiers != null)
                {
                    foreach (var shiftIdentifier in errorShiftIdentifiers)
                    {
                        if (shiftIdentifier == shift.Id)
                        {
                            hasFailed = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                if (hasFailed)
                {
                    failedConfirmedShifts.Add(shift);
                }
                else
                {
                    successfullyConfirmedShifts.Add(shift);
                }
            }

            // Items is updated before caching so the cache holds the new confirmed flags; the
            // failure toast then reports the count of error ids.
            await UpdateConfirmedShiftsInVisibleItems(successfullyConfirmedShifts, failedConfirmedShifts);
            await _shiftsService.CacheFutureShiftItems(Items.ToList(), _preferredWeeksToRetrieve);

            await AppToastService.ShowToast(_shiftConfirmSomeFailedText, AnalyticsComponentName, ToastState.Failure, ToastDuration.Short);
        }
        else
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnConfirmationSuccess));
        }
    }

    private async Task OnConfirmationFailure(ServiceStatus serviceStatus)
    {
        await InvokeOnMainThreadAsync(async () => await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "Confirm"));
    }

    /// <summary>
    /// Every entry sharing a confirmed id is marked, because the same shift can appear more than
    /// once. Successes get Confirmed and a hidden confirm button, failures are unchecked, and both
    /// drop out of the bottom-sheet selection.
    /// </summary>
    private Task UpdateConfirmedShiftsInVisibleItems(List<Shift> successfullyConfirmedShifts, List<Shift> failedConfirmedShifts)
    {
        if (Items == null)
        {
            return Task.CompletedTask;
        }

        if (successfullyConfirmedShifts != null)
        {
            foreach (var shiftToConfirm in successfullyConfirmedShifts)
            {
                foreach (var item in Items)
                {
                    if (item is Shift currentShift)
                    {
                        if (currentShift.Id == shiftToConfirm.Id)
                        {
                            currentShift.Confirmed = true;
                            currentShift.ConfirmButtonHidden = true;
                        }
                    }
                }
            }
        }

        if (failedConfirmedShifts != null)
        {
            foreach (var shiftToConfirm in failedConfirmedShifts)
            {
                foreach (var item in Items)
                {
                    if (item is Shift currentShift)
                    {
                        if (currentShift.Id == shiftToConfirm.Id)
                        {
                            currentShift.Confirmed = false;
                            currentShift.IsChecked = false;
                        }
                    }
                }
            }
        }

        // Recomputed after the flags change; a hidden confirm button or a cleared check disables
        // the sheet if no other shift qualifies.
        UpdateBottomSheetDisabledState();

        return Task.CompletedTask;
    }

    #endregion

    #endregion

    #region Accept Shift Command

    public IMvxAsyncCommand<Shift> AcceptShiftAsyncCommand
    {
        get
        {
            return new MvxAsyncCommand<Shift>(ExecuteAcceptShiftCommandAsync);
        }
    }
    /// <summary>
    /// Starts AcceptShift inside AcceptTask and returns immediately, matching the confirm flow.
    /// </summary>
    private Func<bool, Task> _acceptShiftTask => (isChecked) =>
    {
        AcceptTask = MvxNotifyTask.Create(AcceptShift());

        return Task.CompletedTask;
    };

    private async Task ExecuteAcceptShiftCommandAsync(Shift shift)
    {
        if (shift == null || shift.LoadedFromCache)
        {
            return;
        }

        // Stored in a field because the dialog callback takes no shift; AcceptShift and the
        // success handler read it later.
        _shiftToAccept = shift;

        SendAnalytics(AnalyticsEvents.event_accept_shift_change, _shiftToAccept.GetAllShiftEventParameters());

        await _dialogService.ShowDoubleButtonDialog(
            new DialogSettings
            {
                TitleText = _shiftAcceptDialogTitleText,
                BodyText = _shiftAcceptDialogBodyText,
                PositiveButtonText = _shiftAcceptDialogPositiveButtonText,
                NegativeButtonText = _shiftAcceptDialogNegativeButtonText
            },
            buttonPositiveClickedAction: _acceptShiftTask,
            buttonNegativeClickedAction: OnShiftAcceptedAlertCancelled,
            closeAction: OnShiftAcceptedAlertClosed);
    }

    private async Task AcceptShift()
    {
        // Reached if the positive callback runs with no shift stored; a general error toast is
        // shown and nothing is sent.
        if (_shiftToAccept == null)
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(AcceptShift));
            return;
        }

        await _shiftsService.Accept(_shiftToAccept, OnAcceptSuccess, OnAcceptFailure);
    }

    private async Task OnAcceptSuccess(AcceptShiftResultType resultType)
    {
        if (resultType == AcceptShiftResultType.Success)
        {
            SendAnalytics(AnalyticsEvents.event_auto_shift_accepted);
            await AppToastService.ShowToast(_shiftAcceptedSuccesText, AnalyticsComponentName, toastDuration: ToastDuration.Short);
            // After the toast, the shift is reloaded from the service so its entry and its week's
            // pending-change flag are refreshed.
            await UpdateAcceptedOrDeclinedShiftInVisibleItems(_shiftToAccept);
        }
        else
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnAcceptSuccess));
        }
    }


    private async Task OnAcceptFailure(ServiceStatus serviceStatus)
    {
        await InvokeOnMainThreadAsync(async () => await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "Accept"));
    }

    private Task OnShiftAcceptedAlertCancelled(bool args)
    {
        return Task.CompletedTask;
    }

    private Task OnShiftAcceptedAlertClosed()
    {
        return Task.CompletedTask;
    }



    #endregion

    #region Decline Shift Command

    public IMvxAsyncCommand<Shift> DeclineShiftAsyncCommand
    {
        get
        {
            return new MvxAsyncCommand<Shift>(ExecuteDeclineShiftCommandAsync);
        }
    }

    /// <summary>
    /// Same pattern as accept: the positive callback starts DeclineShift inside DeclineTask.
    /// </summary>
    private Func<bool, Task> _declineShiftTask => (isChecked) =>
    {
        DeclineTask = MvxNotifyTask.Create(DeclineShift());

        return Task.CompletedTask;
    };

    private async Task ExecuteDeclineShiftCommandAsync(Shift shift)
    {
        if (shift == null || shift.LoadedFromCache)
        {
            return;
        }

        // Must be set before the dialog is built, since _shiftDeclineDialogBodyText reads it.
        _shiftToDecline = shift;

        SendAnalytics(AnalyticsEvents.event_decline_shift_change, _shiftToDecline.GetAllShiftEventParameters());

        await _dialogService.ShowDoubleButtonDialog(
            new DialogSettings
            {
                TitleText = _shiftDeclineDialogTitleText,
                BodyText = _shiftDeclineDialogBodyText,
                PositiveButtonText = _shiftDeclineDialogPositiveButtonText,
                NegativeButtonText = _shiftDeclineDialogNegativeButtonText
            },
            buttonPositiveClickedAction: _declineShiftTask,
            buttonNegativeClickedAction: OnShiftDeclinedAlertCancelled,
            closeAction: OnShiftDeclinedAlertClosed);
    }

    private async Task DeclineShift()
    {
        if (_shiftToDecline == null)
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(DeclineShift));
            return;
        }

        await _shiftsService.Reject(_shiftToDecline, OnDeclineSuccess, OnDeclineFailure);
    }


    private async Task OnDeclineSuccess(RejectShiftResultType resultType)
    {
        if (resultType == RejectShiftResultType.Success)
        {
            SendAnalytics(AnalyticsEvents.event_auto_shift_declined);

            // Without an Original the declined shift is removed from Items rather than reloaded;
            // otherwise it is refreshed through GetShift like an accepted one.
            if (_shiftToDecline?.Original == null)
            {
                // Remove Shift from list because the data is retrieved by another WS
                foreach (var item in Items.Reverse())
                {
                    if (item is Shift shift)
                    {
                        if (shift.Id == _shiftToDecline?.Id)
                        {
                            Items.Remove(shift);
                        }
                    }
                }

                await _shiftsService.CacheFutureShiftItems(Items.ToList(), _preferredWeeksToRetrieve);
                await AppToastService.ShowToast(_shiftDeclinedSuccessText, AnalyticsComponentName, toastDuration: ToastDuration.Short);
            }
            else
            {
                await AppToastService.ShowToast(_shiftDeclinedSuccessText, AnalyticsComponentName, toastDuration: ToastDuration.Short);
                await UpdateAcceptedOrDeclinedShiftInVisibleItems(_shiftToDecline);
            }
        }
        else
        {
            // The error toast is posted to the main thread and not awaited.
            InvokeOnMainThread(() => AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnDeclineSuccess)));
        }
    }

    private async Task OnDeclineFailure(ServiceStatus serviceStatus)
    {
        await InvokeOnMainThreadAsync(async () => await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "Reject"));
    }

    private Task OnShiftDeclinedAlertCancelled(bool args)
    {
        return Task.CompletedTask;
    }

    private Task OnShiftDeclinedAlertClosed()
    {
        return Task.CompletedTask;
    }

    #endregion

    private async Task UpdateAcceptedOrDeclinedShiftInVisibleItems(Shift successfullyAcceptedOrDeclinedShift)
    {
        if (successfullyAcceptedOrDeclinedShift == null)
        {
            return;
        }
        // Kept for OnGetShiftSuccess, which needs the id when the service returns no shift.
        _shiftWhichIsSuccessfullyAcceptedOrDeclined = successfullyAcceptedOrDeclinedShift;

        await _shiftsService.GetShift(successfullyAcceptedOrDeclinedShift.Id, OnGetShiftSuccess, OnGetShiftFailure);
    }

    /// <summary>
    /// Gets the new shift and New Week information for the week related to the modified shift.
    /// </summary>
    private async Task OnGetShiftSuccess(Shift updatedShift)
    {
        // Without Items or a remembered shift, a full reload replaces the targeted update.
        if (Items == null || _shiftWhichIsSuccessfullyAcceptedOrDeclined == null)
        {
            await LoadInitialDataFromApi();
            return;
        }

        if (updatedShift == null)
        {
            // A null result means the service no longer returns that shift, so every entry with
            // its id is removed.
            await RemoveShiftFromVisibleItems((int)_shiftWhichIsSuccessfullyAcceptedOrDeclined.Id);
            return;
        }

        // 1. If shift it still there with new data - update it in the list
        await InvokeOnMainThreadAsync(() =>
        {
            // Every entry with the same id is replaced by the same new instance, which raises a
            // replace notification per slot.
            for (var i = 0; i < Items.Count; i++)
            {
                var itemInList = Items[i];
                if (itemInList is Shift shiftInList)
                {
                    if (shiftInList.Id == updatedShift.Id)
                    {
                        Items[i] = updatedShift;
                    }
                }
            }
        });

        //2. Check if shift in the list has possible more accept / decline changes.
        var hasChangedShifts = false;
        // Walking from the end collects whether any shift still shows accept or reject buttons and
        // assigns it to the Week above those shifts, then resets. For example, [Week A, S1, S2,
        // Week B, S3] where only S3 shows buttons gives Week B true and Week A false.
        foreach (var item in Items.Reverse())
        {
            if (item is Shift shift)
            {
                if (!shift.AcceptAndRejectButtonsHidden)
                {
                    // there are more declarations to accept or decline
                    hasChangedShifts = true;
                }
            }
            else if (item is Week week)
            {
                week.HasChangedShifts = hasChangedShifts;
                hasChangedShifts = false;
            }
        }

        // 3. Cache changes
        await _shiftsService.CacheFutureShiftItems(Items.ToList(), _preferredWeeksToRetrieve);
    }

    /// <summary>
    /// Instead of an error message, the whole list is reloaded from the API.
    /// </summary>
    private async Task OnGetShiftFailure(ServiceStatus serviceStatus)
    {
        // We do not want to show an error message, therefore we use LoadInitialData - The backend will bring the latest data. 
        await LoadInitialDataFromApi();
    }

    /// <summary>
    /// Runs on a thread-pool task that callers do not await. The five keys are handled in a fixed
    /// order: confirm, accept or decline, delete, offered and offer revoked; each non-empty value
    /// is parsed as an int shift id, and an unparsable value is ignored.
    /// </summary>
    private Task CheckForCompletedActionFromDetailViewModel()
    {
        return Task.Run(async () =>
        {
            var scheduleDetailViewModelConfirmCallback = await _temporaryDataService.LoadSelection<string>(StorageKeyScheduleDetailViewModelConfirmCallback);
            if (!string.IsNullOrEmpty(scheduleDetailViewModelConfirmCallback))
            {
                // Every list entry with the id is marked confirmed with its confirm button hidden.
                if (int.TryParse(scheduleDetailViewModelConfirmCallback, out int confirmedShiftId))
                {
                    foreach (var item in Items)
                    {
                        if (item is Shift shiftInList)
                        {
                            if (shiftInList.Id == confirmedShiftId)
                            {
                                shiftInList.Confirmed = true;
                                shiftInList.ConfirmButtonHidden = true;
                            }
                        }
                    }
                }

                // Runs whenever the stored value is non-empty, even when it did not parse as an
                // id.
                await _shiftsService.CacheFutureShiftItems(Items.ToList(), _preferredWeeksToRetrieve);
            }

            var scheduleDetailViewModelAcceptOrDeclineCallback = await _temporaryDataService.LoadSelection<string>(StorageKeyScheduleDetailViewModelAcceptOrDeclineCallback);
            if (!string.IsNullOrEmpty(scheduleDetailViewModelAcceptOrDeclineCallback))
            {
                if (int.TryParse(scheduleDetailViewModelAcceptOrDeclineCallback, out int acceptedOrDeclinedShiftId))
                {
                    Shift updatedShift = null;
                    foreach (var item in Items)
                    {
                        if (item is Shift shift)
                        {
                            if (shift.Id == acceptedOrDeclinedShiftId)
                            {
                                updatedShift = shift;
                                break;
                            }
                        }
                    }

                    // An id that is not in the list triggers a full reload; otherwise the shift is
                    // refreshed through GetShift.
                    if (updatedShift == null)
                    {
                        await LoadInitialDataFromApi();
                    }
                    else
                    {
                        await UpdateAcceptedOrDeclinedShiftInVisibleItems(updatedShift);
                    }

                    await _shiftsService.CacheFutureShiftItems(Items.ToList(), _preferredWeeksToRetrieve);
                }
            }

            var storageKeyScheduleDetailViewModelDeletedCallback = await _temporaryDataService.LoadSelection<string>(StorageKeyScheduleDetailViewModelDeletedCallback);
            if (!string.IsNullOrEmpty(storageKeyScheduleDetailViewModelDeletedCallback))
            {
                if (int.TryParse(storageKeyScheduleDetailViewModelDeletedCallback, out int deletedShiftId))
                {
                    // Removes every entry with the id on the main thread before the list is
                    // cached.
                    await RemoveShiftFromVisibleItems(deletedShiftId);
                    await _shiftsService.CacheFutureShiftItems(Items.ToList(), _preferredWeeksToRetrieve);
                }
            }

            var storageKeyScheduleDetailViewModelOfferedCallback = await _temporaryDataService.LoadSelection<string>(StorageKeyScheduleDetailViewModelOfferedCallback);
            if (!string.IsNullOrEmpty(storageKeyScheduleDetailViewModelOfferedCallback))
            {
                if (int.TryParse(storageKeyScheduleDetailViewModelOfferedCallback, out int offeredShiftId))
                {
                    // The offered flag is set on each matching shift, then Items is replaced with
                    // the same entries in the same order, which raises a collection change for
                    // bound views and re-evaluates the bottom sheet.
                    InvokeOnMainThread(() =>
                    {
                        List<object> items = new List<object>();
                        foreach (var item in Items)
                        {
                            if (item is Shift shift)
                            {
                                if (shift.Id == offeredShiftId)
                                {
                                    shift.IsOffered = true;
                                }
                            }

                            items.Add(item);
                        }

                        Items.ReplaceWith(items);
                    });
                }
            }

            var storageKeyScheduleDetailViewModelOfferRevokedCallback = await _temporaryDataService.LoadSelection<string>(StorageKeyScheduleDetailViewModelOfferRevokedCallback);
            if (!string.IsNullOrEmpty(storageKeyScheduleDetailViewModelOfferRevokedCallback))
            {
                if (int.TryParse(storageKeyScheduleDetailViewModelOfferRevokedCallback, out int offerRevokedShiftId))
                {
                    // Mirrors the offered case, clearing IsOffered on the matching shifts and
                    // replacing Items with the same entries.
                    InvokeOnMainThread(() =>
                    {
                        List<object> items = new List<object>();
                        foreach (var item in Items)
                        {
                            if (item is Shift shift)
                            {
                                if (shift.Id == offerRevokedShiftId)
                                {
                                    shift.IsOffered = false;
                                }
                            }

                            items.Add(item);
                        }

                        Items.ReplaceWith(items);
                    });
                }
            }
        });
    }

    /// <summary>
    /// Removes every Shift entry with the given id; week headers stay in place even if they no
    /// longer have shifts under them.
    /// </summary>
    private async Task RemoveShiftFromVisibleItems(int shiftId)
    {
        if (Items == null)
        {
            return;
        }

        await InvokeOnMainThreadAsync(() =>
        {
            foreach (var item in Items.Reverse())
            {
                if (item is Shift shift)
                {
                    if (shift.Id == shiftId)
                    {
                        Items.Remove(shift);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Uses plain EventArgs; subscribers learn only that Items was replaced by a full search.
    /// </summary>
    private void RaiseOnItemsUpdated()
    {
        OnItemsUpdated?.Invoke(this, new EventArgs());
    }
}
