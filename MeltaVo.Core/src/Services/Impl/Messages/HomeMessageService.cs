/*
 * Supplies the home screen with server messages, locally created internal messages and a
 * role-dependent list of shortcuts, and records which messages the user has hidden. Server
 * messages flow from MobileApiService through HomeMessageMapper into HomeMessageRepository, which
 * acts as a local cache. Each public message read drops any message whose MessageId appears in
 * HomeHideDataRepository. GetAllHomeMessagesAsync reads in two phases: it hands cached messages to
 * the first callback, then fetches from the server, writes the results to the cache and reports
 * through either the success or the error callback. Hiding sends an analytics event and then
 * writes a hide record, while deleting clears both the cached message and its hide record.
 */
namespace MeltaVo.Core.Services.Impl.Messages
{
    using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MvvmCross.IoC;
    using MileFen.Core.Colors;
    using MileFen.Core.Common.Models;
    using MileFen.Core.Resources.ColorSets;
    using static MileFen.Core.Resources.OpcoColors;
    using MeltaVo.Core.Code.Common;
    using MeltaVo.Core.Code.Common.Models;
    using MeltaVo.Core.Code.Common.Services.Environment;
    using MeltaVo.Core.Code.Common.Services.Navigation;
    using MeltaVo.Core.Code.Common.Services.Text;
    using MeltaVo.Core.Code.Common.Utils;
    using MeltaVo.Core.Code.Finances.FinancesTabBar;
    using MeltaVo.Core.Code.Finances.FinancesTabs;
    using MeltaVo.Core.Code.Go.Common;
    using MeltaVo.Core.Code.Go.Common.GoService;
    using MeltaVo.Core.Code.Go.GoTabBar;
    using MeltaVo.Core.Code.Go.GoTabs;
    using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
    using MeltaVo.Core.Code.Schedule.ScheduleTabs;
    using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
    using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
    using MeltaVo.Core.Factories;
    using MeltaVo.Core.Mappers;
    using MeltaVo.Core.Messages;
    using MeltaVo.Core.Model.Entities;
    using MeltaVo.Core.Model.Entities.Messages;
    using MeltaVo.Core.Model.Messages;
    using MeltaVo.Core.Model.Messages.Home;
    using MeltaVo.Core.Model.Messages.Internal;
    using MeltaVo.Core.Repositories;
    using MeltaVo.Core.Repositories.Messages;
    using MeltaVo.Core.Services.Messages;
    using MeltaVo.Core.Services.Rest;
    using MeltaVo.Core.Services.Rest.Responses.HomeMessage;
    using MeltaVo.Core.SubViewModels.Availability;
    using MeltaVo.Core.SubViewModels.TimeSheet;
    using MeltaVo.Core.Utils;
    using InternalMessage = MeltaVo.Core.Model.Messages.Internal.InternalMessage;

    /// <summary>
    /// Defines the <see cref="HomeMessageService" />
    /// </summary>
    public class HomeMessageService : IHomeMessageService
    {
        /// <summary>
        /// Defines the messageResource
        /// </summary>
        private const string messageResource = "home/messages";

        /// <summary>
        /// Gets or sets the MobileApiService
        /// </summary>
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        /// <summary>
        /// Gets or sets the HomeMessageRepository
        /// </summary>
        [MvxInject]
        public IHomeMessageRepository HomeMessageRepository { get; set; }

        /// <summary>
        /// Gets or sets the HomeHideDataRepository
        /// </summary>
        [MvxInject]
        public IHomeHideDataRepository HomeHideDataRepository { get; set; }

        /// <summary>
        /// Gets or sets the InternalMessageFactory
        /// </summary>
        [MvxInject]
        public IInternalMessageFactory InternalMessageFactory { get; set; }

        /// <summary>
        /// Gets or sets the GoRegistrationRepository
        /// </summary>
        [MvxInject]
        public IGoRegistrationRepository GoRegistrationRepository { get; set; }

        /// <summary>
        /// Gets or sets the GoRegistrationService
        /// </summary>
        [MvxInject]
        public IGoRegistrationService GoRegistrationService { get; set; }

        /// <summary>
        /// Gets or sets the NavigationService
        /// </summary>
        [MvxInject]
        public ICustomNavigationService NavigationService { get; set; }

        /// <summary>
        /// Gets or sets the AnalyticsService
        /// </summary>
        [MvxInject]
        public IAnalyticsService AnalyticsService { get; set; }

        /// <summary>
        /// The GetAllHomeMessagesAsync
        /// </summary>
        /// <param name="onDataFromCacheFinished">Defines the onDataFromCacheFinished<see cref="Func{List{HomeMessage}, Task}"/></param>
        /// <param name="onDataFromServerSuccess">Defines the onDataFromServerSuccess<see cref="Func{List{HomeMessage}, Task}"/></param>
        /// <param name="onDataFromServerError">Defines the onDataFromServerError<see cref="Func{ServiceStatus, Task}"/></param>
        /// <returns>The <see cref="Task"/></returns>
        async Task IHomeMessageService.GetAllHomeMessagesAsync(Func<List<HomeMessage>, Task> onDataFromCacheFinished, Func<List<HomeMessage>, Task> onDataFromServerSuccess, Func<ServiceStatus, Task> onDataFromServerError)
        {
            // Cached messages are read first; GetMessagesFromCacheAysnc has already dropped any
            // rows the mapper turned into null.
            List<HomeMessage> homeMessagesFromCache = await this.GetMessagesFromCacheAysnc();

            // Hide records are loaded once here and reused for the server phase below rather than
            // read again.
            List<DBHomeHideData> hiddenMessages = await this.HomeHideDataRepository.GetAllHomeHideDataAsync();
            // This Select is deferred, so each Contains call below walks the hide records again.
            // Only MessageId is compared; IsHidden is never consulted by the filters.
            IEnumerable<string> hiddenMessageIdentifiers = hiddenMessages.Select(x => x.MessageId);
            // Example: the cache holds A, B and C and the hide data holds B, so the cache callback
            // receives A and C.
            _ = homeMessagesFromCache.RemoveAll(x => hiddenMessageIdentifiers.Contains(x.MessageId));

            // Awaited before the network call starts, so the caller can show cached content first.
            // The server request does not begin until this callback's task completes, and an
            // exception from it ends the method before any fetch.
            await onDataFromCacheFinished(homeMessagesFromCache);

            // Server phase, using the same hide identifiers; it ends in exactly one of the two
            // remaining callbacks unless something throws along the way.
            await this.HandleMessagesFromServerAsync(onDataFromServerSuccess, onDataFromServerError, hiddenMessageIdentifiers);
        }

        /// <summary>
        /// The GetAllHomeMessagesDirectlyAsync
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        async Task<List<HomeMessage>> IHomeMessageService.GetAllHomeMessagesDirectlyAsync()
        {
            // Same hide filtering as the callback-based read, but with a single server round trip
            // and no cache phase.
            List<DBHomeHideData> hiddenMessages = await this.HomeHideDataRepository.GetAllHomeHideDataAsync();
            IEnumerable<string> hiddenMessageIdentifiers = hiddenMessages.Select(x => x.MessageId);
            List<HomeMessage> homeMessagesFromServer = new List<HomeMessage>();
            DataServiceResult<HomeMessageResponse> result = await this.MobileApiService.ExecuteGetAsync<HomeMessageResponse>(messageResource, null);
            // On any non-success status the method returns an empty list. The status is not
            // reported to the caller and the cache is left unchanged.
            if (result.Status == ServiceStatus.Success)
            {
                // On success, Data and its messages collection are read without null checks, so
                // both must be present.
                foreach (HomeMessageJson homeMessageJson in result.Data.messages)
                {
                    homeMessagesFromServer.Add(HomeMessageMapper.Map(homeMessageJson));
                }

                // Null mapper results are removed before saving, so only messages that mapped
                // successfully reach the cache.
                _ = homeMessagesFromServer.RemoveAll(x => x == null);
                // Hidden messages are still saved here. Hiding only filters what is returned, so
                // the cache keeps every mapped message the server sent.
                await this.UpdateDatabaseWithNewMessagesFromServerAsync(homeMessagesFromServer);
                // Example: the server sends A and B and B is hidden. Both are inserted into the
                // cache, and the caller receives only A.
                _ = homeMessagesFromServer.RemoveAll(x => hiddenMessageIdentifiers.Contains(x.MessageId));
            }

            return homeMessagesFromServer;
        }

        /// <summary>
        /// The GetAllInternalMessagesAsync
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        async Task<List<InternalMessage>> IHomeMessageService.GetAllInternalMessagesAsync()
        {
            // Internal messages come from InternalMessageFactory, not from the server or the
            // message cache.
            List<InternalMessage> internalMessages = await this.InternalMessageFactory.CreateInternalMessagesAsync();
            List<DBHomeHideData> hiddenMessages = await this.HomeHideDataRepository.GetAllHomeHideDataAsync();
            IEnumerable<string> hiddenMessageIdentifiers = hiddenMessages.Select(x => x.MessageId);
            // These share the hide table with server messages and are keyed only by MessageId. An
            // internal message and a server message with the same identifier are therefore hidden
            // together.
            _ = internalMessages.RemoveAll(x => hiddenMessageIdentifiers.Contains(x.MessageId));
            return internalMessages;
        }

        /// <summary>
        /// The GetShortcutsAsync
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        async Task<Shortcuts> IHomeMessageService.GetShortcutsAsync(string analyticsNavigateFrom)
        {
            // Services are resolved from the container on each call here, rather than injected
            // like the properties above.
            List<UserRole> userRoles = await DependencyUtils.Resolve<IUserService>().GetCurrentUserRolesAsync();

            IEnvironmentService environmentService = DependencyUtils.Resolve<IEnvironmentService>();

            ITextService textService = DependencyUtils.Resolve<ITextService>();

            // The title is formatted with TextType.Default, while each shortcut label below uses
            // TextType.Action.
            Shortcuts shortcuts = new Shortcuts
            {
                Title = textService.Format(MeltaVo.Core.Messages.Messages.home_message_shortcuts_title, TextType.Default),
                ShortcutTextColor = new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, PrinoraColors.Grey80),
                ShortcutLeftIconColor = new OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, PrinoraColors.BrandPrimary4Shade20)
            };

            // The Go shortcut needs both the environment flag and the Go role. The registration
            // status is fetched only when both hold, and any status other than Deactivated keeps
            // the shortcut.
            if (environmentService.GoJobsEnabled && userRoles.Contains(UserRole.Go))
            {
                GoRegistrationStatus registrationStatus = await this.GoRegistrationService.GetRegistrationStatusAsync();

                if (registrationStatus.Status != RegistrationStatusEnum.Deactivated)
                {
                    // Shortcuts appear in the order they are added: Go, schedule, availability,
                    // timesheets, payments, then vacancies. Example: a user with the Iplan and
                    // Administrative roles but no Go role gets five shortcuts, schedule through
                    // vacancies.
                    shortcuts.ShortcutNavigations.Add(new ShortcutNavigation()
                    {
                        IconName = "logo_go",
                        NavigationCommand = NavigationCommandUtils.CreateNavigationCommand<GoTabBarSubViewModel>(
                           AnalyticsEvents.event_tap_nav_item,
                           new Dictionary<string, object>()
                           {
                               { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                               { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_shortcut },
                               { AnalyticsEvents.parameter_nav_item_text, MeltaVo.Core.Messages.Messages.go_joboverview_navigation_title },
                               { AnalyticsEvents.parameter_nav_item_destination, typeof(GoJobOverviewSubViewModel).Name },
                               { AnalyticsEvents.parameter_nav_level, "0" },
                           }),
                        NavigationText = textService.Format(MeltaVo.Core.Messages.Messages.go_joboverview_navigation_title, TextType.Action),
                        Identifier = "home_daldarengo_shortcut"
                    });
                }
            }

            // The Iplan role adds two shortcuts together: schedule and availability.
            if (userRoles.Contains(UserRole.Iplan))
            {
                // Passes a ScheduleTabsNavigationParameter naming ScheduleOverviewViewModel to
                // ScheduleTabBarViewModel. The analytics destination records that inner type's
                // name rather than the tab bar's.
                shortcuts.ShortcutNavigations.Add(new ShortcutNavigation()
                {
                    IconName = "basic_calendar",
                    NavigationCommand = NavigationCommandUtils.CreateNavigationCommand<ScheduleTabsNavigationParameter>(
                        typeof(ScheduleTabBarViewModel),
                        new ScheduleTabsNavigationParameter
                        {
                            Type = typeof(ScheduleOverviewViewModel)
                        },
                        AnalyticsEvents.event_tap_nav_item,
                        new Dictionary<string, object>()
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_shortcut },
                            { AnalyticsEvents.parameter_nav_item_text, MeltaVo.Core.Messages.Messages.navigation_planning_schedule_message },
                            { AnalyticsEvents.parameter_nav_item_destination, typeof(ScheduleOverviewViewModel).Name },
                            { AnalyticsEvents.parameter_nav_level, "0" },
                        }),
                    NavigationText = textService.Format(MeltaVo.Core.Messages.Messages.navigation_planning_schedule_message, TextType.Action),
                    Identifier = "home_schedule_shortcut"
                });

                // The analytics nav item text is the raw resource string, whereas NavigationText
                // is the same string passed through textService.Format.
                shortcuts.ShortcutNavigations.Add(new ShortcutNavigation()
                {
                    IconName = "basic_account_check",
                    NavigationCommand = NavigationCommandUtils.CreateNavigationCommand<AvailabilitySubViewModel>(AnalyticsEvents.event_tap_nav_item, new Dictionary<string, object>()
                    {
                        { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                        { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_shortcut },
                        { AnalyticsEvents.parameter_nav_item_text, MeltaVo.Core.Messages.Messages.navigation_planning_availability_message },
                        { AnalyticsEvents.parameter_nav_item_destination, typeof(AvailabilitySubViewModel).Name },
                        { AnalyticsEvents.parameter_nav_level, "0" },
                    }),
                    NavigationText = textService.Format(MeltaVo.Core.Messages.Messages.navigation_planning_availability_message, TextType.Action),
                    Identifier = "home_availability_shortcut"
                });
            }

            // The Administrative role adds two shortcuts together: timesheets and payments.
            if (userRoles.Contains(UserRole.Administrative))
            {
                shortcuts.ShortcutNavigations.Add(new ShortcutNavigation()
                {
                    IconName = "basic_clock",
                    NavigationCommand = NavigationCommandUtils.CreateNavigationCommand<TimeSheetOverviewSubViewModel>(
                        AnalyticsEvents.event_tap_nav_item,
                        new Dictionary<string, object>()
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_shortcut },
                            { AnalyticsEvents.parameter_nav_item_text, MeltaVo.Core.Messages.Messages.navigation_timesheet_overview_message },
                            { AnalyticsEvents.parameter_nav_item_destination, typeof(TimeSheetOverviewSubViewModel).Name },
                            { AnalyticsEvents.parameter_nav_level, "0" },
                        }),
                    NavigationText = textService.Format(MeltaVo.Core.Messages.Messages.navigation_timesheet_overview_message, TextType.Action),
                    Identifier = "home_timesheetsoverview_shortcut"
                });

                // Follows the same parameter-based tab-bar pattern as the schedule shortcut, with
                // PaymentsSubViewModel as both the Type and the analytics destination.
                shortcuts.ShortcutNavigations.Add(new ShortcutNavigation()
                {
                    IconName = "currency_euro",
                    NavigationCommand = NavigationCommandUtils.CreateNavigationCommand<FinancesTabsNavigationParameter>(
                        typeof(FinancesTabBarSubViewModel),
                        new FinancesTabsNavigationParameter
                        {
                            Type = typeof(PaymentsSubViewModel)
                        },
                        AnalyticsEvents.event_tap_nav_item,
                        new Dictionary<string, object>()
                        {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_shortcut },
                            { AnalyticsEvents.parameter_nav_item_text, MeltaVo.Core.Messages.Messages.navigation_category_finance_shortcutmessage },
                            { AnalyticsEvents.parameter_nav_item_destination, typeof(PaymentsSubViewModel).Name },
                            { AnalyticsEvents.parameter_nav_level, "0" },
                        }),
                    NavigationText = textService.Format(MeltaVo.Core.Messages.Messages.navigation_category_finance_shortcutmessage, TextType.Action),
                    Identifier = "home_payments_shortcut"
                });
            }

            // Added for every user regardless of role, so the list is never empty. A user with
            // none of the checked roles sees only this shortcut.
            shortcuts.ShortcutNavigations.Add(new ShortcutNavigation()
            {
                IconName = "docs_document_search",
                NavigationCommand = NavigationCommandUtils.CreateNavigationCommand<VacanciesTabBarSubViewModel>(AnalyticsEvents.event_tap_nav_item, new Dictionary<string, object>()
                {
                            { AnalyticsEvents.parameter_nav_item_type, AnalyticsEvents.value_nav_item_type_text },
                            { AnalyticsEvents.parameter_nav_type, AnalyticsEvents.value_nav_type_shortcut },
                            { AnalyticsEvents.parameter_nav_item_text, MeltaVo.Core.Messages.Messages.navigation_category_vacancies_shortcutmessage },
                            { AnalyticsEvents.parameter_nav_item_destination, typeof(VacanciesResultSubViewModel).Name },
                            { AnalyticsEvents.parameter_nav_level, "0" },
                }),
                NavigationText = textService.Format(MeltaVo.Core.Messages.Messages.navigation_category_vacancies_shortcutmessage, TextType.Action),
                Identifier = "home_vacancies_shortcut"
            });

            // ShortcutNavigations is added to without being created in this method, so Shortcuts
            // must initialize that collection itself.
            return shortcuts;
        }

        /// <summary>
        /// The HideMessageAsync
        /// </summary>
        /// <param name="homeMessage">Defines the homeMessage<see cref="HomeMessage"/></param>
        /// <returns>The <see cref="Task"/></returns>
        async Task IHomeMessageService.HideMessageAsync(HomeMessage homeMessage)
        {
            // The analytics subtype is the name of the message's MessageType value, and a null
            // Title is sent as an empty string.
            var parameters = new Dictionary<string, object>
            {
                { MeltaVo.Core.Code.Home.AnalyticsEvents.parameter_home_message_type, typeof(HomeMessage).Name },
                { MeltaVo.Core.Code.Home.AnalyticsEvents.parameter_home_message_subtype, homeMessage.MessageType.ToString() },
                { MeltaVo.Core.Code.Home.AnalyticsEvents.parameter_home_message_title, homeMessage.Title ?? string.Empty }
            };

            // Sent before the hide record is written. If AnalyticsService was not injected, the
            // event is skipped but the hide still happens.
            AnalyticsService?.SendEvent(MeltaVo.Core.Code.Home.AnalyticsEvents.event_hide_home_message, parameters);
            await this.HideMessageAsync(homeMessage.MessageId);
        }

        /// <summary>
        /// The HideMessageAsync
        /// </summary>
        /// <param name="internalMessage">Defines the internalMessage<see cref="InternalMessage"/></param>
        /// <returns>The <see cref="Task"/></returns>
        async Task IHomeMessageService.HideMessageAsync(InternalMessage internalMessage)
        {
            // For announcements the MessageId replaces the type name as the subtype, so individual
            // announcements can be told apart in analytics. Other types report only their type
            // name.
            var customLabel = (internalMessage.MessageType).ToString();
            if (internalMessage.MessageType == InternalMessageType.Announcement)
                customLabel = internalMessage.MessageId;

            // customLabel is already a string; the null-conditional and fallback turn a null
            // MessageId into an empty string.
            var parameters = new Dictionary<string, object>
            {
                { MeltaVo.Core.Code.Home.AnalyticsEvents.parameter_home_message_type, typeof(InternalMessage).Name },
                { MeltaVo.Core.Code.Home.AnalyticsEvents.parameter_home_message_subtype, (customLabel?.ToString() ?? string.Empty) },
                { MeltaVo.Core.Code.Home.AnalyticsEvents.parameter_home_message_title, internalMessage.Title ?? string.Empty }
            };

            AnalyticsService?.SendEvent(MeltaVo.Core.Code.Home.AnalyticsEvents.event_hide_home_message, parameters);
            // Goes through the same private method as home messages, so both kinds land in the one
            // hide table.
            await this.HideMessageAsync(internalMessage.MessageId);
        }

        /// <summary>
        /// The HideMessageAsync
        /// </summary>
        /// <param name="messageId">Defines the messageId<see cref="string"/></param>
        /// <returns>The <see cref="Task"/></returns>
        private async Task HideMessageAsync(string messageId)
        {
            // IsHidden is set to true, but the read paths in this class filter on the presence of
            // a MessageId alone.
            DBHomeHideData homeHideData = new DBHomeHideData { MessageId = messageId, IsHidden = true };
            // Inserted without checking for an existing record. Hiding the same message twice
            // calls the repository twice, and the outcome depends on InsertHomeHideDataAsync.
            await this.HomeHideDataRepository.InsertHomeHideDataAsync(homeHideData);
        }

        /// <summary>
        /// The DeleteHomeMessageAsync
        /// </summary>
        /// <param name="messageId">Defines the messageId<see cref="string"/></param>
        /// <returns>The <see cref="Task"/></returns>
        async Task IHomeMessageService.DeleteHomeMessageAsync(string messageId)
        {
            // The cached message is removed first, then its hide record. If the server later sends
            // the same MessageId again, it is cached and shown, because no hide record remains.
            await this.HomeMessageRepository.DeleteHomeMessageAsync(messageId);
            await this.HomeHideDataRepository.DeleteHomeHideDataAsync(messageId);
        }

        /// <summary>
        /// The DeleteHomeMessagesAsync
        /// </summary>
        /// <param name="messageIds">Defines the messageIds<see cref="List{string}"/></param>
        /// <returns>The <see cref="Task"/></returns>
        async Task IHomeMessageService.DeleteHomeMessagesAsync(List<string> messageIds)
        {
            // List version of the single delete, with the same order and effect.
            await this.HomeMessageRepository.DeleteHomeMessagesAsync(messageIds);
            await this.HomeHideDataRepository.DeleteHomeHideDataAsync(messageIds);
        }

        /// <summary>
        /// The GetMessagesFromCacheAysnc
        /// </summary>
        /// <returns>The <see cref="Task{List{HomeMessage}}"/></returns>
        private async Task<List<HomeMessage>> GetMessagesFromCacheAysnc()
        {
            List<HomeMessage> homeMessagesFromCache = new List<HomeMessage>();
            // Every cached row is read; no expiry or filtering happens at this step.
            List<DBHomeMessage> dbMessages = await this.HomeMessageRepository.GetAllHomeMessagesAsync();

            foreach (DBHomeMessage dbMessage in dbMessages)
            {
                // The mapper may return null for a row; such rows are skipped rather than added.
                HomeMessage homeMessage = HomeMessageMapper.Map(dbMessage);
                if (homeMessage != null)
                {
                    homeMessagesFromCache.Add(homeMessage);
                }
            }

            return homeMessagesFromCache;
        }

        /// <summary>
        /// The HandleMessagesFromServerAsync
        /// </summary>
        /// <param name="onDataFromServerSuccess">Defines the onDataFromServerSuccess<see cref="Func{List{HomeMessage}, Task}"/></param>
        /// <param name="onDataFromServerError">Defines the onDataFromServerError<see cref="Func{ServiceStatus, Task}"/></param>
        /// <param name="hiddenMessageIdentifiers">Defines the hiddenMessageIdentifiers<see cref="IEnumerable{string}"/></param>
        /// <returns>The <see cref="Task"/></returns>
        private async Task HandleMessagesFromServerAsync(Func<List<HomeMessage>, Task> onDataFromServerSuccess, Func<ServiceStatus, Task> onDataFromServerError, IEnumerable<string> hiddenMessageIdentifiers)
        {
            // Runs only after the cache callback has finished, with the hide identifiers gathered
            // before it.
            DataServiceResult<HomeMessageResponse> result = await this.MobileApiService.ExecuteGetAsync<HomeMessageResponse>(messageResource, null);
            // Exactly one callback runs: success with the filtered list, or error with the failing
            // status.
            if (result.Status == ServiceStatus.Success)
            {
                List<HomeMessage> homeMessagesFromServer = new List<HomeMessage>();
                foreach (HomeMessageJson homeMessageJson in result.Data.messages)
                {
                    homeMessagesFromServer.Add(HomeMessageMapper.Map(homeMessageJson));
                }

                // Same sequence as GetAllHomeMessagesDirectlyAsync: drop nulls, save everything,
                // then filter out hidden messages.
                _ = homeMessagesFromServer.RemoveAll(x => x == null);
                await this.UpdateDatabaseWithNewMessagesFromServerAsync(homeMessagesFromServer);
                _ = homeMessagesFromServer.RemoveAll(x => hiddenMessageIdentifiers.Contains(x.MessageId));
                // Receives the messages minus hidden ones. The list may be empty if the server
                // sent none or all of them are hidden.
                await onDataFromServerSuccess(homeMessagesFromServer);
            }
            else
            {
                // No cache write happens on this path, so the cache keeps whatever it held before.
                await onDataFromServerError(result.Status);
            }
        }

        /// <summary>
        /// The UpdateDatabaseWithNewMessagesFromServerAsync
        /// </summary>
        /// <param name="homeMessagesFromServer">Defines the homeMessagesFromServer<see cref="List{HomeMessage}"/></param>
        /// <returns>The <see cref="Task"/></returns>
        private async Task UpdateDatabaseWithNewMessagesFromServerAsync(List<HomeMessage> homeMessagesFromServer)
        {
            // Each message is mapped back to a database entity. The whole batch is written in one
            // repository call, even when the list is empty.
            List<DBHomeMessage> homeMessagesForDB = new List<DBHomeMessage>();

            foreach (HomeMessage homeMessage in homeMessagesFromServer)
            {
                homeMessagesForDB.Add(HomeMessageMapper.Map(homeMessage));
            }

            // Only inserts. Nothing in this class removes cached rows that the server no longer
            // returns, apart from the explicit delete methods.
            await this.HomeMessageRepository.InsertHomeMessagesAsync(homeMessagesForDB);
        }
    }
}
