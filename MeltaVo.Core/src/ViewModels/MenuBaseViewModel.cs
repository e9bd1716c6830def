/*
 * Base view model for screens that have a menu bar, a navigation sub-view-model and an inbox badge
 * count. Prepare builds the bar and starts listening for badge-update messages. ViewCreated
 * resumes listening and refreshes the count if listening had stopped, while ViewDestroy ends both
 * the badge and role-update subscriptions. Initialize builds and initializes the navigation
 * sub-view-model before the base initialization runs. Each fetched badge count is raised both as a
 * property change and as an OnBadgeCountChanged event, and the current sub-view-model type is kept
 * in the state bundle by its full name.
 */
using MeltaVo.Core.Base;
using System.Collections.Generic;
using MeltaVo.Core.ViewModels.Navigation.Model;
using MvvmCross.Commands;
using MeltaVo.Core.Factories;
using MvvmCross;
using MvvmCross.IoC;
using MeltaVo.Core.SubViewModels.Navigation;
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Main.Events;
using MeltaVo.Core.Code.Inbox.Common;
using MvvmCross.ViewModels;
using MeltaVo.Core.SubViewModels.Home;
using MeltaVo.Core.Code.Inbox.InboxTabBar;

namespace MeltaVo.Core.ViewModels
{
    public abstract class MenuBaseViewModel : BaseViewModel
    {
        #region AnalyticsConstants

        /// <summary>
        /// Passed to the navigation command factory when the Home and Inbox commands are created.
        /// </summary>
        public const string AnalyticsComponentName = "menubaseviewmodel";
        private const string analyticsControlTypeMenuPanel = "menupanel";
        private const string analyticsTechnicalFunctionalityNameChangeMenu = "changemenu";
        private const string analyticsActionTypeOpen = "open";
        private const string analyticsActionTypeClose = "close";

        #endregion

        [MvxInject]
        public IInboxService InboxMessageService { get; set; }

        private string mMenuMenuTitle = string.Empty;

        private string mMenuHomeTitle = string.Empty;

        private string mMenuInboxTitle = string.Empty;

        [MvxInject]
        public INavigationCommandFactory NavigationCommandFactory { get; set; }

        /// <summary>
        /// True while a badge fetch is running; DoRefreshBadgeCount returns early while it is set,
        /// so overlapping refreshes are dropped rather than queued.
        /// </summary>
        private bool isUpdatingBadgeCount = false;

        protected MenuBaseViewModel()
        {
        }

		public override void Prepare()
		{
			base.Prepare();
            SetupMenuBar();
            // Setting the flag here keeps the first ViewCreated from firing an extra refresh right
            // after Prepare.
            _isListeningToUpdates = true;
            SubscribeToBadgeCountUpdates();
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            // After transition between other screens and the main screen we need to update
            // the badge count.
            if (!_isListeningToUpdates)
            {
                RefreshBadgeCountCommand.Execute();
            }
            // SubscribeToBadgeCountUpdates checks its token, so calling it again after Prepare
            // does not add a second subscription.
            _isListeningToUpdates = true;
            SubscribeToBadgeCountUpdates();
            NavigationViewModel?.SubscribeForGoRoleNavigationUpdates();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            NavigationViewModel?.UnsubscribeFromRoleUpdates();
            // Clearing the flag makes the next ViewCreated refresh the badge, because messages
            // sent while the view was gone were not received.
            _isListeningToUpdates = false;
            UnsubscribeToBadgeCountUpdates();
        }

        /// <summary>
        /// Null whenever no badge subscription is held; subscribe and unsubscribe both decide what
        /// to do from it.
        /// </summary>
        MvxSubscriptionToken _inboxItemClickedToken;
        bool _isListeningToUpdates = false;

        private void SubscribeToBadgeCountUpdates()
        {
            if (_inboxItemClickedToken == null)
            {
                // If the messenger cannot be resolved, the token stays null and the next call
                // tries again.
                _inboxItemClickedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<UpdateBadgeCountMessage>(OnReceiverPresentMessage);
            }
        }

        private void UnsubscribeToBadgeCountUpdates()
        {
            if (_inboxItemClickedToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<UpdateBadgeCountMessage>(_inboxItemClickedToken);
                _inboxItemClickedToken?.Dispose();
                // Nulling the token lets a later SubscribeToBadgeCountUpdates subscribe again.
                _inboxItemClickedToken = null;
            }
        }

        private void OnReceiverPresentMessage(UpdateBadgeCountMessage message)
        {
            RefreshBadgeCountCommand.Execute();
        }

        public override async Task Initialize()
        {
            // Navigation is set up first, so NavigationViewModel exists before the base
            // initialization runs.
            await EnsureNavigation();
            await base.Initialize();
        }

        private void SetupMenuBar()
        {
            // The Menu and Home items are always present, and the Menu item is given no click
            // command here.
            var menuItems = new List<MenuBarItem>(){
                new MenuBarItem()
                {
                    MenuBarType = MenuBarItemType.Menu,
                    IconName = "ic_menu"
                },
                new MenuBarItem()
                {
                    MenuBarType = MenuBarItemType.Home,
                    IconName = "ic_home",
                    ClickCommand = HomeClickedCommand
                }
            };
            
            // The Inbox item is added only for a fully registered user, so an unregistered user
            // sees two items, not three; DoRefreshBadgeCount skips the same users.
            if (
                UserService.HasFullyRegisteredUser()
            )
            {
                menuItems.Add(new MenuBarItem()
                {
                    MenuBarType = MenuBarItemType.Inbox,
                    IconName = "ic_alert",
                    ClickCommand = InboxClickedCommand
                });
            }
            MenuBarItems = menuItems;
        }
        private const string KeyCurrentSubViewModelTypeName = "CurrentSubViewModelTypeName";

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            if (mCurrentSubViewModel != null)
            {
                // The type is stored by full name so that Type.GetType can turn it back into a
                // Type in ReloadFromBundle.
                bundle.Data.Add(KeyCurrentSubViewModelTypeName, mCurrentSubViewModel.FullName);
            }
            base.SaveStateToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            if (state.Data.ContainsKey(KeyCurrentSubViewModelTypeName))
            {
                // Writing the field directly skips the setter, so a restore neither raises
                // RaiseSubviewChanged nor refreshes the badge; Type.GetType yields null for a name
                // it cannot resolve.
                mCurrentSubViewModel = Type.GetType(state.Data[KeyCurrentSubViewModelTypeName]);
            }
            base.ReloadFromBundle(state);
        }

        /// <summary>
        /// An existing navigation sub-view-model is reused, but its parent assignment, Prepare and
        /// Initialize run again on every call.
        /// </summary>
        public async Task EnsureNavigation()
        {
            if (NavigationViewModel == null)
            {
                NavigationViewModel = DependencyUtils.IoCConstruct<NavigationSubViewModel>();
            }

            // When construction gives null, the method logs and returns with NavigationViewModel
            // still null, which the null-conditional calls in ViewCreated and ViewDestroy allow.
            if (NavigationViewModel == null)
            {
                LogTrace.TaggedTrace(nameof(MenuBaseViewModel), $"EnsureNavigation: navigation viewmodel could not be constructed");
                return;
            }
            NavigationViewModel.ParentViewModel = this;
            NavigationViewModel.Prepare();
            await NavigationViewModel.Initialize();
            // Raised only after initialization, so bindings see a sub-view-model that is ready.
            await RaisePropertyChanged(() => NavigationViewModel);
        }

        public NavigationSubViewModel NavigationViewModel { get; private set;}

        List<MenuBarItem> mMenuBarItems;
        public List<MenuBarItem> MenuBarItems
        {
            get { return mMenuBarItems; }
            set
            {
                mMenuBarItems = value;
                RaisePropertyChanged(()=> MenuBarItems);
            }
        }

        IMvxCommand mHomeClickCommand;

        /// <summary>
        /// Created lazily on first read; SetupMenuBar reads it during Prepare, so
        /// NavigationCommandFactory must already be injected by then.
        /// </summary>
        public IMvxCommand HomeClickedCommand => mHomeClickCommand
            ?? (mHomeClickCommand = NavigationCommandFactory.Create(AppScreen.Home, AnalyticsComponentName));

        IMvxCommand mInboxClickCommand;

        public IMvxCommand InboxClickedCommand => mInboxClickCommand
            ?? (mInboxClickCommand = NavigationCommandFactory.Create(AppScreen.InboxGeneral, AnalyticsComponentName));

        Type mCurrentSubViewModel;
        public Type CurrentSubViewModel
        {
            get => mCurrentSubViewModel; set
            {
                {
                    // Comparing before assigning means that setting the same type again raises
                    // nothing.
                    bool isModified = (value != mCurrentSubViewModel);
                    mCurrentSubViewModel = value;
                    if (isModified)
                    {
                        RaiseSubviewChanged();
                    }
                }
            }
        }

        public void RaiseSubviewChanged()
        {
            RaisePropertyChanged(() => NavigationViewModel);
            RaisePropertyChanged(() => ScreenTitle);
            // Only the Home and InboxTabBar sub-views trigger a badge refresh; other types update
            // just the navigation and title bindings.
            if (CurrentSubViewModel == typeof(HomeSubViewModel)
                || CurrentSubViewModel == typeof(InboxTabBarViewModel))
            {
                RefreshBadgeCountCommand.Execute();
            }
        }

        IMvxAsyncCommand mRefreshBadgeCountCommand;

        /// <summary>
        /// Exposed as IMvxCommand so callers can call Execute synchronously, which starts
        /// DoRefreshBadgeCount without waiting for it.
        /// </summary>
        public IMvxCommand RefreshBadgeCountCommand => mRefreshBadgeCountCommand
            ?? (mRefreshBadgeCountCommand = new MvxAsyncCommand(DoRefreshBadgeCount));

        private async Task DoRefreshBadgeCount()
        {
            // For example, a badge message that arrives during a fetch returns here; the count
            // then comes only from the fetch already running.
            if (isUpdatingBadgeCount || !UserService.HasFullyRegisteredUser())
            {
                return;
            }
            // The flag is reset even if GetBadgeCountAsync throws, so later refreshes still run.
            isUpdatingBadgeCount = true;
            try
            {
                // The count covers every inbox message group.
                BadgeCount = await this.InboxMessageService.GetBadgeCountAsync(InboxMessageGroupType.All);
            }
            finally
            {
                isUpdatingBadgeCount = false;
            }
        }

        int mBadgeCount;
        public int BadgeCount
        {
            get => mBadgeCount;
            private set
            {
                // The setter has no equality check, so each refresh raises both the property
                // change and OnBadgeCountChanged even when the count is unchanged.
                mBadgeCount = value;
                RaisePropertyChanged(() => BadgeCount);
                RaiseBadgeCountChanged(value);
            }
        }

        public event EventHandler<BadgeCountChangedEventArgs> OnBadgeCountChanged;

        private void RaiseBadgeCountChanged(int badgeCount)
        {
            OnBadgeCountChanged?.Invoke(this, new BadgeCountChangedEventArgs(badgeCount));
        }
    }
}
