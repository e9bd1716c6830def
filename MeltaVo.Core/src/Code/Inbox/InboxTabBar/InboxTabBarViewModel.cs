/*
 * Hosts the inbox tabs and their badge counts. The General tab is always present, and the Planning
 * tab only when the user's roles contain Iplan. Initialize picks the tab types and refreshes the
 * badges. LoadTabsAsync then navigates to each tab view model, marks the tabs loaded and shows the
 * initial tab. Badge counts refresh on command and whenever an UpdateBadgeCountMessage arrives,
 * through a messenger subscription made on appearing and disposed on destroy. ItemCount drives
 * IsTabBarHidden, and showing the bar publishes a divider visibility message, except between
 * ReloadFromBundle and the next ViewAppeared. A tutorial overlay can chain through a list of
 * screen positions until the user has seen it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Immutable;

using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Plugins.TutorialOverlay;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.Code.Inbox.InboxTabBar
{
    [ParentViewModel(typeof(HomeSubViewModel))]
    public class InboxTabBarViewModel : BaseTabBarViewModel, IMvxViewModel<InboxTabsNavigationParameter>
    {
        public static string AnalyticsComponentName => ScreenAnalytics.TabbarInbox;
        public string InboxGeneralTabButtonText => TextService.Format(Messages.Messages.inbox_tabbar_general_tabtitle);
        public string InboxScheduleTabButtonText => TextService.Format(Messages.Messages.inbox_tabbar_planning_tabtitle);
        private readonly IUserService _userService;
        private readonly IInboxService _inboxMessageService;
        private readonly IUserSettingService _userSettingService;
        private readonly ITutorialOverlay _tutorialOverlay;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Set at the end of ReloadFromBundle and cleared in ViewAppeared; while it is true,
        /// showing the tab bar publishes no divider message.
        /// </summary>
        private bool _restored;

        /// <summary>
        /// A null value means there is no badge-count subscription; this is what the appearing
        /// handlers test before subscribing.
        /// </summary>
        private IDisposable _subscription;
        private string TutorialOverlayButtonText => TextService.Format(Messages.Messages.inbox_tutorialoverlay_button_text);
        private string TutorialOverlayExplanationText => TextService.Format(Messages.Messages.inbox_tutorialoverlay_explanation_text);

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
        /// <summary>
        /// Starts hidden until ItemCount assigns a real value.
        /// </summary>
        private bool _isTabBarHidden = true;
        public bool IsTabBarHidden
        {
            get
            {
                return _isTabBarHidden;
            }
            set
            {
                _isTabBarHidden = value;

                // Only a change to visible publishes a message; hiding the bar publishes nothing
                // here.
                if (!IsTabBarHidden && !_restored)
                {
                    _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, true));
                }

                RaisePropertyChanged(() => IsTabBarHidden);
            }
        }
        public override int ItemCount
        {
            get => base.ItemCount;
            protected set
            {
                base.ItemCount = value;
                // For example, an ItemCount of 1 hides the bar and an ItemCount of 2 shows it; 0
                // hides it too.
                IsTabBarHidden = value < 2;
            }
        }
        private int _planningBadgeCount;
        public int PlanningBadgeCount
        {
            get => _planningBadgeCount;
            private set
            {
                _planningBadgeCount = value;
                // The visible flag is derived from the count: 0 or a negative value hides the
                // badge and 3 shows it.
                PlanningBadgeVisible = _planningBadgeCount > 0;
                RaisePropertyChanged(() => PlanningBadgeCount);
            }
        }
        private int _generalBadgeCount;
        public int GeneralBadgeCount
        {
            get => _generalBadgeCount;
            private set
            {
                _generalBadgeCount = value;
                GeneralBadgeVisible = _generalBadgeCount > 0;
                RaisePropertyChanged(() => GeneralBadgeCount);
            }
        }
        private bool _generalBadgeVisible;
        public bool GeneralBadgeVisible
        {
            get => _generalBadgeVisible;
            set
            {
                _generalBadgeVisible = value;
                RaisePropertyChanged(() => GeneralBadgeVisible);
            }
        }
        private bool _planningBadgeVisible;
        public bool PlanningBadgeVisible
        {
            get => _planningBadgeVisible;
            set
            {
                _planningBadgeVisible = value;
                RaisePropertyChanged(() => PlanningBadgeVisible);
            }
        }
        public override int CurrentIndex
        {
            get
            {
                return base.CurrentIndex;
            }
            set
            {
                // Assigning the current index again publishes nothing. The message is published
                // before base.CurrentIndex takes the new value.
                if (base.CurrentIndex != value)
                {
                    _messenger.Publish(new InboxTabChangedMessage(this));
                }

                base.CurrentIndex = value;
            }
        }

        /// <summary>
        /// Both commands are rebuilt on every read, and ExecuteRefreshBadgeCountAsync is the only
        /// work behind this one.
        /// </summary>
        public IMvxAsyncCommand RefreshBadgeCountCommand => new MvxAsyncCommand(ExecuteRefreshBadgeCountAsync);

        public IMvxAsyncCommand<List<TutorialOverlayParameters>> ShowTutorialCommand => new MvxAsyncCommand<List<TutorialOverlayParameters>>(ExecuteShowTutorialOverlayCommand);

        public InboxTabBarViewModel(IUserService userService, IInboxService inboxMessageService,
            IUserSettingService userSettingService,
            ITutorialOverlay tutorialOverlay, IMvxMessenger messenger, IEnvironmentService environmentService)
        {
            _userService = userService;
            _inboxMessageService = inboxMessageService;
            _userSettingService = userSettingService;
            _tutorialOverlay = tutorialOverlay;
            _messenger = messenger;
        }



        public void Prepare(InboxTabsNavigationParameter parameter)
        {
            // A null parameter leaves InitialTabType null.
            InitialTabType = parameter?.Type;
        }

        public override async Task Initialize()
        {
            
            await base.Initialize();

            // HasPlanning fetches the roles again on each call; the result decides whether the tab
            // list holds one or two view model types.
            if (await HasPlanning())
            {
                Tabs = ImmutableList.Create(typeof(InboxTabs.InboxGeneralViewModel), typeof(InboxTabs.InboxPlanningViewModel));
            }
            else
            {
                Tabs = ImmutableList.Create(typeof(InboxTabs.InboxGeneralViewModel));
            }

            await RefreshBadgeCountCommand.ExecuteAsync();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Both ViewAppearing and ViewAppeared run this guard, so only one subscription exists.
            // With no messenger, the subscription stays null.
            if (_subscription == null)
            {
                _subscription = _messenger?.Subscribe<UpdateBadgeCountMessage>(OnReceiveUpdateBadgeCountMessage);
            }

            if (!IsTabBarHidden)
            {
                _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, true));
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (_subscription == null)
            {
                _subscription = _messenger?.Subscribe<UpdateBadgeCountMessage>(OnReceiveUpdateBadgeCountMessage);
            }

            // Republished on every appearance with a fixed resource name.
            _messenger.Publish(new MainViewModelChangeSecondRightImageButtonResource(this, "basic_bulk_select"));

            if (!IsTabBarHidden)
            {
                _messenger?.Publish(new MainViewModelChangeDividerVisibilityMessage(this, true));
            }

            // Clearing the flag here lets later changes to IsTabBarHidden publish divider messages
            // again.
            _restored = false;
        }

        private string GetTutorialExplanationText(int idx)
        {
            // An index of 1 picks the first explanation text, and every other index picks the
            // second; the button text below follows the same rule.
            return idx == 1 ? TextService.Format(Messages.Messages.inbox_tabbar_tutorial_explanation_1_text)
                : TextService.Format(Messages.Messages.inbox_tabbar_tutorial_explanation_2_text);
        }

        private string GetTutorialExplanationButtonText(int idx)
        {
            return idx == 1 ? TextService.Format(Messages.Messages.inbox_tabbar_tutorial_button_1_text)
                : TextService.Format(Messages.Messages.inbox_tabbar_tutorial_button_2_text);
        }

        /// <summary>
        /// Does nothing for a null or empty list, and nothing once the tutorial has been recorded
        /// as visited. The first overlay uses parameters[0] with its own fixed texts.
        /// </summary>
        private async Task ExecuteShowTutorialOverlayCommand(List<TutorialOverlayParameters> parameters)
        {
            if (parameters == null || parameters.Count == 0) return;

            var tutorialVisited = await _userSettingService.GetVisitedInboxTutorial();
            if (!tutorialVisited)
            {
                var closeAction = GetCloseActionForTutorial(parameters, 1);
                InvokeOnMainThread(() => _tutorialOverlay.Show(TutorialOverlayButtonText, TutorialOverlayExplanationText, parameters[0].X, parameters[0].Y, parameters[0].Height, closeAction));
            }
        }

        private Action GetCloseActionForTutorial(List<TutorialOverlayParameters> parameters, int index)
        {
            // Builds the chain of close actions from the end backwards. With three parameters,
            // closing the first overlay shows parameters[1] with text set 1, closing that shows
            // parameters[2] with text set 2, and closing that records the tutorial as visited in a
            // fire-and-forget task. With one parameter, closing the first overlay records the
            // visit at once.
            if (index + 1 > parameters.Count) return () => Task.Run(async () => await _userSettingService.RegisterVisitedInboxTutorial(true));

            var nextAction = GetCloseActionForTutorial(parameters, index + 1);
            return () => _tutorialOverlay.Show(GetTutorialExplanationButtonText(index), GetTutorialExplanationText(index), parameters[index].X, parameters[index].Y, parameters[index].Height, nextAction);
        }

        private void OnReceiveUpdateBadgeCountMessage(UpdateBadgeCountMessage message)
        {
            // The returned task is not awaited, so the message handler returns before the counts
            // are updated.
            RefreshBadgeCountCommand.ExecuteAsync();
        }
        
        private async Task ExecuteRefreshBadgeCountAsync()
        {
            // Without a fully registered user, both counts keep their current values.
            if (!_userService.HasFullyRegisteredUser())
            {
                return;
            }

            this.GeneralBadgeCount = await _inboxMessageService.GetBadgeCountAsync(InboxMessageGroupType.General);

            // Without the Iplan role, PlanningBadgeCount is not touched and keeps whatever it last
            // held.
            if (await HasPlanning())
            {
                this.PlanningBadgeCount = await _inboxMessageService.GetBadgeCountAsync(InboxMessageGroupType.Planning);
            }
        }

        public override void ViewDisappearing()
        {
            // Hides any tutorial overlay still on screen before the view goes away.
            _tutorialOverlay.Hide();
            base.ViewDisappearing();
        }

        public void HideOverlay()
        {
            _tutorialOverlay?.Hide();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _subscription?.Dispose();
            // Nulling the field lets a later appearance subscribe again.
            _subscription = null;
            
            base.ViewDestroy(viewFinishing);
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(CurrentIndex), CurrentIndex);
            SaveStateToBundle(bundle, nameof(PlanningBadgeVisible), PlanningBadgeVisible);
            SaveStateToBundle(bundle, nameof(GeneralBadgeVisible), GeneralBadgeVisible);
            SaveStateToBundle(bundle, nameof(GeneralBadgeCount), GeneralBadgeCount);
            SaveStateToBundle(bundle, nameof(PlanningBadgeCount), PlanningBadgeCount);
            SaveStateToBundle(bundle, nameof(ItemCount), ItemCount);
            SaveStateToBundle(bundle, nameof(IsTabBarHidden), IsTabBarHidden);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // These setters run with _restored still false, so restoring ItemCount and
            // IsTabBarHidden can publish divider messages, and restoring a different CurrentIndex
            // publishes InboxTabChangedMessage. The restored counts then recompute the visible
            // flags read just before them, and IsTabBarHidden overwrites the value that ItemCount
            // derived.
            CurrentIndex = ReloadFromBundle(state, nameof(CurrentIndex), CurrentIndex);
            PlanningBadgeVisible = ReloadFromBundle(state, nameof(PlanningBadgeVisible), PlanningBadgeVisible);
            GeneralBadgeVisible = ReloadFromBundle(state, nameof(GeneralBadgeVisible), GeneralBadgeVisible);
            GeneralBadgeCount = ReloadFromBundle(state, nameof(GeneralBadgeCount), GeneralBadgeCount);
            PlanningBadgeCount = ReloadFromBundle(state, nameof(PlanningBadgeCount), PlanningBadgeCount);
            ItemCount = ReloadFromBundle(state, nameof(ItemCount), ItemCount);
            IsTabBarHidden = ReloadFromBundle(state, nameof(IsTabBarHidden), IsTabBarHidden);

            _restored = true;
        }

        /// <summary>
        /// Navigates to the tab view models concurrently and waits for all of them. It then waits a
        /// further 100 ms before setting TabsLoaded and showing the initial tab.
        /// </summary>
        protected override async Task LoadTabsAsync()
        {
            var tasks = new List<Task>
            {
                NavigationService.Navigate<InboxTabs.InboxGeneralViewModel>()
            };

            if (await HasPlanning())
            {
                tasks.Add(NavigationService.Navigate<InboxTabs.InboxPlanningViewModel>());
            }

            await Task.WhenAll(tasks);

            await Task.Delay(100);
            TabsLoaded = true;

            await ShowInitialTab();
        }

        private async Task<bool> HasPlanning()
        {
            var userRoles = await _userService.GetCurrentUserRolesAsync();
            // True only when the current roles contain Iplan.
            return userRoles.Contains(UserRole.Iplan);
        }
    }

    /// <summary>
    /// Carries only its sender. It is published by CurrentIndex whenever the selected tab changes.
    /// </summary>
    public class InboxTabChangedMessage : MvxMessage
    {
        public InboxTabChangedMessage(object sender) : base(sender)
        {
        }
    }
}
