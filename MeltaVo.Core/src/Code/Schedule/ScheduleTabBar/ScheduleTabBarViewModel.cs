/*
 * Hosts the schedule screen's tabs. Initialize reads the user's roles to choose between the
 * overview tab alone or overview plus extra shifts, and Prepare records an optional starting tab
 * with its parameters. LoadTabsAsync waits for Initialize, navigates each tab with a callback that
 * reports outdated data, then marks the tabs loaded. Tab index changes decide whether calendar
 * export is offered (first tab only) and whether the outdated-data bar shows. A step-by-step
 * tutorial overlay is chained through close actions, and the back command dismisses that overlay
 * first, before it publishes a card-update message and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Schedule.ScheduleExport;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Plugins.TutorialOverlay;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Common.Services.Text;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Code.Schedule.ScheduleTabBar
{
    using Messages = MeltaVo.Core.Messages.Messages;
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
    using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

    [ParentViewModel(typeof(HomeSubViewModel))]
    public class ScheduleTabBarViewModel : BaseTabBarViewModel, IMvxViewModel<ScheduleTabsNavigationParameter>
    {
        public static string AnalyticsComponentName = ScreenAnalytics.Schedule;

        private readonly IUserService _userService;
        private readonly IUserSettingService _userSettingService;
        private readonly ITutorialOverlay _tutorialOverlay;
        private readonly IDeviceInfoService _deviceInfoService;

        /// <summary>
        /// Set by Initialize and read again in LoadTabsAsync to decide whether the extra-shifts tab
        /// is navigated.
        /// </summary>
        private bool _hasExtraShifts;
        private bool _isTutorialVisible;
        private NavigationParameters _initialTabNavigationParameters;
        /// <summary>
        /// Stops the tutorial from starting twice in one instance, even before the visited flag is
        /// saved.
        /// </summary>
        private bool _tutorialShown;
        /// <summary>
        /// Holds the last value reported by the overview tab's callback.
        /// </summary>
        private bool _isDataOutdated;
        private bool _isTabBarHidden;
        private bool _isExportFunctionalityHidden;
        private bool _isStatusIndicatorBarVisible;
        private bool _showBlockingLoader;


        public string ScreenTitle => TextService.Format(Messages.schedule_tabbar_screentitle_title, Code.Common.Services.Text.TextType.Title);
        
        public string OverviewTabButtonText => TextService.Format(Messages.schedule_tabbar_overview_tab_title, Code.Common.Services.Text.TextType.Title);

        public string ExtraShiftsTabButtonText => TextService.Format(Messages.schedule_tabbar_extrashifts_tab_title, Code.Common.Services.Text.TextType.Title);

        public string DataIsOutdatedText => TextService.Format(Messages.shift_overview_data_outdated_label, Code.Common.Services.Text.TextType.Label);

        public string ImageResourceCalendar => "basic_calendar_export";

        public IMvxAsyncCommand ExportToCalendarCommand => new MvxAsyncCommand(ExecuteExportToCalendarCommand);

        public IMvxAsyncCommand<System.Collections.Generic.List<TutorialOverlayParameters>> ShowTutorialCommand => new MvxAsyncCommand<System.Collections.Generic.List<TutorialOverlayParameters>>(ExecuteShowTutorialOverlayCommand);

        public override int CurrentIndex
        {
            get => base.CurrentIndex;
            set
            {
                // Writes before TabsLoaded are dropped, so assignments from Initialize or
                // ReloadFromBundle only take effect if the tabs are already loaded.
                if (!TabsLoaded)
                {
                    return;
                }
                
                base.CurrentIndex = value;
                // Index 0 is the overview tab in both tab lists, so export is offered only there.
                IsExportFunctionalityHidden = CurrentIndex != 0;
                
                UpdateVisibilityStatusBarIndicator();
            }
        }

        public bool IsTabBarHidden
        {
            get => _isTabBarHidden;
            set
            {
                _isTabBarHidden = value;
                base.RaisePropertyChanged(() => IsTabBarHidden);
            } 
        }

        public bool IsExportFunctionalityHidden
        {
            get => _isExportFunctionalityHidden;
            set
            {
                _isExportFunctionalityHidden = value;
                base.RaisePropertyChanged(() => IsExportFunctionalityHidden);
            }
        }

        public override int ItemCount
        {
            get => base.ItemCount;
            protected set
            {
                base.ItemCount = value;
                // Fewer than two tabs hides the bar. For example, a user without the ExtraShifts
                // role has only the overview, so ItemCount 1 hides it.
                IsTabBarHidden = value < 2;
            }
        }

        public bool IsStatusIndicatorBarVisible
        {
            get => _isStatusIndicatorBarVisible;
            set
            {
                if (_isStatusIndicatorBarVisible == value)
                {
                    return;
                }
                
                _isStatusIndicatorBarVisible = value;

                RaisePropertyChanged(() => IsStatusIndicatorBarVisible);
            }
        }

        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                _showBlockingLoader = value;
                RaisePropertyChanged(() => ShowBlockingLoader);
            }
        }
        
        public ScheduleTabBarViewModel(IUserService userService, IUserSettingService userSettingService, 
            ITutorialOverlay tutorialOverlay, IDeviceInfoService deviceInfoService)
        {
            _userService = userService;
            _userSettingService = userSettingService;
            _tutorialOverlay = tutorialOverlay;
            _deviceInfoService = deviceInfoService;
        }
        
        protected override async Task ExecuteBackCommand()
        {
            // A back press while the tutorial is flagged visible only hides the overlay, and the
            // screen stays open.
            if (_isTutorialVisible)
            {
                _isTutorialVisible = false;
                
                _tutorialOverlay.Hide();
                
                return;
            }
            
            // Before closing, a ScheduleUpdateCardMessage goes out through the messenger, if one
            // resolves, with this view model as sender.
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            messenger?.Publish(new ScheduleUpdateCardMessage(this));
            
            SendAnalyticsBackEvent();
            await NavigationService?.Close(this);
        }
        
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public void Prepare(ScheduleTabsNavigationParameter parameter)
        {
            // Without a Type the parameter is ignored entirely, including its
            // TabNavigationParameters.
            if (parameter?.Type != null)
            {
                InitialTabType = parameter?.Type;
                _initialTabNavigationParameters = parameter?.TabNavigationParameters;
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            
            var userRoles = await _userService.GetCurrentUserRolesAsync();
            // The tab list depends on the ExtraShifts role, and the overview comes first in both
            // cases.
            _hasExtraShifts = userRoles.Contains(UserRole.ExtraShifts);
            if (_hasExtraShifts)
            {
                Tabs = ImmutableList.Create<Type>(typeof(ScheduleOverviewViewModel), 
                    typeof(ScheduleExtraShiftsSubViewModel));
            }
            else
            {
                Tabs = ImmutableList.Create<Type>(typeof(ScheduleOverviewViewModel));
            }
            
            // An initial type that is not in the list, such as the extra-shifts tab for a user
            // without that role, is ignored.
            if (InitialTabType != null && Tabs.Contains(InitialTabType))
            {
                CurrentIndex = Tabs.IndexOf(InitialTabType);
            }
        }

        public override void ViewDisappearing()
        {
            // The tutorial overlay is hidden whenever the view disappears, not only on back.
            _tutorialOverlay.Hide();
            base.ViewDisappearing();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(CurrentIndex), CurrentIndex);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Only CurrentIndex is restored, and it passes through the same TabsLoaded guard in
            // the setter.
            CurrentIndex = ReloadFromBundle(state, nameof(CurrentIndex), CurrentIndex);
        }

        protected override async Task LoadTabsAsync()
        {
            // The blocking loader covers the whole load and is cleared after the initial tab is
            // shown.
            ShowBlockingLoader = true;
            // The tabs depend on the roles that Initialize reads; the view may ask for them first.
            if (InitializeTask?.Task != null) await InitializeTask.Task;
            
            var tasks = new List<Task>();
            
            // A ScheduleOverviewNavigationParameter passed through Prepare is reused with the
            // outdated-data callback attached. Any other or missing parameter is replaced by a new
            // one that carries only the callback.
            if (_initialTabNavigationParameters is ScheduleOverviewNavigationParameter scheduleParameter)
            {
                scheduleParameter.IsDataOutdatedHasChanged = DataOutdatedHasChanged;

                tasks.Add(NavigationService.Navigate<ScheduleOverviewViewModel, ScheduleOverviewNavigationParameter>(scheduleParameter));
            }
            else
            {
                tasks.Add(NavigationService.Navigate<ScheduleOverviewViewModel, ScheduleOverviewNavigationParameter>(new ScheduleOverviewNavigationParameter
                {
                    IsDataOutdatedHasChanged = DataOutdatedHasChanged
                }));
            }

            // Set by Initialize, which is awaited above when its task exists, so the navigated
            // tabs match the tab list.
            if (_hasExtraShifts)
            {
                tasks.Add(NavigationService.Navigate<ScheduleExtraShiftsSubViewModel>());
            }

            await Task.WhenAll(tasks); //NavigationService should be done before populating tabs is complete
            // Android alone gets a 100 ms pause before the tabs are marked loaded.
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(100));
            }
            TabsLoaded = true;
            await ShowInitialTab();
            ShowBlockingLoader = false;
        }

        private async Task ExecuteShowTutorialOverlayCommand(List<TutorialOverlayParameters> parameters)
        {
            // Null or empty parameter lists show nothing.
            if (parameters == null || parameters.Count == 0)
            {
                return;
            }

            var tutorialVisited = await _userSettingService.GetVisitedShiftsTutorial();

            // The tutorial starts only if the saved visited flag is false and this instance hasn't
            // shown it yet. The flag is set before showing, so repeated commands don't start it
            // again. Step 0 is shown now, and its close action opens step 1.
            if (!tutorialVisited && !_tutorialShown)
            {
                _tutorialShown = true;
                var startIndex = 0;
                var closeAction = GetCloseActionForTutorial(parameters, startIndex + 1);
                InvokeOnMainThread(() => _tutorialOverlay.Show(GetButtonText(startIndex), GetExplanationText(startIndex), parameters[startIndex].X, parameters[startIndex].Y, parameters[startIndex].Height, closeAction));
            }
        }
        
        private async Task ExecuteExportToCalendarCommand()
        {
            // The command does nothing on any tab but the first.
            if (IsExportFunctionalityHidden)
            {
                return;
            }
            
            await NavigationService.Navigate<ScheduleExportModalViewModal>();
        }
        
        /// <summary>
        /// Texts exist for steps 0 to 2; any higher step gets empty strings.
        /// </summary>
        private string GetButtonText(int index)
        {
            return index switch
            {
                0 => TextService.Format(Messages.schedule_tabbar_tutorial_button_0_action, Code.Common.Services.Text.TextType.Action),
                1 => TextService.Format(Messages.schedule_tabbar_tutorial_button_1_action, Code.Common.Services.Text.TextType.Action),
                2 => TextService.Format(Messages.schedule_tabbar_tutorial_button_2_action, Code.Common.Services.Text.TextType.Action),
                _ => string.Empty,
            };
        }
        
        private string GetExplanationText(int index)
        {
            return index switch
            {
                0 => TextService.Format(Messages.schedule_tabbar_tutorial_explanation_0_body, Code.Common.Services.Text.TextType.Body),
                1 => TextService.Format(Messages.schedule_tabbar_tutorial_explanation_1_body, Code.Common.Services.Text.TextType.Body),
                2 => TextService.Format(Messages.schedule_tabbar_tutorial_explanation_2_body, Code.Common.Services.Text.TextType.Body),
                _ => string.Empty,
            };
        }
        
        private Action GetCloseActionForTutorial(List<TutorialOverlayParameters> parameters, int index)
        {
            // Each close action shows step index and builds the next close action for index + 1.
            // Once index reaches the list count, closing saves the visited flag instead. Example
            // with three parameters: closing step 0 shows step 1, closing step 1 shows step 2, and
            // closing step 2 (index 3, 3 + 1 > 3) registers the tutorial as visited. The save is
            // started with Task.Run and is not awaited by the overlay.
            return index + 1 > parameters.Count ? 
                () => Task.Run(async () => await _userSettingService.RegisterVisitedShiftsTutorial(true)) 
                : () => _tutorialOverlay.Show(GetButtonText(index), GetExplanationText(index), parameters[index].X, 
                    parameters[index].Y, parameters[index].Height, GetCloseActionForTutorial(parameters, index + 1));
        }

        /// <summary>
        /// This callback is handed to the overview tab; it stores the reported state and recomputes
        /// the bar.
        /// </summary>
        private async Task DataOutdatedHasChanged(bool isDataOutDated)
        {
            _isDataOutdated = isDataOutDated;
            await UpdateVisibilityStatusBarIndicator();
        }

        private Task UpdateVisibilityStatusBarIndicator()
        {
            // The bar shows only when data is outdated and the overview tab is current. For
            // example, outdated data while the extra-shifts tab (index 1) is current hides it.
            if (_isDataOutdated && CurrentIndex == Tabs.IndexOf(typeof(ScheduleOverviewViewModel)))
            {
                IsStatusIndicatorBarVisible = true;
            }
            else
            {
                IsStatusIndicatorBarVisible = false;
            }
            
            return Task.CompletedTask;
        }
    }

    public class ScheduleTabsNavigationParameter : TabBarNavigationParameters
    {
        /// <summary>
        /// Forwarded to the overview tab when it is a ScheduleOverviewNavigationParameter;
        /// LoadTabsAsync does not use any other type.
        /// </summary>
        public NavigationParameters TabNavigationParameters { get; set; }
    }
}
