/*
 * Shows one inbox tab's message list and keeps it in step with an inbox service, the main screen's
 * toolbar and saved state. Subclasses choose the tab through TabType, which picks the service
 * calls, the bundle keys and the pending-deletion user setting. Initialize sets _shouldInitialize,
 * and TabAppeared uses it to start the first load once. The service's cache and server callbacks
 * then fill InboxMessages. Swipes and multi-select change messages locally first, then call the
 * service, and deletions offer an undo toast. The _restored flag runs from ReloadFromBundle until
 * the next ViewAppeared, and while it is set, tab-change messages cannot reset a restored
 * selection mode.
 */
using System.Drawing;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Definitions.Molecules.ListView;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MeltaVo.Core.Code.Inbox.InboxDetail;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Utils;

namespace MeltaVo.Core.Code.Inbox.InboxTabs;

/// <summary>
/// Abstract base: each subclass only supplies TabType, and all list, selection and toolbar
/// behaviour is shared.
/// </summary>
public abstract class InboxBaseViewModel : BaseTabViewModel
{
    private readonly IInboxService _inboxService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    private readonly IMvxMessenger _messenger;
    private readonly IUserSettingService _userSettingService;
    /// <summary>
    /// Subscribed in ViewCreated and released in ViewDestroy, but only when the view is finishing.
    /// </summary>
    private MvxSubscriptionToken _inboxTabChangedToken;
    /// <summary>
    /// Persisted in the bundle, so a restored tab that never appeared before the save still runs
    /// its first load.
    /// </summary>
    private bool _shouldInitialize;
    /// <summary>
    /// Checked by OnInboxTabChanged so that tab-change messages arriving during restoration do not
    /// clear a restored selection mode.
    /// </summary>
    private bool _restored;

    private string _headerTitle;
    public string HeaderTitle
    {
        get => _headerTitle;
        set
        {
            _headerTitle = value;
            RaisePropertyChanged(() => HeaderTitle);
        }
    }

    /// <summary>
    /// These two labels feed MultiSelectMarkAsReadText, and ShouldBeRead picks between them.
    /// </summary>
    private string MarkAsReadText => TextService.Format(Messages.Messages.inbox_button_markasread_text, TextType.Action);
    private string MarkAsUnreadText => TextService.Format(Messages.Messages.inbox_button_markasunread_text, TextType.Action);

    private string _multiSelectMarkAsReadText;
    public string MultiSelectMarkAsReadText
    {
        get => _multiSelectMarkAsReadText;
        set
        {
            _multiSelectMarkAsReadText = value;
            RaisePropertyChanged(() => MultiSelectMarkAsReadText);
        }
    }

    public bool ShouldLeftSwipeOverShoot => true;
    public bool ShouldRightSwipeOverShoot => false;

    public string SwipeRightText => TextService.Format(Messages.Messages.inbox_swiperight_text, TextType.Action);
    public string SwipeLeftText => TextService.Format(Messages.Messages.actions_delete_message, TextType.Action);
    public string MultiSelectDeleteText => TextService.Format(Messages.Messages.actions_delete_message, TextType.Action);

    /// <summary>
    /// The view binds to this collection, so it is replaced or edited in place and never
    /// reassigned.
    /// </summary>
    public MvxObservableCollection<InboxMessage> InboxMessages { get; } = new();
    private bool _isLoading;

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            RaisePropertyChanged(() => IsLoading);
        }
    }

    private bool _isRefreshing;

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            _isRefreshing = value;
            RaisePropertyChanged(() => IsRefreshing);
        }
    }

    public string MultiSelectDeleteImageResource => "basic_trash";
    public string MultiSelectReadImageResource => "contact_email";
    public string EmptyViewMessageText => TextService.Format(Messages.Messages.inbox_no_message_found_text, TextType.Label);
    public string HeaderTitleText => TextService.Format(Messages.Messages.inbox_title, TextType.Title);
    private string _multiSelectHeaderText => TextService.Format(Messages.Messages.inbox_title_selected_text, TextType.Title);

    private bool _emptyViewEnabled;

    public bool EmptyViewEnabled
    {
        get => _emptyViewEnabled;
        set
        {
            _emptyViewEnabled = value;
            RaisePropertyChanged(() => EmptyViewEnabled);
            // The page background follows the empty state: plain Background when empty, the white
            // override otherwise; the field's initial value matches the non-empty case.
            ContextBasedPageBackgroundColor = _emptyViewEnabled
                ? ColorSets.Background
                : new OpcoOverrideColor(ColorSets.Background, RalrenorColors.UIWhite, ColorSets.Background);
        }
    }

    private Color _contextBasedPageBackgroundColor =
        new OpcoOverrideColor(ColorSets.Background, RalrenorColors.UIWhite, ColorSets.Background);

    public Color ContextBasedPageBackgroundColor
    {
        get => _contextBasedPageBackgroundColor;
        private set => SetProperty(ref _contextBasedPageBackgroundColor, value);
    }

    private bool _loadMoreEnabled;

    public bool LoadMoreEnabled
    {
        get => _loadMoreEnabled;
        private set
        {
            _loadMoreEnabled = value;
            RaisePropertyChanged(() => LoadMoreEnabled);
        }
    }

    private string _itemDeletedText => TextService.Format(Messages.Messages.inbox_message_deleted_text, TextType.Label);
    private string _itemsDeletedText => TextService.Format(Messages.Messages.inbox_message_multideleted_text, TextType.Label);
    private string _undoDeletionText => TextService.Format(Messages.Messages.inbox_message_undo_deletion_text, TextType.Action);

    private bool _inSelectionMode;

    public bool InSelectionMode
    {
        get => _inSelectionMode;
        // The setter has no equality check, so every assignment republishes the toolbar icons and
        // title; ViewAppeared relies on this to re-push them.
        set
        {
            _inSelectionMode = value;

            if (value)
            {
                // Entering selection mode recomputes the read/unread label from the current
                // selection and swaps the second right button to a close icon and clears the left
                // one.
                MultiSelectMarkAsReadText = ShouldBeRead() ? MarkAsReadText : MarkAsUnreadText;
                _messenger.Publish(new MainViewModelChangeSecondRightImageButtonResource(this, "basic_close"));
                _messenger.Publish(new MainViewModelChangeLeftImageButtonResource(this, string.Empty));
            }
            else
            {
                // Leaving restores the bulk-select icon and the back image on the left button.
                _messenger.Publish(new MainViewModelChangeSecondRightImageButtonResource(this, "basic_bulk_select"));
                _messenger.Publish(new MainViewModelChangeLeftImageButtonResource(this, ImageResourceBack));
            }

            // The title is rebuilt before publishing, so the main view shows either the selected
            // count or the plain inbox title.
            UpdateHeaderTitle();
            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
            RaisePropertyChanged(() => InSelectionMode);
        }
    }

    /// <summary>
    /// One command serves both directions: TabAppeared hands it to the main view as the second
    /// right button's action, which enters selection mode under the bulk-select icon and leaves it
    /// under the close icon.
    /// </summary>
    private IMvxAsyncCommand _closeMultiSelectCommand => MvxUtils.CreateAsyncCommand(() => InSelectionMode = !InSelectionMode);
    /// <summary>
    /// Each of these command getters builds a new command instance on every read.
    /// </summary>
    public IMvxAsyncCommand<ISelectableItem> ItemClickCommand => new MvxAsyncCommand<ISelectableItem>(InboxMessageClickedAsync);
    public IMvxAsyncCommand RefreshCommand => new MvxAsyncCommand(LoadFirstSetOfInboxMessagesAsync);
    public IMvxAsyncCommand<ISelectableItem> ItemSwipedLeftCommand => new MvxAsyncCommand<ISelectableItem>(ExecuteItemSwipedLeft);
    public IMvxAsyncCommand<ISelectableItem> ItemSwipedRightCommand => new MvxAsyncCommand<ISelectableItem>(ExecuteItemSwipedRight);
    public IMvxAsyncCommand<ISelectableItem> ItemSelectionChangedCommand => new MvxAsyncCommand<ISelectableItem>(async _ => await ExecuteItemSelectionChanged());
    public IMvxAsyncCommand MultiSelectDeleteCommand => new MvxAsyncCommand(ExecuteMultiSelectDeleteCommand);
    public IMvxAsyncCommand MultiSelectReadCommand => new MvxAsyncCommand(ExecuteMultiSelectReadCommand);
    /// <summary>
    /// Wrapping the load in an MvxNotifyTask stored in LoadingMoreTask lets the view observe the
    /// running page load.
    /// </summary>
    public IMvxAsyncCommand LoadMoreCommand => MvxUtils.CreateAsyncCommand(() => LoadingMoreTask = MvxNotifyTask.Create(ExecuteLoadMoreAsync));

    private MvxNotifyTask _loadingMoreTask;
    public MvxNotifyTask LoadingMoreTask { get => _loadingMoreTask; private set => SetProperty(ref _loadingMoreTask, value); }

    public string EmptyViewImageResource => (string)new OpcoOverrideString("inbox_empty", string.Empty, "inbox_empty");

    /// <summary>
    /// Raised from ViewAppeared when the tab's pending-deletion setting names a message still in
    /// the list.
    /// </summary>
    public event EventHandler<InboxMessageInfoEventArgs> InboxMessageDeletedFromDetails;
    protected abstract InboxMessageGroupType TabType { get; }

    /// <summary>
    /// Services are resolved through DependencyUtils, so subclasses construct with no arguments.
    /// </summary>
    protected InboxBaseViewModel()
    {
        _inboxService = DependencyUtils.Resolve<IInboxService>();
        _serviceErrorHandlingService = DependencyUtils.Resolve<IServiceErrorHandlingService>();
        _messenger = DependencyUtils.Resolve<IMvxMessenger>();
        _userSettingService = DependencyUtils.Resolve<IUserSettingService>();
    }

    /// <summary>
    /// Loading is deferred: this only arms _shouldInitialize, and TabAppeared performs the fetch.
    /// </summary>
    public override async Task Initialize()
    {
        await base.Initialize();
        _shouldInitialize = true;
        UpdateHeaderTitle();
    }

    public override void ViewCreated()
    {
        // The ??= keeps a recreated view from subscribing twice while an earlier token is still
        // held.
        _inboxTabChangedToken ??= _messenger.Subscribe<InboxTabChangedMessage>(OnInboxTabChanged);
        base.ViewCreated();
    }

    public override void ViewDestroy(bool viewFinishing = true)
    {
        // A destroy that is not finishing keeps the subscription, so the token survives view
        // recreation and ViewCreated reuses it.
        if (viewFinishing)
        {
            if (_inboxTabChangedToken != null)
            {
                _messenger.Unsubscribe<InboxTabChangedMessage>(_inboxTabChangedToken);
                _inboxTabChangedToken?.Dispose();
                _inboxTabChangedToken = null;
            }
        }

        base.ViewDestroy(viewFinishing);
    }

    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);
        // Keys are prefixed with the tab type's name so tabs sharing a bundle do not overwrite
        // each other, e.g. "Planning_shouldInitialize" for the Planning tab.
        SaveStateToBundle(bundle, $"{TabType}_shouldInitialize", _shouldInitialize);
        SaveStateToBundle(bundle, $"{TabType}InboxMessages", InboxMessages);
        SaveStateToBundle(bundle, $"{TabType}LoadMoreEnabled", LoadMoreEnabled);
        SaveStateToBundle(bundle, $"{TabType}InSelectionMode", InSelectionMode);
        SaveStateToBundle(bundle, $"{TabType}HeaderTitle", HeaderTitle);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);
        _restored = true;
        _shouldInitialize = ReloadFromBundle(state, $"{TabType}_shouldInitialize", _shouldInitialize);
        // The collection itself is passed because InboxMessages is get-only and must be filled in
        // place.
        ReloadFromBundle(state, $"{TabType}InboxMessages", InboxMessages);
        LoadMoreEnabled = ReloadFromBundle(state, $"{TabType}LoadMoreEnabled", LoadMoreEnabled);
        HeaderTitle = ReloadFromBundle(state, $"{TabType}HeaderTitle", HeaderTitle);
        // The backing field is set directly so restoring does not publish toolbar messages;
        // ViewAppeared later reassigns the property to publish them.
        _inSelectionMode = ReloadFromBundle(state, $"{TabType}InSelectionMode", InSelectionMode);
        // A restored list with zero messages turns the empty view on.
        EmptyViewEnabled = InboxMessages?.Count <= 0;
    }

    public override void TabAppeared()
    {
        base.TabAppeared();
        // The title and the toggle command are re-sent each time this tab appears, so the main
        // view reflects this tab rather than the previously shown one.
        _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        _messenger.Publish(new MainViewModelChangeSecondRightImageButtonClickCommand(this, _closeMultiSelectCommand));
        if (_shouldInitialize)
        {
            // The flag is cleared first, so later appearances do not reload. IsRefreshing is set
            // synchronously, so the spinner shows before the background load begins.
            _shouldInitialize = false;
            IsRefreshing = true;
            _ = Task.Run(async () => { await LoadFirstSetOfInboxMessagesAsync(); });
        }
    }

    public override void ViewAppeared()
    {
        base.ViewAppeared();

        // The pending-deletion id is read off the main thread and cleared before the event fires,
        // so each stored id is handled once even if the message is not in the list.
        _ = Task.Run(async () =>
        {
            // Planning uses its own setting; every other tab type shares the general one.
            var toBeDeletedInboxMessageIdUserSettings = TabType == InboxMessageGroupType.Planning
                ? UserSettings.ToBeDeletedPlanningInboxMessageId
                : UserSettings.ToBeDeletedGeneralInboxMessageId;
            var messageId = await _userSettingService.GetAsync(toBeDeletedInboxMessageIdUserSettings);
            if (!string.IsNullOrEmpty(messageId))
            {
                await _userSettingService.SetAsync(toBeDeletedInboxMessageIdUserSettings, string.Empty);
                var messageToDelete = InboxMessages.FirstOrDefault(x => x.MessageId == messageId);
                if (messageToDelete != null)
                {
                    InboxMessageDeletedFromDetails?.Invoke(this,
                        new InboxMessageInfoEventArgs(messageToDelete));
                }
            }
        });
        // Reassigning the same value runs the setter again to republish the selection-mode toolbar
        // after returning to this view.
        if (InSelectionMode)
        {
            InSelectionMode = InSelectionMode;
        }

        // Restoration is over once the view has appeared, so tab-change messages are honoured
        // again.
        _restored = false;
    }

    private async Task InboxMessageClickedAsync(object item)
    {
        // Items that are not InboxMessage are ignored.
        if (!(item is InboxMessage message)) return;

        if (!message.IsRead)
        {
            // The message is marked read locally and the service call is started without awaiting,
            // so navigation to the detail page is not held up by it.
            message.IsRead = true;
            _ = HandleReadUnreadServiceCallsAsync(message, true);
        }

        SendAnalytics(AnalyticsEvents.event_open_message);
        await NavigationService.Navigate<InboxDetailViewModel, InboxMessage>(message);
    }

    private async Task LoadFirstSetOfInboxMessagesAsync()
    {
        // IsLoading blocks overlapping initial loads. It is cleared only by the server success and
        // error callbacks, so a cache result alone keeps it set.
        if (IsLoading)
        {
            return;
        }
        
        IsRefreshing = true;
        IsLoading = true;
        // Requests a page of 20 and hands the service three callbacks: a cache result, a server
        // result with a has-more flag, and a server error.
        await _inboxService.GetInitialSetOfInboxMessagesAsync(20, TabType, OnGetInboxMessagesFromCacheSuccess,
            OnGetInboxMessagesFromServerSuccess, OnGetInboxMessagesFromServerError);
    }

    private async Task ExecuteLoadMoreAsync()
    {
        // The next page starts after the last listed message; with an empty list fromMessageId is
        // null.
        if (LoadMoreEnabled)
        {
            var fromMessageId = InboxMessages.LastOrDefault()?.MessageId;
            await _inboxService.GetNextSetOfInboxMessagesAsync(20, fromMessageId, TabType,
                OnGetInboxMessagesFromServerSuccess, OnGetInboxMessagesFromServerError);
        }
    }

    private Task OnGetInboxMessagesFromCacheSuccess(List<InboxMessage> inboxMessages)
    {
        InvokeOnMainThread(() =>
        {
            // The cached list replaces the contents as-is, with no reordering and no empty-view
            // update.
            InboxMessages.ReplaceWith(inboxMessages);
        });
        return Task.CompletedTask;
    }

    /// <summary>
    /// LoadMoreEnabled follows the server's has-more flag and is set before switching to the main
    /// thread.
    /// </summary>
    private async Task OnGetInboxMessagesFromServerSuccess(List<InboxMessage> inboxMessages, bool hasMore)
    {
        LoadMoreEnabled = hasMore;
        await InvokeOnMainThreadAsync(async () =>
        {
            IsRefreshing = false;
            // Merge: local messages whose ids the server did not return are appended to the server
            // list, so server copies win for duplicates. E.g. local [A,B,C] and server [B',D] give
            // [B',D,A,C], which is then sorted newest first. The passed-in list is modified.
            var existingMessages = InboxMessages.Where(x => !inboxMessages.Any(y => y.MessageId == x.MessageId))
                .ToList();
            inboxMessages.AddRange(existingMessages);

            var orderedInboxMessages =
                inboxMessages.OrderByDescending(message => message.CreationDate);
            InboxMessages.ReplaceWith(orderedInboxMessages);
            // No delay here, because no deletion animation is in progress.
            await ShowEmptyViewIfNeeded(false);
        });
        // IsLoading is cleared only after the main-thread update has finished.
        IsLoading = false;
    }

    private Task OnGetInboxMessagesFromServerError(ServiceStatus status)
    {
        IsLoading = false;
        InvokeOnMainThread(() =>
        {
            IsRefreshing = false;
            // The same operation name is reported for both initial-load and next-page failures.
            _serviceErrorHandlingService.HandleErrorServiceResponse(status, "GetNextSetOfInboxMessagesAsync");
        });
        return Task.CompletedTask;
    }

    private async Task ExecuteItemSwipedLeft(object item)
    {
        // Analytics is sent before the type check, so a swipe on a non-message item is still
        // logged.
        var properties = new Dictionary<string, object>
        {
            { AnalyticsEvents.parameter_deletion_method, AnalyticsEvents.value_method_swipe }
        };
        SendAnalytics(AnalyticsEvents.event_delete_messages, properties);

        if (!(item is InboxMessage message)) return;

        // The row is removed locally before the service delete; the toast's undo action puts it
        // back through UndoDeleteInboxMessage.
        InboxMessages.Remove(message);
        await _inboxService.DeleteInboxMessageAsync(message, TabType);
        await AppToastService.ShowToastWithAction(_itemDeletedText, _undoDeletionText,
            () => UndoDeleteInboxMessage(message), GetAnalyticsComponentName(), ToastState.Info,
            ToastDuration.LengthShort);
        // Delayed, so the empty view does not appear before the removal animation ends.
        await ShowEmptyViewIfNeeded(true);
    }

    private async Task ShowEmptyViewIfNeeded(bool delayed)
    {
        if (delayed)
        {
            // Waiting 200 ms lets the list's deletion animation finish before the list is swapped
            // for the empty view.
            var listViewDeletionAnimationDuration = TimeSpan.FromMilliseconds(200);
            await Task.Delay(listViewDeletionAnimationDuration);
        }

        // Zero messages shows the empty view; any message hides it.
        EmptyViewEnabled = InboxMessages?.Count > 0 ? false : true;
    }

    private async Task ExecuteItemSwipedRight(object item)
    {
        if (!(item is InboxMessage message)) return;
        
        // A right swipe toggles the read state, so the same gesture marks read or unread.
        message.IsRead = !message.IsRead;

        int index = InboxMessages.IndexOf(message);
        // Reassigning the same element at its index raises a replace notification, so the row
        // redraws with the new read state.
        InboxMessages[index] = message;

        if (message.IsRead)
        {
            var properties = new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_read_method, AnalyticsEvents.value_method_swipe }
            };
            SendAnalytics(AnalyticsEvents.event_mark_messages_read, properties);
        }
        else
        {
            var properties = new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_unread_method, AnalyticsEvents.value_method_swipe }
            };
            SendAnalytics(AnalyticsEvents.event_mark_messages_unread, properties);
        }

        // The service receives the toggled value, so the server matches the local change.
        await HandleReadUnreadServiceCallsAsync(message, message.IsRead);
    }

    /// <summary>
    /// newReadValue chooses between the mark-as-read and mark-as-unread service calls for the
    /// single message id.
    /// </summary>
    private async Task HandleReadUnreadServiceCallsAsync(InboxMessage item, bool newReadValue)
    {
        if (newReadValue)
        {
            await _inboxService.MarkInboxMessageAsReadAsync(item.MessageId, TabType);
        }
        else
        {
            await _inboxService.MarkInboxMessageAsUnreadAsync(item.MessageId, TabType);
        }
    }

    private Task ExecuteItemSelectionChanged()
    {
        var selectedItems = new List<InboxMessage>();
        foreach (var m in InboxMessages.Where(m => m.IsSelected))
        {
            selectedItems.Add(m);
        }

        // Each selection change refreshes the header count and the read/unread button label, then
        // pushes the new title to the main view.
        UpdateHeaderTitle();
        MultiSelectMarkAsReadText = ShouldBeRead() ? MarkAsReadText : MarkAsUnreadText;
        _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));

        return Task.CompletedTask;
    }

    private async Task ExecuteMultiSelectDeleteCommand()
    {
        // The whole deletion runs on the main thread, because it edits the bound collection and
        // the toast.
        await ThreadHelper.InvokeOnMainThreadAsync(async () =>
        {
            // The selection is copied to a list before removing, so removal does not disturb the
            // enumeration, and the same list is kept for undo.
            var itemsToDelete = InboxMessages.Where(m => m.IsSelected)?.ToList();
            if(itemsToDelete?.Count > 0)
            {
                var properties = new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_deletion_method, AnalyticsEvents.value_method_multiselect }
                };
                SendAnalytics(AnalyticsEvents.event_delete_messages, properties);

                foreach (var itemToDelete in itemsToDelete)
                {
                    InboxMessages.Remove(itemToDelete);
                }

                await _inboxService.DeleteInboxMessagesAsync(itemsToDelete, TabType);
                // The singular text is used for exactly one deleted item and the plural text
                // otherwise.
                await AppToastService.ShowToastWithAction(itemsToDelete.Count == 1 ? _itemDeletedText : _itemsDeletedText,
                    _undoDeletionText, () => UndoDeleteInboxMessages(itemsToDelete)
                    , GetAnalyticsComponentName(), ToastState.Info, ToastDuration.LengthShort);
            }

            // Selection mode ends even when nothing was selected, and the empty-view check waits
            // for the removal animation.
            InSelectionMode = false;
            await ShowEmptyViewIfNeeded(true);
        });
    }

    private async Task ExecuteMultiSelectReadCommand()
    {
        // Computed once before any change. If any selected message is unread, all selected become
        // read; otherwise all become unread. E.g. {read, unread} gives both read, and {read, read}
        // gives both unread.
        bool shouldBeRead = ShouldBeRead();

        if (shouldBeRead)
        {
            var properties = new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_read_method, AnalyticsEvents.value_method_multiselect }
            };
            SendAnalytics(AnalyticsEvents.event_mark_messages_read, properties);
        }
        else
        {
            var properties = new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_unread_method, AnalyticsEvents.value_method_multiselect }
            };
            SendAnalytics(AnalyticsEvents.event_mark_messages_unread, properties);
        }

        var selectedItems = new List<InboxMessage>();
        foreach (var message in InboxMessages.Where(m => m.IsSelected))
        {
            selectedItems.Add(message);
            message.IsRead = shouldBeRead;
        }

        // Selection mode ends after the local update but before the service calls, which then run
        // one after another.
        InSelectionMode = false;

        foreach (var message in selectedItems)
        {
            await HandleReadUnreadServiceCallsAsync(message, shouldBeRead);
        }
    }

    /// <summary>
    /// Reinserts the message at the position it takes among the current list sorted newest first.
    /// E.g. dates [10,8,5] plus a restored 7 sort to [10,8,7,5], so it is inserted at index 2. This
    /// assumes InboxMessages is already newest first.
    /// </summary>
    private async Task UndoDeleteInboxMessage(InboxMessage inboxMessage)
    {
        if (inboxMessage == null)
        {
            return;
        }

        SendAnalytics(AnalyticsEvents.event_undo_delete_messages);
        // Selection is reset, so the restored row does not come back looking selected.
        inboxMessage.IsSelected = false;
        var tempOrderedList = new List<InboxMessage>();
        tempOrderedList.AddRange(InboxMessages);
        tempOrderedList.Add(inboxMessage);
        tempOrderedList = tempOrderedList.OrderByDescending(x => x.CreationDate).ToList();
        var indexOfInboxMessage = tempOrderedList.IndexOf(inboxMessage);
        InboxMessages.Insert(indexOfInboxMessage, inboxMessage);

        await ShowEmptyViewIfNeeded(false);
        // The list is restored and the empty view updated before the service is told to undo.
        await _inboxService.UndoDeleteInboxMessageAsync(TabType, inboxMessage);
    }

    /// <summary>
    /// Restored messages are sorted newest first and inserted at their index in the final merged
    /// order. Earlier inserts are already in place, so later indexes line up. E.g. list [10,5] and
    /// restored [3,8] merge to [10,8,5,3]: 8 goes in at 1, then 3 at 3.
    /// </summary>
    private async Task UndoDeleteInboxMessages(List<InboxMessage> messages)
    {
        if (messages == null)
        {
            return;
        }

        SendAnalytics(AnalyticsEvents.event_undo_delete_messages);
        var tempMessages = messages.OrderByDescending(x => x.CreationDate).ToList();
        var tempOrderedList = new List<InboxMessage>();
        tempOrderedList.AddRange(InboxMessages);
        tempOrderedList.AddRange(tempMessages);
        tempOrderedList = tempOrderedList.OrderByDescending(x => x.CreationDate).ToList();

        foreach (var item in tempMessages)
        {
            item.IsSelected = false;
            var indexOfInboxMessage = tempOrderedList.IndexOf(item);
            InboxMessages.Insert(indexOfInboxMessage, item);
        }

        await ShowEmptyViewIfNeeded(false);
        await _inboxService.UndoDeleteInboxMessagesAsync(TabType, tempMessages);
    }

    private void UpdateHeaderTitle()
    {
        if (InSelectionMode)
        {
            // In selection mode the title is the selected count followed by the selected-text
            // label, e.g. "3 " plus that text.
            HeaderTitle = $"{InboxMessages.Count(x => x.IsSelected)} {_multiSelectHeaderText}";
        }
        else
        {
            HeaderTitle = HeaderTitleText;
        }
    }

    /// <summary>
    /// Switching tabs leaves selection mode, unless a restore from the bundle is still being
    /// applied.
    /// </summary>
    private void OnInboxTabChanged(InboxTabChangedMessage message)
    {
        if (_restored)
        {
            return;
        }

        InSelectionMode = false;
    }

    private bool ShouldBeRead()
    {
        int selectedAndUnreadMessagesCount = InboxMessages.Count(x => x.IsSelected && !x.IsRead);
        // True when at least one selected message is unread, which makes the bulk action "mark as
        // read".
        return selectedAndUnreadMessagesCount != 0;
    }
}
