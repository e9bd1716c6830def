/*
 * Hosts the main screen's header, tab bar and flyout menu, and lets hosted screens change the
 * header by publishing messenger messages instead of calling it. Initialize subscribes once, then
 * builds the flyout menu and loads the inbox badge count. ViewDestroy with viewFinishing true
 * disposes the subscription tokens. Titles and right-button values are stored per announcing
 * screen in weak tables, so when back reveals a screen that does not announce again, its header is
 * restored from them. _rightButtonSenders records which screen each right-button slot came from,
 * so a title from an unrelated screen clears that slot.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Models.Molecules.FlyoutMenus;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Main
{
    /// <summary>
    /// Host of every main-screen fragment (bound by MainActivity): header, tab bar (0 menu, 1 home,
    /// 2 inbox) and flyout menu. The hosted sub view models drive the header through the
    /// MainViewModelChange* messages.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Static so the name can be read without an instance; GetAnalyticsComponentName returns
        /// the same value.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.Main;

        /// <summary>
        /// ExecuteTabBarButtonClickedAsync matches on these three values and ignores any other
        /// index the view sends.
        /// </summary>
        private const int TabIndexMenu = 0;
        private const int TabIndexHome = 1;
        private const int TabIndexInbox = 2;

        private readonly IMvxMessenger _messenger;
        private readonly IUserService _userService;
        private readonly IInboxService _inboxService;
        /// <summary>
        /// Subscribe fills this list, and a non-empty list also stops Subscribe from subscribing
        /// twice. ViewDestroy disposes and clears it, which lets a later Subscribe run again.
        /// </summary>
        private readonly List<MvxSubscriptionToken> _tokens = new List<MvxSubscriptionToken>();
        private FlyoutMenuItemsHelper _flyoutMenuItemsHelper;
        /// <summary>
        /// Set while a badge request is in flight, so overlapping RefreshBadgeCountAsync calls
        /// return at once instead of sending a second request. Such calls can come from Initialize,
        /// UpdateBadgeCountMessage or back.
        /// </summary>
        private bool _isUpdatingBadgeCount;
        // The title each hosted screen announced last (the screen held weakly), shown again by back.
        private readonly ConditionalWeakTable<object, string> _announcedTitles = new ConditionalWeakTable<object, string>();
        // Likewise the right buttons it announced last (first and second image, first and second command); and the
        // screen each right button shown came from.
        private readonly ConditionalWeakTable<object, object[]> _announcedRightButtons = new ConditionalWeakTable<object, object[]>();
        /// <summary>
        /// Its length sets the slot count everywhere, including the arrays AnnounceRightButton
        /// creates. A null entry means the slot was set with no sender; OnfScreen treats that as
        /// matching only a null sender.
        /// </summary>
        private readonly object[] _rightButtonSenders = new object[4];

        /// <summary>
        /// Kept as fields so ResetHeader can restore them; the constructor starts the header with
        /// the same values.
        /// </summary>
        private readonly Color _defaultHeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, Color.Transparent, PrinoraColors.Grey10);
        private readonly Color _defaultHeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite);

        public MainViewModel(IMvxMessenger messenger, IUserService userService, IInboxService inboxService)
        {
            _messenger = messenger;
            _userService = userService;
            _inboxService = inboxService;

            // Writes the backing fields directly, so no property change is raised during
            // construction.
            _headerBackgroundColor = _defaultHeaderBackgroundColor;
            _headerTextAndButtonTintColor = _defaultHeaderTextAndButtonTintColor;
            // ResetHeader applies this same starting value again.
            _isDividerHidden = new OpcoOverrideBool(false, true, false);

            TabBarButtonClickedCommand = new MvxAsyncCommand<int>(ExecuteTabBarButtonClickedAsync);
            SubViewChangedThroughBackButtonClickCommand = new MvxAsyncCommand<IEnumerable<object>>(ExecuteSubViewChangedThroughBackButtonClickAsync);
            // Both buttons close the flyout first through CloseFlyoutAndNavigateAsync, the same
            // wrapper that RefreshFlyoutMenuAsync puts around menu item commands.
            CreateAccountButtonCommand = new MvxAsyncCommand(() => CloseFlyoutAndNavigateAsync(() => NavigationService.Navigate<CreateAccountFormViewModel>()));
            LoginButtonCommand = new MvxAsyncCommand(() => CloseFlyoutAndNavigateAsync(() => NavigationService.Navigate<LoginViewModel, LoginNavigationParameter>(new LoginNavigationParameter { CanGoBack = true })));
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #region Header

        private string _headerTitle;
        public string HeaderTitle
        {
            get => _headerTitle;
            set => SetProperty(ref _headerTitle, value);
        }

        private Color _headerBackgroundColor;
        public Color HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set => SetProperty(ref _headerBackgroundColor, value);
        }

        private Color _headerTextAndButtonTintColor;
        public Color HeaderTextAndButtonTintColor
        {
            get => _headerTextAndButtonTintColor;
            set => SetProperty(ref _headerTextAndButtonTintColor, value);
        }

        private bool _isDividerHidden;
        public bool IsDividerHidden
        {
            get => _isDividerHidden;
            set => SetProperty(ref _isDividerHidden, value);
        }

        private Color _endBackgroundColor = Color.Empty;
        public Color EndBackgroundColor
        {
            get => _endBackgroundColor;
            set => SetProperty(ref _endBackgroundColor, value);
        }

        private RgnGradientColor _gradientBackgroundColor;
        public RgnGradientColor GradientBackgroundColor
        {
            get => _gradientBackgroundColor;
            set => SetProperty(ref _gradientBackgroundColor, value);
        }

        private bool _hasScrollabelDivider;
        public bool HasScrollabelDivider
        {
            get => _hasScrollabelDivider;
            set => SetProperty(ref _hasScrollabelDivider, value);
        }

        /// <summary>
        /// The override has no setter, so OnLeftImageButtonResource and ResetHeader write this
        /// field and raise the change themselves.
        /// </summary>
        private string _imageResourceBack = string.Empty;
        public override string ImageResourceBack => _imageResourceBack;

        private string _firstRightImageButtonResource = string.Empty;
        public string FirstRightImageButtonResource
        {
            get => _firstRightImageButtonResource;
            set => SetProperty(ref _firstRightImageButtonResource, value);
        }

        private string _secondRightImageButtonResource = string.Empty;
        public string SecondRightImageButtonResource
        {
            get => _secondRightImageButtonResource;
            set => SetProperty(ref _secondRightImageButtonResource, value);
        }

        private IMvxAsyncCommand _firstRightImageButtonClickCommand;
        public IMvxAsyncCommand FirstRightImageButtonClickCommand
        {
            get => _firstRightImageButtonClickCommand;
            set => SetProperty(ref _firstRightImageButtonClickCommand, value);
        }

        private IMvxAsyncCommand _secondRightImageButtonClickCommand;
        public IMvxAsyncCommand SecondRightImageButtonClickCommand
        {
            get => _secondRightImageButtonClickCommand;
            set => SetProperty(ref _secondRightImageButtonClickCommand, value);
        }

        #endregion

        #region Tab bar

        public string TabBarItemMenuResource => "basic_menu";
        public string TabBarItemBarHomeResource => "basic_home";
        public string TabBarItemInboxResource => "basic_inbox";

        public string TabBarItemMenuTitle => TextService.Format(Core.Messages.Messages.main_tabitem_menu_action, TextType.Action);
        public string TabBarItemHomeTitle => TextService.Format(Core.Messages.Messages.main_tabitem_home_action, TextType.Action);
        public string TabBarItemInboxTitle => TextService.Format(Core.Messages.Messages.main_tabitem_inbox_action, TextType.Action);

        /// <summary>
        /// Starts on home. ShowTitle and the home and inbox tab commands move it; the menu tab
        /// never does.
        /// </summary>
        private int _tabBarCurrentIndex = TabIndexHome;
        public int TabBarCurrentIndex
        {
            get => _tabBarCurrentIndex;
            set => SetProperty(ref _tabBarCurrentIndex, value);
        }

        private int _badgeCount;
        public int BadgeCount
        {
            get => _badgeCount;
            set
            {
                // IsBadgeCountVisible is computed, so its change is raised after every assignment,
                // even when SetProperty found the value unchanged.
                SetProperty(ref _badgeCount, value);
                RaisePropertyChanged(() => IsBadgeCountVisible);
            }
        }

        /// <summary>
        /// A zero or negative count hides the badge.
        /// </summary>
        public bool IsBadgeCountVisible => BadgeCount > 0;

        /// <summary>
        /// Only a fully registered user has an inbox.
        /// </summary>
        public bool IsInboxHidden => !_userService.HasFullyRegisteredUser();

        public IMvxAsyncCommand<int> TabBarButtonClickedCommand { get; }

        /// <summary>
        /// Back showed the sub view underneath again; its parameter is that sub view: the tab it shows (when a tab
        /// bar) first, then the sub view itself.
        /// </summary>
        public IMvxAsyncCommand<IEnumerable<object>> SubViewChangedThroughBackButtonClickCommand { get; }

        /// <summary>
        /// ViewAppeared sets this and ViewDisappeared clears it.
        /// </summary>
        public bool IsMainViewModelVisible { get; set; }

        #endregion

        #region Flyout menu

        private bool _isFlyoutMenuVisible;
        public bool IsFlyoutMenuVisible
        {
            get => _isFlyoutMenuVisible;
            set => SetProperty(ref _isFlyoutMenuVisible, value);
        }

        private bool _resetScrollPositionAfterHideAnimationCompleted = true;
        public bool ResetScrollPositionAfterHideAnimationCompleted
        {
            get => _resetScrollPositionAfterHideAnimationCompleted;
            set => SetProperty(ref _resetScrollPositionAfterHideAnimationCompleted, value);
        }

        private IList<object> _flyoutMenuItems = new List<object>();
        public IList<object> FlyoutMenuItems
        {
            get => _flyoutMenuItems;
            set => SetProperty(ref _flyoutMenuItems, value);
        }

        private FlyoutMenuHeaderModel _flyoutMenuHeaderModel;
        public FlyoutMenuHeaderModel FlyoutMenuHeaderModel
        {
            get => _flyoutMenuHeaderModel;
            set => SetProperty(ref _flyoutMenuHeaderModel, value);
        }

        public IMvxAsyncCommand CreateAccountButtonCommand { get; }

        public IMvxAsyncCommand LoginButtonCommand { get; }

        /// <summary>
        /// Created on first use, so the helper is not built until the first flyout refresh.
        /// </summary>
        private FlyoutMenuItemsHelper FlyoutMenuItemsHelper => _flyoutMenuItemsHelper ??= new FlyoutMenuItemsHelper();

        #endregion

        #region Lifecycle

        /// <summary>
        /// Subscribing comes first, so role, status and language messages published while the menu
        /// and badge load still trigger their handlers.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            Subscribe();
            await RefreshFlyoutMenuAsync();
            await RefreshBadgeCountAsync();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ScreenTracker?.ScreenAppeared(this);
            IsMainViewModelVisible = true;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            IsMainViewModelVisible = false;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Subscriptions are released only when the view is finishing. A destroy with
            // viewFinishing false keeps them, so header messages still arrive.
            if (viewFinishing)
            {
                foreach (var token in _tokens)
                {
                    token.Dispose();
                }
                _tokens.Clear();
            }
        }

        #endregion

        #region Messages

        private void Subscribe()
        {
            // A second Initialize passes through here without adding handlers, because the tokens
            // from the first call are still held.
            if (_messenger == null || _tokens.Count > 0)
            {
                return;
            }

            _tokens.Add(_messenger.Subscribe<MainViewModelChangeTitleMessage>(OnTitleMessage));
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeDividerVisibilityMessage>(m => IsDividerHidden = m.IsHidden));
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeHeaderColorsMessage>(OnHeaderColorsMessage));
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeResetHeaderMessage>(_ => ResetHeader()));
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeLeftImageButtonResource>(OnLeftImageButtonResource));
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeFirstRightImageButtonResource>(m => AnnounceRightButton(m.Sender, 0, m.Resource)));
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeSecondRightImageButtonResource>(m => AnnounceRightButton(m.Sender, 1, m.Resource)));
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeFirstRightImageButtonClickCommand>(m => AnnounceRightButton(m.Sender, 2, m.Command)));
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeSecondRightImageButtonClickCommand>(m => AnnounceRightButton(m.Sender, 3, m.Command)));
            // The count has two sources: this message sets it directly, while
            // UpdateBadgeCountMessage makes RefreshBadgeCountAsync fetch it from the inbox
            // service.
            _tokens.Add(_messenger.Subscribe<MainViewModelChangeBadgeCountMessage>(m => BadgeCount = m.BadgeCount));
            _tokens.Add(_messenger.Subscribe<UpdateBadgeCountMessage>(async _ => await RefreshBadgeCountAsync()));
            // Role, registration-status and active-status changes all rebuild the flyout menu,
            // which also re-raises IsInboxHidden.
            _tokens.Add(_messenger.Subscribe<MvxUserRolesUpdatedMessage>(async _ => await RefreshFlyoutMenuAsync()));
            _tokens.Add(_messenger.Subscribe<MvxGoRegistrationStatusChangedMessage>(async _ => await RefreshFlyoutMenuAsync()));
            _tokens.Add(_messenger.Subscribe<GoActiveStatusChangedMessage>(async _ => await RefreshFlyoutMenuAsync()));
            // A language change re-reads the tab titles and rebuilds the menu, so their texts are
            // formatted again.
            _tokens.Add(_messenger.Subscribe<LanguageChangedInLanguageSelectionModal>(async _ => await OnLanguageChangedAsync()));
        }

        /// <summary>
        /// Every hosted screen announces its title when it appears, so the sender also tells when
        /// the home or inbox tab bar item is current; other screens leave the selection as it is.
        /// </summary>
        private void OnTitleMessage(MainViewModelChangeTitleMessage message)
        {
            if (message.Sender != null)
            {
                // A title from a null sender is shown but not stored, so back can never restore
                // it.
                _announcedTitles.AddOrUpdate(message.Sender, message.Title);
            }
            ShowTitle(message.Sender, message.Title);
            // A right button shown for another screen (neither this one, its tab or tab bar, nor another tab of that bar) goes.
            for (var slot = 0; slot < _rightButtonSenders.Length; slot++)
            {
                // Example: a tab bar set slot 0, and one of its tabs now announces a title.
                // HoldsTab(bar, tab) holds, so slot 0 stays. A title from an unrelated screen
                // finds no match and clears the slot, as does any titled sender when the slot's
                // sender is null.
                if (!OfOneScreen(_rightButtonSenders[slot], message.Sender))
                {
                    ShowRightButton(slot, null, null);
                }
            }
        }

        // A tab bar and the tabs it holds are one screen; so are two tabs of a tab bar that announced a right button.
        private bool OfOneScreen(object a, object b) => a == b || HoldsTab(a, b) || HoldsTab(b, a) || _announcedRightButtons.Any(bar => HoldsTab(bar.Key, a) && HoldsTab(bar.Key, b));

        /// <summary>
        /// Membership is checked by type: any instance of a type listed in bar.Tabs counts. A null
        /// Tabs list, a null tab or a sender that is not a tab bar yields false.
        /// </summary>
        private static bool HoldsTab(object tabBar, object tab) => tabBar is BaseTabBarViewModel bar && tab != null && bar.Tabs?.Contains(tab.GetType()) == true;

        private void AnnounceRightButton(object sender, int slot, object value)
        {
            if (sender != null)
            {
                // The per-screen array is created on the first announcement with one entry per
                // slot and then updated in place, so the screen's other slots keep their earlier
                // values.
                _announcedRightButtons.GetValue(sender, _ => new object[_rightButtonSenders.Length])[slot] = value;
            }
            // The value is shown even when the sender is null, but in that case back cannot
            // restore it.
            ShowRightButton(slot, sender, value);
        }

        /// <summary>
        /// Returns null for a null sender, for a screen that never announced, or for a slot it left
        /// empty. The back handler reads null as "try the next sub view".
        /// </summary>
        private object AnnouncedRightButton(object sender, int slot) => sender != null && _announcedRightButtons.TryGetValue(sender, out var buttons) ? buttons[slot] : null;

        private void ShowRightButton(int slot, object sender, object value)
        {
            // Recording the sender lets OnTitleMessage decide later whether this slot belongs to
            // the screen now titled.
            _rightButtonSenders[slot] = sender;
            switch (slot)
            {
                case 0:
                    // Image slots turn null into an empty string, while command slots take null as
                    // it is. A value of the wrong type for its slot throws on the cast.
                    FirstRightImageButtonResource = (string)value ?? string.Empty;
                    break;
                case 1:
                    SecondRightImageButtonResource = (string)value ?? string.Empty;
                    break;
                case 2:
                    FirstRightImageButtonClickCommand = (IMvxAsyncCommand)value;
                    break;
                // Covers slot 3 and any other slot number.
                default:
                    SecondRightImageButtonClickCommand = (IMvxAsyncCommand)value;
                    break;
            }
        }

        private void ShowTitle(object sender, string title)
        {
            HeaderTitle = title;
            // Only home, inbox and inbox tab bar senders change the selection. For example,
            // InboxTabBarViewModel selects index 2, while any other sender leaves the current
            // index as it was.
            if (sender is HomeSubViewModel)
            {
                TabBarCurrentIndex = TabIndexHome;
            }
            else if (sender is InboxBaseViewModel || sender is InboxTabBarViewModel)
            {
                TabBarCurrentIndex = TabIndexInbox;
            }
        }

        private void OnHeaderColorsMessage(MainViewModelChangeHeaderColorsMessage message)
        {
            // Each colour is optional. A missing one keeps the current value, which may come from
            // an earlier message rather than the default.
            if (message.HeaderBackgroundColor.HasValue)
            {
                HeaderBackgroundColor = message.HeaderBackgroundColor.Value;
            }

            if (message.HeaderTextAndButtonTintColor.HasValue)
            {
                HeaderTextAndButtonTintColor = message.HeaderTextAndButtonTintColor.Value;
            }
        }

        private void OnLeftImageButtonResource(MainViewModelChangeLeftImageButtonResource message)
        {
            // A null resource is stored as empty, matching the initial value and what ResetHeader
            // sets.
            _imageResourceBack = message.Resource ?? string.Empty;
            RaisePropertyChanged(() => ImageResourceBack);
        }

        /// <summary>
        /// Restores the colours, divider, right buttons and left image, but leaves the title and
        /// tab selection unchanged. The per-screen announcements stay stored, so back can still
        /// bring those buttons back.
        /// </summary>
        private void ResetHeader()
        {
            HeaderBackgroundColor = _defaultHeaderBackgroundColor;
            HeaderTextAndButtonTintColor = _defaultHeaderTextAndButtonTintColor;
            IsDividerHidden = new OpcoOverrideBool(false, true, false);
            for (var slot = 0; slot < _rightButtonSenders.Length; slot++)
            {
                ShowRightButton(slot, null, null);
            }
            _imageResourceBack = string.Empty;
            RaisePropertyChanged(() => ImageResourceBack);
        }

        private async Task OnLanguageChangedAsync()
        {
            // The tab titles are computed on each read, so raising their change makes the view
            // format them again in the new language.
            await RaisePropertyChanged(() => TabBarItemMenuTitle);
            await RaisePropertyChanged(() => TabBarItemHomeTitle);
            await RaisePropertyChanged(() => TabBarItemInboxTitle);
            await RefreshFlyoutMenuAsync();
        }

        #endregion

        #region Commands

        private async Task ExecuteTabBarButtonClickedAsync(int index)
        {
            // Menu toggles the flyout without touching the selection. Home and inbox close the
            // flyout and select their index before navigating, so the bar updates before the
            // target screen announces its title.
            switch (index)
            {
                case TabIndexMenu:
                    IsFlyoutMenuVisible = !IsFlyoutMenuVisible;
                    break;
                case TabIndexHome:
                    IsFlyoutMenuVisible = false;
                    TabBarCurrentIndex = TabIndexHome;
                    await NavigationService.Navigate<HomeSubViewModel>();
                    break;
                case TabIndexInbox:
                    IsFlyoutMenuVisible = false;
                    TabBarCurrentIndex = TabIndexInbox;
                    // The parameter's Type names the inbox tab to show first.
                    await NavigationService.Navigate<InboxTabBarViewModel, InboxTabsNavigationParameter>(new InboxTabsNavigationParameter { Type = typeof(InboxGeneralViewModel) });
                    break;
            }
        }

        private async Task ExecuteSubViewChangedThroughBackButtonClickAsync(IEnumerable<object> subViews)
        {
            // Any back step closes the flyout, whichever sub view comes back.
            IsFlyoutMenuVisible = false;
            // A sub view left underneath does not appear again, so it does not announce its title again: the title
            // it announced last is shown again, with its tab bar item as when it appeared.
            foreach (var subView in subViews ?? new object[0])
            {
                // Parameter order sets priority: the first sub view with a stored title wins, so
                // the shown tab is preferred over its tab bar when both announced one.
                if (subView != null && _announcedTitles.TryGetValue(subView, out var title))
                {
                    ShowTitle(subView, title);
                    break;
                }
            }
            // Nor its right buttons: each shows as the sub view (its tab first) or its tab bar announced it last.
            for (var slot = 0; slot < _rightButtonSenders.Length; slot++)
            {
                // Each slot is resolved separately. If the tab announced slot 2 but only its tab
                // bar announced slot 0, slot 2 comes from the tab and slot 0 from the bar. If no
                // sub view announced a slot, the sender is null and the slot is cleared.
                var sender = subViews?.FirstOrDefault(v => AnnouncedRightButton(v, slot) != null);
                ShowRightButton(slot, sender, AnnouncedRightButton(sender, slot));
            }
            // Back also reloads the badge count, subject to the same registration check and
            // in-flight guard.
            await RefreshBadgeCountAsync();
        }

        private async Task CloseFlyoutAndNavigateAsync(System.Func<Task> navigate)
        {
            // The flyout is hidden before navigation is awaited, so it is already closed while the
            // target screen opens.
            IsFlyoutMenuVisible = false;
            await navigate();
        }

        #endregion

        #region Data

        private async Task RefreshFlyoutMenuAsync()
        {
            // A failure is logged and swallowed, and steps already done remain. If the item build
            // fails, the new header model stays next to the previous items.
            try
            {
                FlyoutMenuHeaderModel = await FlyoutMenuItemsHelper.CreateFlyoutMenuHeaderModelAsync(CreateAccountButtonCommand, LoginButtonCommand);

                var items = await FlyoutMenuItemsHelper.CreateNavigationCategoriesAndNavigationItemsAsync();
                // A tap on a menu item also closes the flyout.
                foreach (var item in items)
                {
                    // Only NavigationItem entries with a command are wrapped; categories and other
                    // entries pass through unchanged. The original command is captured in a local
                    // so the wrapper does not end up calling itself.
                    if (item is NavigationItem navigationItem && navigationItem.ClickCommand != null)
                    {
                        var clickCommand = navigationItem.ClickCommand;
                        navigationItem.ClickCommand = new MvxAsyncCommand(() => CloseFlyoutAndNavigateAsync(() => clickCommand.ExecuteAsync()));
                    }
                }

                // Assigned only after wrapping, so the view never binds items whose taps leave the
                // flyout open.
                FlyoutMenuItems = items;
                // IsInboxHidden is read from the user service, so its change is raised here. Every
                // path that rebuilds the menu (Initialize, roles, registration, active status,
                // language) therefore also refreshes inbox visibility.
                await RaisePropertyChanged(() => IsInboxHidden);
            }
            catch (System.Exception e)
            {
                LogTrace.TaggedTrace(nameof(MainViewModel), $"{nameof(RefreshFlyoutMenuAsync)} failed", e);
            }
        }

        private async Task RefreshBadgeCountAsync()
        {
            // Skips while a request is running or when the user is not fully registered. In both
            // cases the last count stays shown.
            if (_isUpdatingBadgeCount || !_userService.HasFullyRegisteredUser())
            {
                return;
            }

            // Set before the await and cleared in finally, so a failed request does not block
            // later refreshes; the exception itself still reaches the caller.
            _isUpdatingBadgeCount = true;
            try
            {
                BadgeCount = await _inboxService.GetBadgeCountAsync(InboxMessageGroupType.All);
            }
            finally
            {
                _isUpdatingBadgeCount = false;
            }
        }

        #endregion
    }
}
