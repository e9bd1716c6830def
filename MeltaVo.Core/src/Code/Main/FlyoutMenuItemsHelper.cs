/*
 * Builds what the flyout menu shows: a header model that differs for fully registered users and
 * guests, and a flat list of section headers and tappable rows. The rows are chosen by brand,
 * feature switches, Go registration status and the current user's roles. The constructor resolves
 * the services once, and every builder shares them.
 * CreateNavigationCategoriesAndNavigationItemsAsync fetches the roles once and hands them to
 * per-section builders. Each builder returns its header followed by its rows, or null to drop the
 * section, and the footer always comes last. Row commands come from two CreateNavigationCommand
 * overloads, which at tap time skip navigation if the target screen is already showing and
 * otherwise log a tap event and navigate.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Finances.FinancesTabBar;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.GoSignup;
using MeltaVo.Core.Code.Health.HealthOverview;
using MeltaVo.Core.Code.HolidayBalance;
using MeltaVo.Core.Code.IKBBMC;
using MeltaVo.Core.Code.LeaveDORVIMEX;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsOverview;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate;
using MeltaVo.Core.Code.Settings.SettingsGo.Common;
using MeltaVo.Core.Code.Settings.SettingsOverview;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MileFen.Core.Models.Molecules.FlyoutMenus;
using AnalyticsEvents = MeltaVo.Core.Code.Common.AnalyticsEvents;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.Code.Main
{
    /// <summary>
    /// Holds no menu state between calls. Each public method builds new models every time it runs,
    /// using the services resolved when the instance was created.
    /// </summary>
    public class FlyoutMenuItemsHelper
    {
        /// <summary>
        /// Read only by the vacancies builder, both to decide whether that section exists at all
        /// and whether Go rows may be added.
        /// </summary>
        private readonly IEnvironmentService _environmentService;
        /// <summary>
        /// Asked for the Go registration status each time the vacancies section is built with Go
        /// rows allowed.
        /// </summary>
        private readonly IGoRegistrationService _goRegistrationService;
        /// <summary>
        /// Used for the full-registration check in both the header and the footer, for the role
        /// list, and for logging out.
        /// </summary>
        private readonly IUserService _userService;
        private readonly ITextService _textService;
        /// <summary>
        /// Supplies the signed-in user's name for the header; the profile is reloaded only when the
        /// cached name is null or empty.
        /// </summary>
        private readonly IUserProfileService _userProfileService;
        /// <summary>
        /// Shared by the logout row and by both CreateNavigationCommand overloads.
        /// </summary>
        private readonly ICustomNavigationService _navigationService;
        /// <summary>
        /// Receives one tap event each time a navigation command actually navigates; a skipped tap
        /// sends nothing.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Consulted when a command runs, not when the menu is built, so the same-screen check
        /// reflects the screen shown at the moment of the tap.
        /// </summary>
        private readonly IScreenTracker _screenTracker;

        /// <summary>
        /// Computed on every access, so each call builds a new brand-dependent colour. The three
        /// arguments are the values for the Solneria, Ralrenor and Prinora brands.
        /// </summary>
        private Color _contentColor => new OpcoOverrideColor(
            SolneriaColors.BrandSecondary,
            RalrenorColors.UIGrey60,
            PrinoraColors.BrandSecondary1);

        /// <summary>
        /// Solneria and Ralrenor reuse the content colour, so their subtitles match the content
        /// text; only Prinora gets a distinct value, white. Each read of this property also builds
        /// two fresh content colours.
        /// </summary>
        private Color _subTitleColor => new OpcoOverrideColor(
            _contentColor,
            _contentColor,
            PrinoraColors.UIWhite);

        /// <summary>
        /// Looks each of the eight services up once and keeps it for the helper's lifetime. Nothing
        /// is resolved later, so all eight must be resolvable at the point the helper is
        /// constructed.
        /// </summary>
        public FlyoutMenuItemsHelper()
        {
            _environmentService = DependencyUtils.Resolve<IEnvironmentService>();
            _goRegistrationService = DependencyUtils.Resolve<IGoRegistrationService>();
            _userService = DependencyUtils.Resolve<IUserService>();
            _textService = DependencyUtils.Resolve<ITextService>();
            _userProfileService = DependencyUtils.Resolve<IUserProfileService>();
            _navigationService = DependencyUtils.Resolve<ICustomNavigationService>();
            _analyticsService = DependencyUtils.Resolve<IAnalyticsService>();
            _screenTracker = DependencyUtils.Resolve<IScreenTracker>();
        }

        /// <summary>
        /// Builds the menu header. The two commands matter only for guests: a registered user's
        /// header carries no buttons. For YACHT the create-account command is dropped too, so only
        /// the login command is ever attached there.
        /// </summary>
        public async Task<FlyoutMenuHeaderModel> CreateFlyoutMenuHeaderModelAsync(
            IMvxAsyncCommand createAccountButtonCommand,
            IMvxAsyncCommand loginButtonCommand)
        {
            // Same check as the footer's logout row, so the header and the logout entry agree as
            // long as registration does not change between the two builds.
            var isLoggedOnUser = _userService.HasFullyRegisteredUser();

            if (isLoggedOnUser)
            {
                // The cached profile is tried first, so no load happens when a name is already
                // known.
                var title = _userProfileService.CurrentUserProfile().Name;

                // Null and empty are treated alike, so either one triggers the reload.
                if (string.IsNullOrEmpty(title))
                {
                    // Loaded once only. If the name is still null or empty afterwards, that value
                    // becomes the title unchanged, with no retry or fallback text.
                    await _userProfileService.LoadUserProfileAsync();
                    title = _userProfileService.CurrentUserProfile().Name;
                }

                // Following the argument order of the guest call below, the three nulls leave out
                // the body, the create-account text and the login text, and false selects the
                // standard layout. No commands are passed, so the caller's commands go unused on
                // this path.
                return new FlyoutMenuHeaderModel(title, null, null, null, false, _contentColor, _subTitleColor);
            }

            // Drives three differences for guests: no create-account text, no create-account
            // command, and the alternative header layout.
            var isYacht = CompanyUtils.Current == OperationCompany.YACHT;

            // Each string is formatted with its own TextType, so the title, body and button texts
            // are styled separately.
            var guestTitle = _textService.Format(Core.Messages.Messages.main_flyoutmenu_anonymous_title, TextType.Title);
            var body = _textService.Format(Core.Messages.Messages.main_flyoutmenu_anonymous_body, TextType.Body);
            var createAccountButtonText = isYacht ? null : _textService.Format(Core.Messages.Messages.main_flyoutmenu_anonymous_accountcreation_action, TextType.Action);
            var loginButtonText = _textService.Format(Core.Messages.Messages.main_flyoutmenu_anonymous_login_action, TextType.Action);
            // The alternative layout is tied directly to the brand: true for YACHT, false for
            // every other brand.
            var isAlternative = isYacht;

            // For YACHT, the account-creation text and command are nulled together, so that button
            // never has a label without an action or an action without a label. Example: a YACHT
            // guest gets the title, the body, the login text and loginButtonCommand only.
            return new FlyoutMenuHeaderModel(guestTitle, body, createAccountButtonText, loginButtonText, isAlternative, _contentColor, _subTitleColor, isYacht ? null : createAccountButtonCommand, loginButtonCommand);
        }

        /// <summary>
        /// Returns one flat list that the menu shows in order. NavigationCategory entries act as
        /// section headers, and the NavigationItem entries after each one belong to it. A builder
        /// that returns null drops its whole section, so no header ever appears without rows.
        /// Example: a DALDAREN user with only the Employee and Administrative roles and vacancies
        /// switched off gets finance (header and three rows), timesheet (header and two),
        /// agreements (header and one) and the footer; planning and health are omitted.
        /// </summary>
        public async Task<List<object>> CreateNavigationCategoriesAndNavigationItemsAsync()
        {
            // Fetched once and passed to every role-dependent builder, so all sections are decided
            // against the same role list.
            var userRoles = await _userService.GetCurrentUserRolesAsync();

            // Typed as object so that headers and rows, which are different types, can sit in one
            // ordered sequence.
            var result = new List<object>();

            // The order of the calls below is the order of the sections in the menu. DALDAREN and
            // TALDEVEX share one layout. YACHT groups items under "my work" and HR instead. Any
            // other brand gets only the footer.
            if (CompanyUtils.Current is OperationCompany.DALDAREN or OperationCompany.TALDEVEX)
            {
                // The only awaited builder in this branch, because its Go rows depend on a
                // registration status fetched asynchronously.
                var categoryVacancies = await CreateVacanciesCategory(userRoles);
                if (categoryVacancies != null)
                {
                    result.AddRange(categoryVacancies);
                }

                // Needs the Employee role only, unlike the timesheet and agreements sections,
                // which also need Administrative.
                var categoryFinance = CreateFinanceCategory(userRoles);
                if (categoryFinance != null)
                {
                    result.AddRange(categoryFinance);
                }

                // Needs the Iplan role; any other roles only change which rows it holds.
                var categoryPlanning = CreatePlanningCategory(userRoles);
                if (categoryPlanning != null)
                {
                    result.AddRange(categoryPlanning);
                }

                // Timesheet and agreements use the same role test (Employee and Administrative),
                // so they appear or disappear together.
                var categoryTimesheet = CreateTimesheetCategory(userRoles);
                if (categoryTimesheet != null)
                {
                    result.AddRange(categoryTimesheet);
                }

                var categoryAgreements = CreateAgreementsCategory(userRoles);
                if (categoryAgreements != null)
                {
                    result.AddRange(categoryAgreements);
                }

                // Needs Health together with Administrative; Employee is not required here.
                var categoryHealth = CreateHealthCategory(userRoles);
                if (categoryHealth != null)
                {
                    result.AddRange(categoryHealth);
                }
            }
            else if (CompanyUtils.Current == OperationCompany.YACHT)
            {
                // YACHT folds timesheet, health, finance and leave rows into this one section
                // instead of separate sections, and puts it before vacancies.
                var categoryMyWork = CreateMyWorkCategory(userRoles);
                if (categoryMyWork != null)
                {
                    result.AddRange(categoryMyWork);
                }

                // Same vacancies section as in the other branch, including its Go rows.
                var categoryVacancies = await CreateVacanciesCategory(userRoles);
                if (categoryVacancies != null)
                {
                    result.AddRange(categoryVacancies);
                }

                // Holds only an agreements row, behind the same Employee-and-Administrative test
                // used elsewhere.
                var categoryHumanResources = CreateHumanResourcesCategory(userRoles);
                if (categoryHumanResources != null)
                {
                    result.AddRange(categoryHumanResources);
                }
            }

            // Added for every brand, including brands that get no other section.
            // CreateFooterCategory always returns a list, so the footer is always present.
            var categoryFooter = CreateFooterCategory();
            if (categoryFooter != null)
            {
                result.AddRange(categoryFooter);
            }

            // A new list on each call; nothing is kept between menu builds.
            return result;
        }

        /// <summary>
        /// Returns null when vacancies are switched off; otherwise a header and the vacancies row,
        /// then up to two Go rows. The Go rows are decided in this order: Go jobs switched on and
        /// user not a Contact; then a Deactivated status, which gives one activation row whatever
        /// the roles; then the Go role, which gives overview and my-jobs rows; otherwise one apply
        /// row. Example: a Go user whose status is Deactivated sees only the activation row.
        /// </summary>
        private async Task<List<object>> CreateVacanciesCategory(List<UserRole> userRoles)
        {
            // This switch removes the whole section, Go rows included, even when Go jobs are
            // switched on.
            if (!_environmentService.VacanciesEnabled)
            {
                return null;
            }

            // The vacancies row navigates without a parameter. Its same-screen guard uses
            // VacanciesTabBarSubViewModel's component name, while analytics records
            // VacanciesResultSubViewModel as the destination. Here and in the rows below,
            // nav_item_text carries the unformatted message value, not the text produced by
            // Format.
            var categories = new List<object>
            {
                new NavigationCategory
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_searchjobs_message, TextType.Title)
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_searchjobs_vacancies_message, TextType.Title),
                    LeftImageResource = "docs_document_search",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<VacanciesTabBarSubViewModel>(
                        VacanciesTabBarSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_searchjobs_vacancies_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(VacanciesResultSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                }
            };

            // Another name for the same list, not a copy, so rows added through it end up in the
            // list returned at the end.
            var navigationItems = categories;

            // Contact users never see Go rows, and when this is false no registration status is
            // fetched at all.
            var allowToSeeGo = _environmentService.GoJobsEnabled && !userRoles.Contains(UserRole.Contact);
            if (allowToSeeGo)
            {
                // Awaited on every menu build where Go is allowed; this helper does not cache the
                // result.
                var goRegistrationStatus = await _goRegistrationService.GetRegistrationStatusAsync();
                // Checked before the Go role, so a deactivated registration always shows only the
                // activation row.
                if (goRegistrationStatus.Status == RegistrationStatusEnum.Deactivated)
                {
                    // Opens SettingsGoMainModalViewModel in its Activation flow through the
                    // parameter overload, with GoSettingsPopupFlowType as the parameter type. Its
                    // same-screen guard compares against the literal "abstractbaseviewmodel"
                    // rather than a component-name constant.
                    navigationItems.Add(
                        new NavigationItem
                        {
                            Title =
                                _textService.Format(
                                    Core.Messages.Messages.navigation_gojobalert_activatejobs_message,
                                    TextType.Title),
                            LeftImageResource = "logo_go",
                            RightImageResource = "arrows_chevron_right",
                            ClickCommand = CreateNavigationCommand<GoSettingsPopupFlowType>(
                                typeof(SettingsGoMainModalViewModel),
                                GoSettingsPopupFlowType.Activation,
                                "abstractbaseviewmodel",
                                new Dictionary<string, object>
                                {
                                    { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                    { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                    { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_gojobalert_activatejobs_message },
                                    { AnalyticsEvents.parameter_nav_item_destination, nameof(SettingsGoMainModalViewModel) },
                                    { AnalyticsEvents.parameter_nav_level, "0" }
                                })
                        });
                }
                else
                {
                    // Reached for any status other than Deactivated; the Go role then separates
                    // existing Go users from everyone else.
                    var isExistingGoUser = userRoles.Contains(UserRole.Go);
                    if (isExistingGoUser)
                    {
                        // Navigates to the Go tab bar without a parameter. The guard uses the tab
                        // bar's component name, while analytics reports GoJobOverviewSubViewModel
                        // as the destination.
                        navigationItems.Add(
                            new NavigationItem
                            {
                                Title =
                                    _textService.Format(
                                        Core.Messages.Messages.go_joboverview_navigation_title,
                                        TextType.Title),
                                LeftImageResource = "logo_go",
                                RightImageResource = "arrows_chevron_right",
                                ClickCommand = CreateNavigationCommand<GoTabBarSubViewModel>(
                                    GoTabBarSubViewModel.AnalyticsComponentName,
                                    new Dictionary<string, object>
                                    {
                                        { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                        { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                        { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.go_joboverview_navigation_title },
                                        { AnalyticsEvents.parameter_nav_item_destination, nameof(GoJobOverviewSubViewModel) },
                                        { AnalyticsEvents.parameter_nav_level, "0" }
                                    })
                            });

                        // Opens the same tab bar, but passes a GoTabsNavigationParameter whose
                        // Type is GoMyJobsSubViewModel. Its guard checks the my-jobs component
                        // name rather than the tab bar's.
                        navigationItems.Add(
                            new NavigationItem
                            {
                                Title =
                                    _textService.Format(
                                        Core.Messages.Messages.go_myjobs_navigation_title,
                                        TextType.Title),
                                LeftImageResource = "logo_go_myjobs",
                                RightImageResource = "arrows_chevron_right",
                                ClickCommand = CreateNavigationCommand<GoTabsNavigationParameter>(
                                    typeof(GoTabBarSubViewModel),
                                    new GoTabsNavigationParameter { Type = typeof(GoMyJobsSubViewModel) },
                                    GoMyJobsSubViewModel.AnalyticsComponentName,
                                    new Dictionary<string, object>
                                    {
                                        { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                        { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                        { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.go_myjobs_navigation_title },
                                        { AnalyticsEvents.parameter_nav_item_destination, nameof(GoMyJobsSubViewModel) },
                                        { AnalyticsEvents.parameter_nav_level, "0" }
                                    })
                            });
                    }
                    else
                    {
                        // Chosen once while the menu is built, not at tap time: status Wait leads
                        // to the assessment screen, and any other status leads to the
                        // introduction. Both report an empty nav_item_text and nav level "1",
                        // whereas every other row in this helper reports "0".
                        var clickCommand = goRegistrationStatus.Status != RegistrationStatusEnum.Wait
                            ? CreateNavigationCommand<GoIntroductionViewModel>(
                                GoIntroductionViewModel.AnalyticsComponentName,
                                new Dictionary<string, object>
                                {
                                    { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                    { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                    { AnalyticsEvents.parameter_nav_item_text, string.Empty },
                                    { AnalyticsEvents.parameter_nav_item_destination, nameof(GoIntroductionViewModel) },
                                    { AnalyticsEvents.parameter_nav_level, "1" }
                                })
                            : CreateNavigationCommand<GoAssessmentViewModel>(
                                GoAssessmentViewModel.AnalyticsComponentName,
                                new Dictionary<string, object>
                                {
                                    { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                    { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                    { AnalyticsEvents.parameter_nav_item_text, string.Empty },
                                    { AnalyticsEvents.parameter_nav_item_destination, nameof(GoAssessmentViewModel) },
                                    { AnalyticsEvents.parameter_nav_level, "1" }
                                });

                        // A single apply row whatever the status; only its command differs between
                        // the two cases.
                        navigationItems.Add(
                            new NavigationItem
                            {
                                Title =
                                    _textService.Format(
                                        Core.Messages.Messages.navigation_gojobalert_applyjobs_message,
                                        TextType.Title),
                                LeftImageResource = "logo_go",
                                RightImageResource = "arrows_chevron_right",
                                ClickCommand = clickCommand
                            });
                    }
                }
            }

            // Never null once vacancies are enabled; it holds at least the header and the
            // vacancies row.
            return navigationItems;
        }

        /// <summary>
        /// Returns null unless the user has Iplan. The rows, in order, are schedule, extra shifts
        /// when the ExtraShifts role is present, and availability. Example: Iplan alone gives the
        /// header plus two rows; Iplan with ExtraShifts gives the header plus three.
        /// </summary>
        private List<object> CreatePlanningCategory(List<UserRole> userRoles)
        {
            if (!userRoles.Contains(UserRole.Iplan))
            {
                return null;
            }

            // Schedule and extra shifts both open ScheduleTabBarViewModel. They differ only in the
            // Type set in ScheduleTabsNavigationParameter, the component name their guard checks,
            // and their analytics values.
            var categories = new List<object>
            {
                new NavigationCategory
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_planning_message, TextType.Title)
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_planning_schedule_message, TextType.Title),
                    LeftImageResource = "basic_calendar",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<ScheduleTabsNavigationParameter>(
                        typeof(ScheduleTabBarViewModel),
                        new ScheduleTabsNavigationParameter
                        {
                            Type = typeof(ScheduleOverviewViewModel)
                        },
                        ScheduleOverviewViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_planning_schedule_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(ScheduleOverviewViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                }
            };
            // Same list as categories, so the final return includes every row added below.
            var navigationItems = categories;

            // ExtraShifts counts only inside this section, which already requires Iplan;
            // ExtraShifts without Iplan shows nothing.
            if (userRoles.Contains(UserRole.ExtraShifts))
            {
                navigationItems.Add(
                    new NavigationItem
                    {
                        Title = _textService.Format(Core.Messages.Messages.navigation_planning_extrashifts_message, TextType.Title),
                        LeftImageResource = "basic_megaphone",
                        RightImageResource = "arrows_chevron_right",
                        ClickCommand = CreateNavigationCommand<ScheduleTabsNavigationParameter>(
                            typeof(ScheduleTabBarViewModel),
                            new ScheduleTabsNavigationParameter
                            {
                                Type = typeof(ScheduleExtraShiftsSubViewModel)
                            },
                            ScheduleExtraShiftsSubViewModel.AnalyticsComponentName,
                            new Dictionary<string, object>
                            {
                                { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_planning_extrashifts_message },
                                { AnalyticsEvents.parameter_nav_item_destination, nameof(ScheduleExtraShiftsSubViewModel) },
                                { AnalyticsEvents.parameter_nav_level, "0" }
                            })
                    });
            }

            // Added after the optional extra-shifts row, so availability is always the last row of
            // the section.
            navigationItems.Add(
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_planning_availability_message, TextType.Title),
                    LeftImageResource = "basic_account_check",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<AvailabilitySubViewModel>(
                        AvailabilitySubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_planning_availability_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(AvailabilitySubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                });

            return categories;
        }

        /// <summary>
        /// Needs both Employee and Administrative; missing either returns null. Unlike the YACHT
        /// my-work section, the holiday balance row here does not depend on the DORVIMEX role.
        /// </summary>
        private List<object> CreateTimesheetCategory(List<UserRole> userRoles)
        {
            if (!userRoles.Contains(UserRole.Employee) || !userRoles.Contains(UserRole.Administrative))
            {
                return null;
            }

            var categories = new List<object>
            {
                new NavigationCategory
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_timesheet_message, TextType.Title)
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_timesheet_overview_message, TextType.Title),
                    LeftImageResource = "basic_clock",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<TimeSheetOverviewSubViewModel>(
                        TimeSheetOverviewSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_timesheet_overview_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(TimeSheetOverviewSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_timesheet_holidaybalance_message, TextType.Title),
                    LeftImageResource = "basic_vacation",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<HolidayBalanceViewModel>(
                        HolidayBalanceViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_timesheet_holidaybalance_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(HolidayBalanceViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                }
            };

            return categories;
        }

        /// <summary>
        /// Same role test as the timesheet section; holds one row for the agreements overview.
        /// </summary>
        private List<object> CreateAgreementsCategory(List<UserRole> userRoles)
        {
            if (!userRoles.Contains(UserRole.Employee) || !userRoles.Contains(UserRole.Administrative))
            {
                return null;
            }
            var categories = new List<object>
            {
                new NavigationCategory
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_agreements_title, TextType.Title)
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.myagreementsoverview_menu_item_title, TextType.Title),
                    LeftImageResource = "docs_document",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<MyAgreementsSubViewModel>(
                        MyAgreementsSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.myagreementsoverview_menu_item_title },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(MyAgreementsSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                }
            };

            return categories;
        }

        /// <summary>
        /// Needs Health and Administrative; Employee is not part of the test.
        /// </summary>
        private List<object> CreateHealthCategory(List<UserRole> userRoles)
        {
            if (!userRoles.Contains(UserRole.Health) || !userRoles.Contains(UserRole.Administrative))
            {
                return null;
            }

            var categories = new List<object>
            {
                new NavigationCategory
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_health_message, TextType.Title)
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_health_sickness_message, TextType.Title),
                    LeftImageResource = "basic_medical",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<HealthOverviewSubViewModel>(
                        HealthOverviewSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_health_sickness_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(HealthOverviewSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                }
            };

            return categories;
        }

        /// <summary>
        /// Needs Employee only. All three rows open FinancesTabBarSubViewModel and differ in the
        /// Type passed in FinancesTabsNavigationParameter: payments, payslips and annual
        /// statements. Each guard checks its own sub view model's component name.
        /// </summary>
        private List<object> CreateFinanceCategory(List<UserRole> userRoles)
        {
            if (!userRoles.Contains(UserRole.Employee))
            {
                return null;
            }
            var categories = new List<object>
            {
                new NavigationCategory
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_finance_message, TextType.Title)
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_finance_payments_message, TextType.Title),
                    LeftImageResource = "currency_euro",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<FinancesTabsNavigationParameter>(
                        typeof(FinancesTabBarSubViewModel),
                        new FinancesTabsNavigationParameter
                        {
                            Type = typeof(PaymentsSubViewModel)
                        },
                        PaymentsSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_finance_payments_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(PaymentsSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_finance_payslips_message, TextType.Title),
                    LeftImageResource = "docs_document",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<FinancesTabsNavigationParameter>(
                        typeof(FinancesTabBarSubViewModel),
                        new FinancesTabsNavigationParameter
                        {
                            Type = typeof(PayslipsSubViewModel)
                        },
                        PayslipsSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_finance_payslips_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(PayslipsSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_finance_annuals_message, TextType.Title),
                    LeftImageResource = "docs_document_check",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<FinancesTabsNavigationParameter>(
                        typeof(FinancesTabBarSubViewModel),
                        new FinancesTabsNavigationParameter
                        {
                            Type = typeof(AnnualStatementsSubViewModel)
                        },
                        AnnualStatementsSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_finance_annuals_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(AnnualStatementsSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                }
            };

            return categories;
        }

        /// <summary>
        /// Unlike the other builders, this one creates its header before any role check and adds
        /// rows one at a time; the count check at the end turns a header-only list into null.
        /// Example: Employee alone gives the header and the finance row, two entries, so the list
        /// is returned. Contact alone leaves only the header, so null is returned. DORVIMEX without
        /// Employee gives the leave row but not the IKBBMC row.
        /// </summary>
        private List<object> CreateMyWorkCategory(List<UserRole> userRoles)
        {
            var categories = new List<object>
            {
                new NavigationCategory
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_mywork_title, TextType.Title)
                }
            };

            // The same row as in the timesheet section, behind the same role test.
            if (userRoles.Contains(UserRole.Employee) && userRoles.Contains(UserRole.Administrative))
            {
                categories.Add(
                    new NavigationItem
                    {
                        Title = _textService.Format(Core.Messages.Messages.navigation_timesheet_overview_message, TextType.Title),
                        LeftImageResource = "basic_clock",
                        RightImageResource = "arrows_chevron_right",
                        ClickCommand = CreateNavigationCommand<TimeSheetOverviewSubViewModel>(
                            TimeSheetOverviewSubViewModel.AnalyticsComponentName,
                            new Dictionary<string, object>
                            {
                                { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_timesheet_overview_message },
                                { AnalyticsEvents.parameter_nav_item_destination, nameof(TimeSheetOverviewSubViewModel) },
                                { AnalyticsEvents.parameter_nav_level, "0" }
                            })
                    });
            }

            // Same role test as the separate health section.
            if (userRoles.Contains(UserRole.Health) && userRoles.Contains(UserRole.Administrative))
            {
                categories.Add(
                    new NavigationItem
                    {
                        Title = _textService.Format(Core.Messages.Messages.navigation_health_sickness_message, TextType.Title),
                        LeftImageResource = "basic_medical",
                        RightImageResource = "arrows_chevron_right",
                        ClickCommand = CreateNavigationCommand<HealthOverviewSubViewModel>(
                            HealthOverviewSubViewModel.AnalyticsComponentName,
                            new Dictionary<string, object>
                            {
                                { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_health_sickness_message },
                                { AnalyticsEvents.parameter_nav_item_destination, nameof(HealthOverviewSubViewModel) },
                                { AnalyticsEvents.parameter_nav_level, "0" }
                            })
                    });
            }

            // A single finance row in place of the finance section's three. It uses the category
            // title as both its row title and its analytics text, and opens the payments tab.
            if (userRoles.Contains(UserRole.Employee))
            {
                categories.Add(
                    new NavigationItem
                    {
                        Title = _textService.Format(Core.Messages.Messages.navigation_category_finance_message, TextType.Title),
                        LeftImageResource = "currency_euro",
                        RightImageResource = "arrows_chevron_right",
                        ClickCommand = CreateNavigationCommand<FinancesTabsNavigationParameter>(
                            typeof(FinancesTabBarSubViewModel),
                            new FinancesTabsNavigationParameter { Type = typeof(PaymentsSubViewModel) },
                            PaymentsSubViewModel.AnalyticsComponentName,
                            new Dictionary<string, object>
                            {
                                { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_category_finance_message },
                                { AnalyticsEvents.parameter_nav_item_destination, nameof(PaymentsSubViewModel) },
                                { AnalyticsEvents.parameter_nav_level, "0" }
                            })
                    });
            }

            // Holiday balance is hidden for DORVIMEX users. They get the leave item below instead, so
            // at most one of the two appears.
            if (userRoles.Contains(UserRole.Employee) && userRoles.Contains(UserRole.Administrative) && !userRoles.Contains(UserRole.DORVIMEX))
            {
                categories.Add(
                    new NavigationItem
                    {
                        Title = _textService.Format(Core.Messages.Messages.navigation_timesheet_holidaybalance_message, TextType.Title),
                        LeftImageResource = "basic_vacation",
                        RightImageResource = "arrows_chevron_right",
                        ClickCommand = CreateNavigationCommand<HolidayBalanceViewModel>(
                            HolidayBalanceViewModel.AnalyticsComponentName,
                            new Dictionary<string, object>
                            {
                                { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_timesheet_holidaybalance_message },
                                { AnalyticsEvents.parameter_nav_item_destination, nameof(HolidayBalanceViewModel) },
                                { AnalyticsEvents.parameter_nav_level, "0" }
                            })
                    });
            }

            if (userRoles.Contains(UserRole.DORVIMEX))
            {
                categories.Add(
                    new NavigationItem
                    {
                        Title = _textService.Format(Core.Messages.Messages.navigation_timesheet_leave_message, TextType.Title),
                        LeftImageResource = "basic_vacation",
                        RightImageResource = "arrows_chevron_right",
                        ClickCommand = CreateNavigationCommand<LeaveDORVIMEXViewModel>(
                            LeaveDORVIMEXViewModel.AnalyticsComponentName,
                            new Dictionary<string, object>
                            {
                                { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_timesheet_leave_message },
                                { AnalyticsEvents.parameter_nav_item_destination, nameof(LeaveDORVIMEXViewModel) },
                                { AnalyticsEvents.parameter_nav_level, "0" }
                            })
                    });
            }

            // This item needs Employee as well as DORVIMEX, while the leave item above needs DORVIMEX alone.
            if (userRoles.Contains(UserRole.Employee) && userRoles.Contains(UserRole.DORVIMEX))
            {
                categories.Add(
                    new NavigationItem
                    {
                        Title = _textService.Format(Core.Messages.Messages.navigation_finance_ikbbmc_message, TextType.Title),
                        LeftImageResource = "basic_salary",
                        RightImageResource = "arrows_chevron_right",
                        ClickCommand = CreateNavigationCommand<IKBBMCViewModel>(
                            IKBBMCViewModel.AnalyticsComponentName,
                            new Dictionary<string, object>
                            {
                                { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                                { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                                { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_finance_ikbbmc_message },
                                { AnalyticsEvents.parameter_nav_item_destination, nameof(IKBBMCViewModel) },
                                { AnalyticsEvents.parameter_nav_level, "0" }
                            })
                    });
            }

            // A count of 1 means only the header was added, so the section is dropped rather than
            // shown empty.
            return categories.Count > 1 ? categories : null;
        }

        /// <summary>
        /// Needs Employee and Administrative. Its only row reuses the agreements category title and
        /// opens the same MyAgreementsSubViewModel as the agreements section built for the other
        /// brands.
        /// </summary>
        private List<object> CreateHumanResourcesCategory(List<UserRole> userRoles)
        {
            if (!userRoles.Contains(UserRole.Employee) || !userRoles.Contains(UserRole.Administrative))
            {
                return null;
            }
            var categories = new List<object>
            {
                new NavigationCategory
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_hrrelated_title, TextType.Title)
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_category_agreements_title, TextType.Title),
                    LeftImageResource = "docs_document_check",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<MyAgreementsSubViewModel>(
                        MyAgreementsSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_category_agreements_title },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(MyAgreementsSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                },
            };

            return categories;
        }

        /// <summary>
        /// Always returns a list: a header with an empty title, then settings and support for
        /// everyone, then logout for a fully registered user.
        /// </summary>
        private List<object> CreateFooterCategory()
        {
            var categories = new List<object>
            {
                new NavigationCategory {Title = string.Empty},
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_general_settings_message, TextType.Title),
                    LeftImageResource = "basic_settings",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<SettingsOverviewSubViewModel>(
                        SettingsOverviewSubViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_general_settings_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(SettingsOverviewSubViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                },
                new NavigationItem
                {
                    Title = _textService.Format(Core.Messages.Messages.navigation_general_support_message, TextType.Title),
                    LeftImageResource = "basic_help",
                    RightImageResource = "arrows_chevron_right",
                    ClickCommand = CreateNavigationCommand<SupportViewModel>(
                        SupportViewModel.AnalyticsComponentName,
                        new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_flyout_menu },
                            { AnalyticsEvents.parameter_nav_item_text, Core.Messages.Messages.navigation_general_support_message },
                            { AnalyticsEvents.parameter_nav_item_destination, nameof(SupportViewModel) },
                            { AnalyticsEvents.parameter_nav_level, "0" }
                        })
                }
            };

            // Same list as categories, so the logout row added below is part of what is returned.
            var navigationItems = categories;

            // Rechecked here rather than passed in, so guests get settings and support but no
            // logout row.
            var isLoggedOnUser = _userService.HasFullyRegisteredUser();
            if (isLoggedOnUser)
            {
                // Built directly instead of through CreateNavigationCommand, so it sends no tap
                // event and has no same-screen check.
                navigationItems.Add(
                    new NavigationItem
                    {
                        Title = _textService.Format(Core.Messages.Messages.navigation_security_logout_message, TextType.Title),
                        LeftImageResource = "security_lock",
                        RightImageResource = "arrows_chevron_right",
                        ClickCommand = new MvxAsyncCommand(async () =>
                        {
                            // Logout is awaited before navigating, so the unlock screen opens only
                            // after logout finishes. If logout throws, the exception leaves the
                            // command and no navigation takes place.
                            await _userService.LogoutAsync();
                            var navigationParameter = new UnlockViewModelNavigationParameter(true);
                            await _navigationService.Navigate<UnlockViewModel, UnlockViewModelNavigationParameter>(navigationParameter);
                        })
                    });
            }

            return navigationItems;
        }

        /// <summary>
        /// Makes the command for a row whose target needs no parameter. Nothing is checked or sent
        /// when the menu is built; everything happens when the command runs. The caller creates the
        /// analytics dictionary once at build time and the command keeps it, so every tap of that
        /// row sends the same instance.
        /// </summary>
        private MvxAsyncCommand CreateNavigationCommand<TViewModel>(string analyticsNavigateToWhat, Dictionary<string, object> analyticsParameters)
            where TViewModel : IMvxViewModel
        {
            return new MvxAsyncCommand(async () =>
            {
                // The tap counts as already there if either the most detailed view model or the
                // current one has the target's name. Example: if the tracker reports
                // SettingsOverviewSubViewModel's component name, tapping Settings returns here
                // with no event and no navigation. Names are compared with plain string equality.
                if (_screenTracker.CurrentMostDetailedViewModelAnalyticsComponentName(false) == analyticsNavigateToWhat ||
                    _screenTracker.CurrentViewModelAnalyticsComponentName() == analyticsNavigateToWhat)
                {
                    return;
                }

                // Sent before navigating, so the event is recorded even if the navigation
                // afterwards fails.
                _analyticsService.SendEvent(AnalyticsEvents.event_tap_nav_item, analyticsParameters);

                // Awaited inside the async command, so the command completes only when navigation
                // does.
                await _navigationService.Navigate<TViewModel>();
            });
        }

        /// <summary>
        /// Variant for targets that need a parameter. Here the type argument is the parameter's
        /// type, not the view model's, and the view model is passed as a Type. Calls with four
        /// arguments bind to this overload and calls with two bind to the one above. The guard, the
        /// event and the navigation happen in the same order as there.
        /// </summary>
        private MvxAsyncCommand CreateNavigationCommand<TParameter>(Type viewModelType, TParameter parameter, string analyticsNavigateToWhat, Dictionary<string, object> analyticsParameters)
        {
            return new MvxAsyncCommand(async () =>
            {
                if (_screenTracker.CurrentMostDetailedViewModelAnalyticsComponentName(false) == analyticsNavigateToWhat ||
                    _screenTracker.CurrentViewModelAnalyticsComponentName() == analyticsNavigateToWhat)
                {
                    return;
                }

                _analyticsService.SendEvent(AnalyticsEvents.event_tap_nav_item, analyticsParameters);

                // The command keeps the Type and parameter it was built with, so every tap of a
                // row passes the same parameter object.
                await _navigationService.Navigate<TParameter>(viewModelType, parameter);
            });
        }
    }
}
