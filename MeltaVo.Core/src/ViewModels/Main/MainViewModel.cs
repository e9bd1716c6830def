/*
 * Hosts the app's main sub views and decides which one opens first. A static table maps each
 * hosted sub view model type to its screen title key; the title lookup and IsViewHostedByMainView
 * both use it. Prepare reads the navigation object, or falls back to a stored vacancy detail id,
 * and keeps either push launch data or a start type; the bundle methods save and restore these.
 * NavigateToStartSubView first tries to replay launch data as a navigation command. Otherwise it
 * routes the start type to the tab bar that hosts it, then resets the start type to the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Expenses.ExpensesOverview;
using MeltaVo.Core.Code.Finances.FinancesTabBar;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.HolidayBalance;
using MeltaVo.Core.Code.IKBBMC;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Core.Code.LeaveDORVIMEX;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Settings.SettingsOverview;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Core.SubViewModels.GoJob.GoJobSubViewModels;
using MeltaVo.Core.SubViewModels.Home;
using MeltaVo.Core.SubViewModels.Network;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Core.ViewModels.Main.Events;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsOverview;
using MeltaVo.Core.Code.Health.HealthOverview;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.ViewModels.Main
{
    [AllowedUserRole(UserRole.All)]
    public class MainViewModel : MenuBaseViewModel,
        IMvxViewModel<NavigationObject>
    {
        #region Constants

        public const string AnalyticsComponentName = "main";

        const string KeyDefaultSubviewTypeName = "DefaultSubviewTypeName";
        const string KeyStartSubviewTypeName = "StartSubviewTypeName";
        const string KeyLaunchInfo = "LaunchInfo";

        /// <summary>
        /// Built once in the static constructor and shared by all instances; nothing here changes
        /// it afterwards.
        /// </summary>
        static Dictionary<Type, SubViewData> mHostedSubViews;

        /// <summary>
        /// Both default to home; StartSubviewType is replaced by Prepare or a restored bundle and
        /// reset to DefaultSubviewType after each routed start navigation.
        /// </summary>
        Type DefaultSubviewType = typeof(HomeSubViewModel);
        Type StartSubviewType = typeof(HomeSubViewModel);
        /// <summary>
        /// Serialized push launch info, which NavigateToStartSubView consumes and clears.
        /// </summary>
        string LaunchInfoData;
        NavigationObject _navigationObject;

        #endregion

        #region Init

        [MvxInject]
        public INavigationService NavigationService { get; set; }

        [MvxInject]
        public ISecuredNavigator SecuredNavigator { get; set; }

        static MainViewModel()
        {
            mHostedSubViews = new Dictionary<Type, SubViewData>
            {
                { typeof(HomeSubViewModel), new SubViewData { ScreenTitleKey = "home.welcome.message" } },
                { typeof(InboxTabBarViewModel), new SubViewData { ScreenTitleKey = "inbox.title" } },
                { typeof(FinancesTabBarSubViewModel), new SubViewData { ScreenTitleKey = "finance.title.message" } },
                { typeof(AvailabilitySubViewModel), new SubViewData { ScreenTitleKey = "availability.title.message" } },
                { typeof(TimeSheetOverviewSubViewModel), new SubViewData { ScreenTitleKey = "timesheet.overview.title.message" } },
                { typeof(ExpensesOverviewViewModel), new SubViewData { ScreenTitleKey = "expenses.overview.title" } },
                { typeof(GoWaitingSubViewModel), new SubViewData { ScreenTitleKey = "gojob.title.message" } },
                { typeof(HolidayBalanceViewModel), new SubViewData { ScreenTitleKey = "holidaybalance.title" } },
                { typeof(NetworkSubViewModel), new SubViewData { ScreenTitleKey = "network.home.screentitle" } },
                { typeof(VacanciesTabBarSubViewModel), new SubViewData { ScreenTitleKey = "vacancies.tabbar.screentitle" } },
                { typeof(GoTabBarSubViewModel), new SubViewData { ScreenTitleKey = "gojob.title.message" } },
                { typeof(MyAgreementsSubViewModel), new SubViewData { ScreenTitleKey = "myagreementsoverview.menu.item.title" } },
                { typeof(HealthOverviewSubViewModel), new SubViewData { ScreenTitleKey = "healthoverviewsubview.screentitle.title" } },
                { typeof(SettingsOverviewSubViewModel), new SubViewData { ScreenTitleKey = "settings.home.screentitle" } },
                { typeof(LeaveDORVIMEXViewModel), new SubViewData { ScreenTitleKey = "leavebmc.screentitle" } },
                { typeof(IKBBMCViewModel), new SubViewData { ScreenTitleKey = "ikbbmc.screentitle" } },
            };
        }

        public static bool IsViewHostedByMainView(Type viewModelType)
        {
            // Null and any type missing from the table both give false.
            if (viewModelType != null &&
               mHostedSubViews.ContainsKey(viewModelType))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Methods

        public void Prepare(NavigationObject navigationObject)
        {
            if (navigationObject == null)
            {
                // With no navigation object, a non-empty vacancy detail id from the native
                // navigation info service becomes a navigation to the vacancy detail; an empty
                // result or an unresolved service leaves it null.
                var vacancyDetailId = DependencyUtils.Resolve<INativeNavigationInfoService>()?.LoadNavigationInfo("VacancyDetailIdKey", string.Empty);
                
                if (!string.IsNullOrEmpty(vacancyDetailId))
                {
                    navigationObject = new NavigationObject
                    {
                        NavigateToModelType = typeof(VacanciesDetailViewModel).FullName,
                        Data = vacancyDetailId
                    };
                }
            }

            if (navigationObject != null)
            {
                // A navigation object without a target type is read as launch data; its Data is
                // kept only when non-empty, and StartSubviewType stays home.
                if (string.IsNullOrEmpty(navigationObject.NavigateToModelType))
                {
                    if (!string.IsNullOrEmpty(navigationObject.Data))
                    {
                        LaunchInfoData = navigationObject.Data;
                    }
                }
                else
                {
                    _navigationObject = navigationObject;
                    // Type.GetType with a name lacking an assembly searches only the calling
                    // assembly and the core library, and returns null when nothing matches.
                    StartSubviewType = Type.GetType(navigationObject.NavigateToModelType);
                }
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            if (DefaultSubviewType != null)
            {
                // Types are saved as full names and turned back into types by ReloadFromBundle;
                // _navigationObject is not saved, so after a restore the branches that need it are
                // skipped.
                bundle.Data.Add(KeyDefaultSubviewTypeName, DefaultSubviewType.FullName);
            }
            if (StartSubviewType != null)
            {
                bundle.Data.Add(KeyStartSubviewTypeName, StartSubviewType.FullName);
            }
            if (!string.IsNullOrEmpty(LaunchInfoData))
            {
                bundle.Data.Add(KeyLaunchInfo, LaunchInfoData);
            }

            base.SaveStateToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // Only keys present overwrite the fields; absent ones keep the home defaults.
            if (state.Data.ContainsKey(KeyDefaultSubviewTypeName))
            {
                DefaultSubviewType = Type.GetType(state.Data[KeyDefaultSubviewTypeName]);
            }
            if (state.Data.ContainsKey(KeyStartSubviewTypeName))
            {
                StartSubviewType = Type.GetType(state.Data[KeyStartSubviewTypeName]);
            }
            if (state.Data.ContainsKey(KeyLaunchInfo))
            {
                LaunchInfoData = state.Data[KeyLaunchInfo];
            }

            base.ReloadFromBundle(state);
        }

        public async Task NavigateToStartSubView()
        {
            if (!string.IsNullOrEmpty(LaunchInfoData))
            {
                var launchInfo = DependencyUtils.Resolve<IMvxJsonConverter>().DeserializeObject<PushNotificationLaunchInfo>(LaunchInfoData);
                // Cleared right after deserializing, so later calls do not replay the same launch
                // data.
                LaunchInfoData = null;
                if (launchInfo != null)
                {
                    var navigateCommand = await NavigationService.CreateNavigateCommand(launchInfo);
                    if (navigateCommand != null)
                    {
                        // Returning here skips the start-type routing and leaves StartSubviewType
                        // unchanged.
                        navigateCommand.Execute();
                        return;
                    }
                }
            }

            // Pages that live inside a tab bar open through their tab bar with the page type as
            // parameter; for example, PayslipsSubViewModel opens FinancesTabBarSubViewModel with
            // Type set to PayslipsSubViewModel.
            if (StartSubviewType == typeof(GoJobOverviewSubViewModel) || StartSubviewType == typeof(GoMyJobsSubViewModel))
            {
                await MvxNavigationService.Navigate<GoTabBarSubViewModel, GoTabsNavigationParameter>(new GoTabsNavigationParameter { Type = StartSubviewType });
            }
            else if (StartSubviewType == typeof(VacanciesResultSubViewModel) || StartSubviewType == typeof(VacanciesMyApplicationsSubViewModel))
            {
                await MvxNavigationService.Navigate<VacanciesTabBarSubViewModel, VacancyTabsNavigationParameter>(new VacancyTabsNavigationParameter { Type = StartSubviewType });
            }
            else if (_navigationObject != null && StartSubviewType == typeof(VacanciesDetailViewModel))
            {
                // Vacancy detail hands the whole navigation object, whose Data holds the vacancy
                // id, to the vacancies tab bar.
                await MvxNavigationService.Navigate(typeof(VacanciesTabBarSubViewModel), _navigationObject);
            }
            else if (_navigationObject != null && StartSubviewType == typeof(InboxBaseViewModel))
            {
                await MvxNavigationService.Navigate<InboxTabBarViewModel, InboxTabsNavigationParameter>(new InboxTabsNavigationParameter { Type = StartSubviewType });
            }
            else if (StartSubviewType == typeof(PaymentsSubViewModel) || StartSubviewType == typeof(PayslipsSubViewModel) || StartSubviewType == typeof(AnnualStatementsSubViewModel))
            {
                await MvxNavigationService.Navigate<FinancesTabBarSubViewModel, FinancesTabsNavigationParameter>(new FinancesTabsNavigationParameter { Type = StartSubviewType });
            }
            else if (StartSubviewType == typeof(OnlineOnboardingOverviewViewModel))
            {
                // The onboarding overview opens home with the navigation object instead of being
                // opened itself.
                await MvxNavigationService.Navigate<HomeSubViewModel, NavigationObject>(_navigationObject);
            }
            else
            {
                // Any other type, home included, is opened directly.
                await MvxNavigationService.Navigate(StartSubviewType);
            }
            // Later calls open the default sub view unless Prepare or a restore sets a new start
            // type.
            StartSubviewType = DefaultSubviewType;
        }

        public List<Type> HostedSubViewModels
        {
            get
            {
                // Returns a new list on each access, so callers cannot alter the table.
                return mHostedSubViews.Keys.ToList();
            }
        }

        #endregion

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public override string ScreenTitle
        {
            get
            {
                // CurrentSubViewModel is used as a Type key; with none set, or with a type not in
                // the table, the title is empty.
                if (CurrentSubViewModel != null &&
                   mHostedSubViews.TryGetValue(CurrentSubViewModel, out SubViewData subViewData))
                {
                    return Text.Get(subViewData.ScreenTitleKey, TextType.Body);
                }
                return string.Empty;
            }
        }
        
        #region InnerTypes

        internal class SubViewData
        {
            public string ScreenTitleKey { get; set; }
        }

        #endregion
    }
}
