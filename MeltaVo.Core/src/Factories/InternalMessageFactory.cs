/*
 * Builds the ordered list of home-screen cards (InternalMessage) for the current user. The public
 * entry point fetches the user's roles, then appends an introduction group (create-account and
 * tour cards), one card per announcement, and at most one card each from the onboarding, health,
 * schedule, Go registration and seasonal builders, in that order. Builders that have nothing to
 * show return null, and those entries are removed before the hide label is set on every card that
 * may be hidden. Most services arrive by MvvmCross property injection, so they must be set before
 * the factory is used; the user and health services are also resolved from DependencyUtils at call
 * time. Announcement buttons are built from two parallel AppScreen switches, one giving the
 * navigation command and one giving the analytics destination.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Finances.FinancesTabBar;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Go.GoDetail;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.Health.Common.Entities;
using MeltaVo.Core.Code.Health.Common.HealthService;
using MeltaVo.Core.Code.Health.HealthOverview;
using MeltaVo.Core.Code.Health.HealthReportRecovery;
using MeltaVo.Core.Code.HolidayBalance;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsOverview;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.Common.ShiftsService;
using MeltaVo.Core.Code.Schedule.ScheduleDetail;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.Code.Settings.SettingsNotifications;
using MeltaVo.Core.Code.Settings.SettingsTermsAndConditions;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Announcement;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.Availability;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Core.ViewModels.Tour;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using InternalMessage = MeltaVo.Core.Model.Messages.Internal.InternalMessage;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using IHealthService = MeltaVo.Core.Code.Health.Common.HealthService.IHealthService;
using AnalyticsEvents = MeltaVo.Core.Code.Home.AnalyticsEvents;

namespace MeltaVo.Core.Factories;

/// <summary>
/// Each card builder appends one entry to ActionTexts, ActionCommands and CallToActionDestinations
/// per button, so index i in all three lists describes the same button.
/// </summary>
public class InternalMessageFactory : IInternalMessageFactory
{
    private const string baseMessageId = "internal";

    /// <summary>
    /// The [MvxInject] properties are filled by the MvvmCross container after construction; calling
    /// the factory before injection would hit null services.
    /// </summary>
    [MvxInject]
    public ITextService TextService { get; set; }

    [MvxInject]
    public IAnnouncementService AnnouncementService { get; set; }

    [MvxInject]
    public IVersionHistoryRepository VersionHistoryRepository { get; set; }

    [MvxInject]
    public IEnvironmentService EnvironmentService { get; set; }

    [MvxInject]
    public IGoRegistrationService GoRegistrationService { get; set; }

    [MvxInject]
    public IShiftsService ShiftsService { get; set; }

    [MvxInject]
    public IUserSettingService UserSettingService { get; set; }

    [MvxInject]
    public IUserService UserService { get; set; }

    [MvxInject]
    public IOnboardingService OnboardingService { get; set; }

    [MvxInject]
    public IAnalyticsService AnalyticsService { get; set; }

    [MvxInject]
    public ICustomNavigationService NavigationService { get; set; }

    /// <summary>
    /// Awaits each builder one after another, so the list order is the display order: introduction
    /// cards, announcements, onboarding, health, schedule, Go, then the seasonal card.
    /// </summary>
    async Task<List<InternalMessage>> IInternalMessageFactory.CreateInternalMessagesAsync()
    {
        // The roles are fetched once and shared by the onboarding, health and schedule builders,
        // each of which returns null when its role is missing.
        var userRoles = await UserService.GetCurrentUserRolesAsync();
        var versionHistory = await VersionHistoryRepository.GetVersionHistoryAsync();
        
        var internalMessages = new List<InternalMessage>();

        internalMessages.AddRange(CreateIntroductionMessage());
        internalMessages.AddRange(await CreateAnnouncementsAsync());

        // These single-card builders may return null; the nulls are added here and stripped below
        // so the adding code needs no checks.
        internalMessages.Add(await CreateOnboardingMessageAsync(userRoles));
        internalMessages.Add(await CreateHealthMessageAsync(userRoles));
        internalMessages.Add(await CreateScheduleMessageAsync(userRoles));
        internalMessages.Add(await CreateGoMessageAsync());
        internalMessages.Add(CreateSpecialDayMessage());

        // Without this step the loop below would throw on a null card.
        internalMessages.RemoveAll(x => x == null);

        foreach (var internalMessage in internalMessages)
        {
            // Cards with DisableHide set, such as the schedule card or announcements marked so by
            // their source, get no hide label and so cannot be hidden from the home screen.
            if (!internalMessage.DisableHide)
            {
                internalMessage.HideText = TextService.Format(Messages.Messages.home_hidemessage_text, TextType.Action);
            }
        }

        return internalMessages;
    }

    /// <summary>
    /// A user without a fully registered account gets the create-account card followed by the tour
    /// card; a fully registered user gets only the tour card.
    /// </summary>
    private List<InternalMessage> CreateIntroductionMessage()
    {
        var newInternalMessageList = new List<InternalMessage>();

        // The user service is resolved from the container here instead of using the injected
        // UserService property.
        if (!DependencyUtils.Resolve<IUserService>().HasFullyRegisteredUser())
        {
            newInternalMessageList.Add(CreateCreateAccount());
            newInternalMessageList.Add(CreateTour());

            return newInternalMessageList;
        }

        newInternalMessageList.Clear();
        newInternalMessageList.Add(CreateTour());

        return newInternalMessageList;
    }

    /// <summary>
    /// Returns null unless the user has the Health role and the health service returns a message.
    /// </summary>
    private async Task<InternalMessage> CreateHealthMessageAsync(List<UserRole> userRoles)
    {
        if (!userRoles.Contains(UserRole.Health))
        {
            return null;
        }

        var healthMessage = await DependencyUtils.Resolve<IHealthService>().GetHealthMessageAsync();
        if (healthMessage == null)
        {
            return null;
        }

        // Only maternity leave gets the maternity card; every other sickness type falls back to
        // the sick card.
        switch (healthMessage.GetSicknessType())
        {
            case Code.Health.Common.SicknessType.MaternityLeave:
                return CreateHealthMaternity();

            default:
                return CreateHealthSick();
        }
    }

    /// <summary>
    /// Returns null unless both the Go jobs feature and Go registration are enabled, so no
    /// registration status is requested otherwise.
    /// </summary>
    private async Task<InternalMessage> CreateGoMessageAsync()
    {
        if (!EnvironmentService.GoJobsEnabled || !EnvironmentService.GoJobsRegistrationEnabled)
        {
            return null;
        }

        var registrationStatus = await GoRegistrationService.GetRegistrationStatusAsync();
        // Approved and Rejected cards put the status date into their message id, so a later
        // decision gives a card with a new id; Wait gets a card without a date, and any other
        // status gives no card.
        switch (registrationStatus.Status)
        {
            case Code.Go.Common.RegistrationStatusEnum.Approved:
                return CreateGoRegistrationApproved(registrationStatus.Date);
            case Code.Go.Common.RegistrationStatusEnum.Rejected:
                return CreateGoRegistrationRejected(registrationStatus.Date);
            case Code.Go.Common.RegistrationStatusEnum.Wait:
                return CreateGoWait();
            default:
                return null;
        }
    }

    /// <summary>
    /// Requires the LoggedIn role; the onboarding service supplies the whole card and may itself
    /// return null, which the caller removes.
    /// </summary>
    private async Task<InternalMessage> CreateOnboardingMessageAsync(List<UserRole> userRoles)
    {
        if (!userRoles.Contains(UserRole.LoggedIn))
        {
            return null;
        }
        
        return await OnboardingService.GetHomeCardAsync();
    }

    /// <summary>
    /// Shows a card only to users with the Iplan role who have at least one actionable shift in the
    /// period being looked at.
    /// </summary>
    private async Task<InternalMessage> CreateScheduleMessageAsync(List<UserRole> userRoles)
    {
        if (!userRoles.Contains(UserRole.Iplan))
        {
            return null;
        }
        
        // The user's setting for how many weeks to show becomes the week offset of the summary
        // search, starting from the current UTC time.
        var numberOfWeeks = await UserSettingService.GetNumberOfScheduleWeeksAsync();

        var searchCriteria = new SearchCriteria
        {
            Date = DateTime.UtcNow,
            WeekOffset = numberOfWeeks,
        };

        // These locals start at 0 and empty; they change only if the summary success callback
        // runs.
        var actionableShifts = 0;
        var periodString = string.Empty;

        // Summary takes a success callback, which copies the count and period text out, and a
        // failure callback, which does nothing; on failure the count stays 0 and the method
        // returns null.
        await ShiftsService.Summary(searchCriteria, summary =>
        {
            actionableShifts = summary.ActionableShifts;
            periodString = summary.PeriodText;

            return Task.CompletedTask;
        }, 
        _ => Task.CompletedTask);

        // Zero or a negative count means nothing needs the user's attention, so no card is made.
        if (actionableShifts <= 0)
            return null;
        
        // The schedule card cannot be hidden, so the caller gives it no hide label.
        var scheduleMessage = new InternalMessage
        {
            MessageType = InternalMessageType.Schedule,
            MessageId = "internal14.0",
            DisableHide = true
        };

        // The same action text is used as the button label and as the nav_item_text analytics
        // value, so both stay in step.
        var actionText = TextService.Format(Messages.Messages.home_message_schedule_navigateaction, TextType.Action);

        // Opens the schedule tab bar with its overview tab selected, and sends the home-card
        // analytics values (button item type, nav level "0", overview as the destination) with the
        // navigation.
        scheduleMessage.ActionCommands.Add(NavigationCommandUtils.CreateNavigationCommand<ScheduleTabsNavigationParameter>(
            typeof(ScheduleTabBarViewModel),
            new ScheduleTabsNavigationParameter
            {
                Type = typeof(ScheduleOverviewViewModel)
            },
            navigationParameters: new Dictionary<string, object>
            {
                { Code.Common.AnalyticsEvents.parameter_nav_item_type, Code.Common.AnalyticsEvents.value_nav_item_type_button },
                { Code.Common.AnalyticsEvents.parameter_nav_item_text, actionText },
                { Code.Common.AnalyticsEvents.parameter_nav_type, Code.Common.AnalyticsEvents.value_nav_type_home_card },
                { Code.Common.AnalyticsEvents.parameter_nav_level, "0" },
                { Code.Common.AnalyticsEvents.parameter_nav_item_destination, nameof(ScheduleOverviewViewModel) },
            }));
        // Destination added at the same index as the command above, keeping the button lists
        // aligned.
        scheduleMessage.CallToActionDestinations.Add(ScheduleOverviewViewModel.AnalyticsComponentName);

        // When there is no registered user the null-conditional gives a null name, which
        // string.Format renders as an empty string in the title.
        var userName = (await UserService.GetRegisteredUserAsync())?.Username;
        var title = string.Format(TextService.Format(Messages.Messages.home_message_schedule_title, TextType.Title), userName);
        // The body template gets the count as {0} and the period text as {1}; for 3 actionable
        // shifts the text shows 3 alongside the period text from the summary.
        var body = string.Format(
            TextService.Format(Messages.Messages.home_message_schedule_body, TextType.Body), actionableShifts, periodString);
        

        scheduleMessage.Title = title;
        scheduleMessage.Body = body;
        scheduleMessage.ActionTexts.Add(actionText);

        return scheduleMessage;
    }

    /// <summary>
    /// Returns no card for the operation company excluded at the start; for any other company, the
    /// Christmas card appears only on 25 or 26 December, judged in UTC.
    /// </summary>
    private InternalMessage CreateSpecialDayMessage()
    {
        if (CompanyUtils.Current == OperationCompany.YACHT)
        {
            return null;
        }

        const int correctMonth = 12;
        const int correctDay = 5;

        const int month = 12;
        const int firstDay = 25;
        const int secondDay = 26;

        // UTC is used, so near midnight the card can appear or vanish a few hours off from the
        // user's local date.
        var dateTime = DateTime.UtcNow;

        // On 5 December this returns null early; on 25 December the second check matches and the
        // Christmas card is returned.
        if (dateTime.Month == correctMonth && dateTime.Day == correctDay)
        {
            return null;
        }

        if (dateTime.Month == month && (dateTime.Day == firstDay || dateTime.Day == secondDay))
        {
            return CreateChristmas();
        }

        return null;
    }

    /// <summary>
    /// The tour card always carries title and body; only operation company DALDAREN gets a button
    /// that opens the tour.
    /// </summary>
    private InternalMessage CreateTour()
    {
        // The tour card has no DisableHide setting, so the caller gives it a hide label.
        var tourMessage = new InternalMessage()
        {
            MessageType = InternalMessageType.Tour,
            MessageId = "internal1.0",
            Title = TextService.Format(Messages.Messages.home_message_tour_title, TextType.Title),
            Body = TextService.Format(Messages.Messages.home_message_tour_bodytext, TextType.Body),
        };

        if (CompanyUtils.Current == OperationCompany.DALDAREN)
        {
            tourMessage.ActionTexts.Add(TextService.Format(Messages.Messages.home_message_tour_navigate_text, TextType.Action));
            // The navigation command is built inside the button's command, so it is created when
            // the user taps, not when the card is built.
            tourMessage.ActionCommands.Add(new MvxAsyncCommand(async () =>
            {
                await NavigationCommandUtils.CreateNavigationCommand<GeneralTourNavParams>(typeof(GeneralTourViewModel), new GeneralTourNavParams
                {
                    ViewState = "inAppView",
                }).ExecuteAsync();
            }));
            // Destination added after the text and command, so all three lists hold one entry for
            // this single button.
            tourMessage.CallToActionDestinations.Add(GeneralTourViewModel.AnalyticsComponentName);
        }

        return tourMessage;
    }

    /// <summary>
    /// Builds the create-account card: for every operation company except the one excluded here, a
    /// create-account button comes first, then a login button; the excluded company gets only the
    /// login button.
    /// </summary>
    private InternalMessage CreateCreateAccount()
    {
        var createAccountMessage = new InternalMessage
        {
            MessageType = InternalMessageType.CreateAccount,
            MessageId = "internal3.0",
        };

        if (CompanyUtils.Current != OperationCompany.YACHT)
        {
            var actionTextNonYacht = TextService.Format(Messages.Messages.home_message_createaccount_navigateaction, TextType.Action);

            createAccountMessage.ActionCommands.Add(
                new MvxAsyncCommand(async () =>
                {
                    // Navigation carries the tap analytics event with the card title key, card
                    // type, button text and destination; the destination falls back to an empty
                    // string so the dictionary never holds a null there.
                    await NavigationCommandUtils.CreateNavigationCommand<CreateAccountFormViewModel>(
                        eventName: AnalyticsEvents.event_tap_home_message_cta,
                        navigationParameters: new Dictionary<string, object>
                        {
                            { AnalyticsEvents.parameter_home_message_title, Messages.Messages.home_message_createaccount_title },
                            { AnalyticsEvents.parameter_home_message_type, InternalMessageType.CreateAccount.ToString() },
                            { AnalyticsEvents.parameter_cta_text, actionTextNonYacht },
                            { AnalyticsEvents.parameter_cta_destination, CreateAccountFormViewModel.AnalyticsComponentName ?? string.Empty }
                        }).ExecuteAsync();
                })
                );
            // Text, command and destination are each added once for this button, keeping index 0
            // aligned across the three lists.
            createAccountMessage.CallToActionDestinations.Add(CreateAccountFormViewModel.AnalyticsComponentName);

            createAccountMessage.ActionTexts.Add(actionTextNonYacht);
        }

        var actionTextLogin = TextService.Format(Messages.Messages.home_message_createaccount_loginaction, TextType.Action);

        // The login button is added last, so it sits at index 1 when the create-account button
        // exists and at index 0 otherwise.
        createAccountMessage.ActionCommands.Add(
            new MvxAsyncCommand(async () =>
            {
                await NavigationCommandUtils.CreateNavigationCommand<Code.Account.LoginViewModel>().ExecuteAsync();
            })
            );
        createAccountMessage.CallToActionDestinations.Add(Code.Account.LoginViewModel.AnalyticsComponentName);
        createAccountMessage.ActionTexts.Add(actionTextLogin);

        // Title and body are set after the buttons; the order does not matter because nothing
        // reads them during construction.
        createAccountMessage.Title = TextService.Format(Messages.Messages.home_message_createaccount_title, TextType.Title);
        createAccountMessage.Body = TextService.Format(Messages.Messages.home_message_createaccount_body, TextType.Body);

        return createAccountMessage;
    }

    /// <summary>
    /// Turns each announcement from the service into a card, keeping the service's order and using
    /// the announcement code as the message id.
    /// </summary>
    private async Task<List<InternalMessage>> CreateAnnouncementsAsync()
    {
        var announcementMessages = new List<InternalMessage>();

        var announcements = await AnnouncementService.GetAnnouncementsAsync();

        foreach (var announcement in announcements)
        {
            var announcementMessage = new InternalMessage
            {
                MessageType = InternalMessageType.Announcement,
                MessageId = announcement.Code,
                Title = announcement.Title,
                Body = announcement.MessageText,
                DisableHide = announcement.DisableHide
            };

            // An in-app screen takes priority over a URL; an announcement with neither gets a card
            // with no button.
            if (announcement.NavigateAction.HasValue)
            {
                announcementMessage.ActionTexts.Add(announcement.ButtonText);
                // The command and destination come from the two AppScreen switches below, which
                // must stay in step for a screen to get a matching analytics destination.
                announcementMessage.ActionCommands.Add(CreateNavigationCommandFromAppScreen(announcement.NavigateAction.Value));
                announcementMessage.CallToActionDestinations.Add(GetCallToActionForAppScreen(announcement.NavigateAction.Value));
            }
            else if (!string.IsNullOrEmpty(announcement.Url))
            {
                announcementMessage.ActionTexts.Add(announcement.ButtonText);
                // The URL and button text are captured by the lambda and opened in the system's
                // preferred browser when the button is tapped.
                announcementMessage.ActionCommands.Add(new MvxAsyncCommand(async () =>
                {
                    await BrowserUtils.OpenAsync(announcement.Url, announcement.ButtonText, BrowserLaunchMode.SystemPreferred);
                }));
                // Web links all share the fixed analytics destination "web".
                announcementMessage.CallToActionDestinations.Add("web");
            }

            announcementMessages.Add(announcementMessage);
        }

        return announcementMessages;
    }

    /// <summary>
    /// The sick card's button opens health recovery reporting with the sickness type and a flag
    /// marking that the user came from the home screen.
    /// </summary>
    private InternalMessage CreateHealthSick()
    {
        var sickMessage = new InternalMessage
        {
            MessageType = InternalMessageType.HealthSick,
            MessageId = "internal5.0",
            Title = TextService.Format(Messages.Messages.health_home_headercard_body_title_sick_message, TextType.Title),
            Body = TextService.Format(Messages.Messages.health_home_headercard_body_description_sick_message, TextType.Body),
        };

        var actionText = TextService.Format(Messages.Messages.health_homecard_navigate_button_sick_message, TextType.Action);
        sickMessage.ActionTexts.Add(actionText);

        sickMessage.ActionCommands.Add(NavigationCommandUtils.CreateNavigationCommand<HealthReportRecoveryViewModelNavigationParameter>(
            typeof(HealthReportRecoveryViewModel),
            new HealthReportRecoveryViewModelNavigationParameter
            {
                SicknessType = Code.Health.Common.SicknessType.Sickness,
                CameFromHome = true,
            }));
        sickMessage.CallToActionDestinations.Add(HealthReportRecoveryViewModel.AnalyticsComponentName);

        return sickMessage;
    }

    /// <summary>
    /// Same layout as the sick card, but texts and the navigation parameter use maternity leave.
    /// </summary>
    private InternalMessage CreateHealthMaternity()
    {
        var maternityMessage = new InternalMessage
        {
            MessageType = InternalMessageType.HealthMaternity,
            MessageId = "internal6.0",
            Title = TextService.Format(Messages.Messages.health_home_headercard_body_title_maternity_message, TextType.Title),
            Body = TextService.Format(Messages.Messages.health_home_headercard_body_description_maternity_message, TextType.Body),
        };

        var actionText = TextService.Format(Messages.Messages.health_homecard_navigate_button_maternity_message, TextType.Action);
        maternityMessage.ActionTexts.Add(actionText);

        maternityMessage.ActionCommands.Add(NavigationCommandUtils.CreateNavigationCommand<HealthReportRecoveryViewModelNavigationParameter>(
            typeof(HealthReportRecoveryViewModel),
            new HealthReportRecoveryViewModelNavigationParameter
            {
                SicknessType = Code.Health.Common.SicknessType.MaternityLeave,
                CameFromHome = true,
            }));
        maternityMessage.CallToActionDestinations.Add(HealthReportRecoveryViewModel.AnalyticsComponentName);

        return maternityMessage;
    }

    /// <summary>
    /// The wait card has only text, with the company name passed to both the title and body
    /// templates; it has no buttons.
    /// </summary>
    private InternalMessage CreateGoWait()
    {
        var goWaitMessage = new InternalMessage
        {
            MessageType = InternalMessageType.GoWait,
            MessageId = "internal8.0",
            Title = TextService.Format(Messages.Messages.home_message_gowait_title, TextType.Title, CompanyUtils.CompanyName),
            Body = TextService.Format(Messages.Messages.home_message_gowait_body, TextType.Body, CompanyUtils.CompanyName),
        };

        return goWaitMessage;
    }

    /// <summary>
    /// The message id joins a fixed prefix and the given addendum, so an addendum of "X" gives
    /// "internal9.0 - X".
    /// </summary>
    private InternalMessage CreateGoRegistrationApproved(string messageIdAddendum)
    {
        var goApprovedMessage = new InternalMessage
        {
            MessageType = InternalMessageType.GoRegistrationApproved,
            MessageId = $"internal9.0 - {messageIdAddendum}",
            Title = TextService.Format(Messages.Messages.home_message_goregistrationapprovedhome_title, TextType.Title),
            Body = TextService.Format(Messages.Messages.home_message_goregistrationapprovedhome_body, TextType.Body),
        };

        var actionText = TextService.Format(Messages.Messages.home_message_goregistrationapprovedhome_navigateaction, TextType.Action);
        goApprovedMessage.ActionTexts.Add(actionText);

        // The button opens the Go tab bar, while the analytics destination names the Go job
        // overview.
        goApprovedMessage.ActionCommands.Add(NavigationCommandUtils.CreateNavigationCommand<GoTabBarSubViewModel>());
        goApprovedMessage.CallToActionDestinations.Add(GoJobOverviewSubViewModel.AnalyticsComponentName);

        return goApprovedMessage;
    }

    /// <summary>
    /// The rejected card has only title and body, with the date addendum appended to its message id
    /// as in the approved card.
    /// </summary>
    private InternalMessage CreateGoRegistrationRejected(string messageIdAddendum)
    {
        var goRejectedMessage = new InternalMessage
        {
            MessageType = InternalMessageType.GoRegistrationRejected,
            MessageId = $"internal10.0 - {messageIdAddendum}",
            Title = TextService.Format(Messages.Messages.home_message_goregistrationrejectedhome_title, TextType.Action),
            Body = TextService.Format(Messages.Messages.home_message_goregistrationrejectedhome_body, TextType.Body),
        };

        return goRejectedMessage;
    }

    /// <summary>
    /// A text-only card with a fixed message id, so the same id recurs each time the card is shown.
    /// </summary>
    private InternalMessage CreateChristmas()
    {
        var christmasMessage = new InternalMessage
        {
            MessageType = InternalMessageType.Christmas,
            MessageId = "internal12.0",
            Title = TextService.Format(Messages.Messages.home_message_christmas_title, TextType.Title),
            Body = TextService.Format(Messages.Messages.home_message_christmas_bodytext, TextType.Body)
        };

        return christmasMessage;
    }

    /// <summary>
    /// Maps an announcement's target screen to a navigation command; tabbed screens are reached by
    /// opening the tab bar with a parameter whose Type selects the tab, and an unmapped screen
    /// gives null.
    /// </summary>
    private MvxAsyncCommand CreateNavigationCommandFromAppScreen(AppScreen appScreen)
    {
        switch (appScreen)
        {
            case AppScreen.Availability:
                return NavigationCommandUtils.CreateNavigationCommand<AvailabilitySubViewModel>();
            case AppScreen.TimesheetOverview:
                return NavigationCommandUtils.CreateNavigationCommand<TimeSheetOverviewSubViewModel>();
            case AppScreen.HolidayBalance:
                return NavigationCommandUtils.CreateNavigationCommand<HolidayBalanceViewModel>();
            case AppScreen.HelpAndFeedback:
                return NavigationCommandUtils.CreateNavigationCommand<SupportViewModel>();
            case AppScreen.NotificationSettings:
                return NavigationCommandUtils.CreateNavigationCommand<SettingsNotificationsViewModel>();
            case AppScreen.Terms:
                return NavigationCommandUtils.CreateNavigationCommand<SettingsTermsAndConditionsViewModel>();
            case AppScreen.GoJobs:
                return NavigationCommandUtils.CreateNavigationCommand<GoTabBarSubViewModel>();
            case AppScreen.MyJobs:
                // My jobs opens the Go tab bar with the my-jobs tab selected, unlike GoJobs, which
                // opens the tab bar with no tab parameter.
                return NavigationCommandUtils.CreateNavigationCommand<GoTabsNavigationParameter>(typeof(GoTabBarSubViewModel), new GoTabsNavigationParameter
                {
                    Type = typeof(GoMyJobsSubViewModel)
                });
            case AppScreen.Home:
                return NavigationCommandUtils.CreateNavigationCommand<HomeSubViewModel>();
            case AppScreen.InboxGeneral:
                return NavigationCommandUtils.CreateNavigationCommand<InboxTabsNavigationParameter>(typeof(InboxTabBarViewModel), new InboxTabsNavigationParameter
                {
                    Type = typeof(InboxGeneralViewModel)
                });
            case AppScreen.InboxPlanning:
                return NavigationCommandUtils.CreateNavigationCommand<InboxTabsNavigationParameter>(typeof(InboxTabBarViewModel), new InboxTabsNavigationParameter
                {
                    Type = typeof(InboxPlanningViewModel)
                });
            case AppScreen.Health:
                return NavigationCommandUtils.CreateNavigationCommand<HealthOverviewSubViewModel>();
            // Both health recovery screens open the same view model; only the sickness type in the
            // parameter differs, and both mark the user as coming from home.
            case AppScreen.HealthRecoverySickness:
                {
                    return NavigationCommandUtils.CreateNavigationCommand<HealthReportRecoveryViewModelNavigationParameter>(
                        typeof(HealthReportRecoveryViewModel),
                        new HealthReportRecoveryViewModelNavigationParameter
                        {
                            SicknessType = Code.Health.Common.SicknessType.Sickness,
                            CameFromHome = true,
                        });
                }
            case AppScreen.HealthRecoveryMaternityLeave:
                {
                    return NavigationCommandUtils.CreateNavigationCommand<HealthReportRecoveryViewModelNavigationParameter>(
                        typeof(HealthReportRecoveryViewModel),
                        new HealthReportRecoveryViewModelNavigationParameter
                        {
                            SicknessType = Code.Health.Common.SicknessType.MaternityLeave,
                            CameFromHome = true,
                        });
                }
            case AppScreen.VacanciesResult:
                return NavigationCommandUtils.CreateNavigationCommand<VacanciesTabBarSubViewModel>();
            case AppScreen.VacanciesPersonalized:
                return NavigationCommandUtils.CreateNavigationCommand<VacancyTabsNavigationParameter>(typeof(VacanciesTabBarSubViewModel), new VacancyTabsNavigationParameter
                {
                    Type = typeof(VacanciesPersonalizedSubViewModel)
                });
            case AppScreen.VacanciesMyApplications:
                return NavigationCommandUtils.CreateNavigationCommand<VacancyTabsNavigationParameter>(typeof(VacanciesTabBarSubViewModel), new VacancyTabsNavigationParameter
                {
                    Type = typeof(VacanciesMyApplicationsSubViewModel)
                });
            // Payments, payslips and annual statements all open the finances tab bar and differ
            // only in the tab type.
            case AppScreen.Payments:

                return NavigationCommandUtils.CreateNavigationCommand<FinancesTabsNavigationParameter>(typeof(FinancesTabBarSubViewModel), new FinancesTabsNavigationParameter
                {
                    Type = typeof(PaymentsSubViewModel)
                });
            case AppScreen.Payslips:
                return NavigationCommandUtils.CreateNavigationCommand<FinancesTabsNavigationParameter>(typeof(FinancesTabBarSubViewModel), new FinancesTabsNavigationParameter
                {
                    Type = typeof(PayslipsSubViewModel)
                });
            case AppScreen.AnnualStatements:
                return NavigationCommandUtils.CreateNavigationCommand<FinancesTabsNavigationParameter>(typeof(FinancesTabBarSubViewModel), new FinancesTabsNavigationParameter
                {
                    Type = typeof(AnnualStatementsSubViewModel)
                });
            case AppScreen.CreateAccount:
                return NavigationCommandUtils.CreateNavigationCommand<CreateAccountFormViewModel>();
            case AppScreen.Login:
                return NavigationCommandUtils.CreateNavigationCommand<Code.Account.LoginViewModel>();
            case AppScreen.GoDetail:
                return NavigationCommandUtils.CreateNavigationCommand<GoDetailViewModel>();
            // Schedule overview and extra shifts share the schedule tab bar, selected by tab type.
            case AppScreen.ScheduleOverview:
                return NavigationCommandUtils.CreateNavigationCommand<ScheduleTabsNavigationParameter>(
                    typeof(ScheduleTabBarViewModel),
                    new ScheduleTabsNavigationParameter
                    {
                        Type = typeof(ScheduleOverviewViewModel)
                    });
            case AppScreen.ExtraShifts:
                return NavigationCommandUtils.CreateNavigationCommand<ScheduleTabsNavigationParameter>(
                    typeof(ScheduleTabBarViewModel),
                    new ScheduleTabsNavigationParameter
                    {
                        Type = typeof(ScheduleExtraShiftsSubViewModel)
                    });
            case AppScreen.ScheduleDetail:
                return NavigationCommandUtils.CreateNavigationCommand<ScheduleDetailViewModel>();
            case AppScreen.MyAgreements:
                return NavigationCommandUtils.CreateNavigationCommand<MyAgreementsSubViewModel>();
            default:
                return null;
        }
    }

    /// <summary>
    /// Gives the analytics destination name for each screen the command switch above handles; an
    /// unmapped screen gives an empty string, not null.
    /// </summary>
    private static string GetCallToActionForAppScreen(AppScreen appScreen)
    {
        switch (appScreen)
        {
            case AppScreen.Availability:
                return AvailabilitySubViewModel.AnalyticsComponentName;
            case AppScreen.TimesheetOverview:
                return TimeSheetOverviewSubViewModel.AnalyticsComponentName;
            case AppScreen.HolidayBalance:
                return HolidayBalanceViewModel.AnalyticsComponentName;
            case AppScreen.HelpAndFeedback:
                return SupportViewModel.AnalyticsComponentName;
            case AppScreen.NotificationSettings:
                return SettingsNotificationsViewModel.AnalyticsComponentName;
            case AppScreen.Terms:
                return SettingsTermsAndConditionsViewModel.AnalyticsComponentName;
            // GoJobs reports the job overview as its destination even though its command opens the
            // tab bar.
            case AppScreen.GoJobs:
                return GoJobOverviewSubViewModel.AnalyticsComponentName;
            case AppScreen.MyJobs:
                return GoMyJobsSubViewModel.AnalyticsComponentName;
            case AppScreen.Home:
                return HomeSubViewModel.AnalyticsComponentName;
            case AppScreen.InboxGeneral:
                return InboxGeneralViewModel.AnalyticsComponentName;
            case AppScreen.InboxPlanning:
                return InboxPlanningViewModel.AnalyticsComponentName;
            case AppScreen.Health:
                return HealthOverviewSubViewModel.AnalyticsComponentName;
            // Both health recovery screens report the same destination, so analytics cannot tell
            // them apart by destination alone.
            case AppScreen.HealthRecoverySickness:
                return HealthReportRecoveryViewModel.AnalyticsComponentName;
            case AppScreen.HealthRecoveryMaternityLeave:
                return HealthReportRecoveryViewModel.AnalyticsComponentName;
            // The vacancies result screen reports the result sub view model, though its command
            // opens the vacancies tab bar without a tab parameter.
            case AppScreen.VacanciesResult:
                return VacanciesResultSubViewModel.AnalyticsComponentName;
            case AppScreen.VacanciesPersonalized:
                return VacanciesPersonalizedSubViewModel.AnalyticsComponentName;
            case AppScreen.VacanciesMyApplications:
                return VacanciesMyApplicationsSubViewModel.AnalyticsComponentName;
            case AppScreen.Payments:
                return PaymentsSubViewModel.AnalyticsComponentName;
            case AppScreen.Payslips:
                return PayslipsSubViewModel.AnalyticsComponentName;
            case AppScreen.AnnualStatements:
                return AnnualStatementsSubViewModel.AnalyticsComponentName;
            case AppScreen.CreateAccount:
                return CreateAccountFormViewModel.AnalyticsComponentName;
            case AppScreen.Login:
                return Code.Account.LoginViewModel.AnalyticsComponentName;
            case AppScreen.GoDetail:
                return GoDetailViewModel.AnalyticsComponentName;
            case AppScreen.ScheduleOverview:
                return ScheduleOverviewViewModel.AnalyticsComponentName;
            case AppScreen.ExtraShifts:
                return ScheduleExtraShiftsSubViewModel.AnalyticsComponentName;
            case AppScreen.ScheduleDetail:
                return ScheduleDetailViewModel.AnalyticsComponentName;
            case AppScreen.MyAgreements:
                return MyAgreementsSubViewModel.AnalyticsComponentName;
            default:
                return string.Empty;
        }
    }
}
