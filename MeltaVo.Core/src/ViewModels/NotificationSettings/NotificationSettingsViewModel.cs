/*
 * Backs a notification settings screen. It loads the stored notification preferences and the
 * current user's roles, builds a list of setting categories whose items appear as switches and
 * checkboxes, and writes each change back through the user setting service. Prepare loads the
 * translated receive and don't-receive texts first, because the Setup methods copy those texts
 * into each item when LoadDataAsync builds the categories. Every click handler sends an analytics
 * event, saves the new on/off value as a string and marks the screen as changed. When the view
 * disappears, that changed flag decides whether a stored notification counter is incremented.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Model.UserSettings;
using MeltaVo.Core.Services;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.ViewModels.NotificationSettings
{
    [AllowedUserRole(UserRole.LoggedIn)]
    public class NotificationSettingsViewModel : BaseViewModel, ITranslatedViewModel
    {
        /// <summary>
        /// Public constant, so it can be read without an instance. It is also the first segment of
        /// every analytics action built in the click handlers, for example
        /// notificationsettings.switch.switchon.click.
        /// </summary>
        public const string AnalyticsComponentName = "notificationsettings";

        /// <summary>
        /// Second segment of the analytics action: switch for the master and per-type switches,
        /// checkbox for the day, evening and night items.
        /// </summary>
        const string AnalyticsControlTypeSwitch = "switch";
        const string AnalyticsControlTypeCheckbox = "checkbox";

        /// <summary>
        /// Last segment of every analytics action string built in this class.
        /// </summary>
        const string AnalyticsActionType = "click";

        /// <summary>
        /// Third segment of the action, chosen from the item's ItemOn value: the Switch pair is
        /// used by switch handlers and the Checkbox pair by checkbox handlers.
        /// </summary>
        const string AnalyticsFunctionalitySwitchOn = "switchon";
        const string AnalyticsFunctionalitySwitchOff = "switchoff";
        const string AnalyticsFunctionalityCheckboxOn = "checkboxon";
        const string AnalyticsFunctionalityCheckboxOff = "checkboxoff";

        /// <summary>
        /// Looked up by key from the Text service each time the property is read, so it follows the
        /// current language.
        /// </summary>
        public override string ScreenTitle => Text.Get("notificationsettings.title");

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Subtitle of the master switch when it is on. It stays empty until LoadTranslations runs
        /// in Prepare, and it is copied into the item when the general category is built or the
        /// master switch is clicked.
        /// </summary>
        string mAllNotificationsDoReceiveText = string.Empty;
        public string AllNotificationsDoReceiveText
        {
            get { return mAllNotificationsDoReceiveText; }
            private set
            {
                mAllNotificationsDoReceiveText = value;
                // Raising the change lets a bound view show the new text after OnLanguageChanged
                // reloads it.
                RaisePropertyChanged(() => AllNotificationsDoReceiveText);
            }
        }

        /// <summary>
        /// Subtitle of the master switch when it is off; filled and copied in the same way as the
        /// on text above.
        /// </summary>
        string mAllNotificationsDontReceiveText = string.Empty;
        public string AllNotificationsDontReceiveText
        {
            get { return mAllNotificationsDontReceiveText; }
            private set
            {
                mAllNotificationsDontReceiveText = value;
                RaisePropertyChanged(() => AllNotificationsDontReceiveText);
            }
        }

        /// <summary>
        /// Subtitle pair shared by every per-type switch in the finance, hour registration,
        /// planning and Go categories.
        /// </summary>
        string mGeneralDoReceiveText = string.Empty;
        public string GeneralDoReceiveText
        {
            get { return mGeneralDoReceiveText; }
            private set
            {
                mGeneralDoReceiveText = value;
                RaisePropertyChanged(() => GeneralDoReceiveText);
            }
        }

        string mGeneralDontReceiveText = string.Empty;
        public string GeneralDontReceiveText
        {
            get { return mGeneralDontReceiveText; }
            private set
            {
                mGeneralDontReceiveText = value;
                RaisePropertyChanged(() => GeneralDontReceiveText);
            }
        }

        /// <summary>
        /// Backing list of the displayed categories. AllNotificationsClicked walks this field to
        /// enable or disable every item, so it has to hold the same list the view shows; that list
        /// is the one assigned through NotificationCategories.
        /// </summary>
        List<AppSettingCategory> mNotificationCategories = new List<AppSettingCategory>();
        /// <summary>
        /// Backing fields for the item commands. The properties in the Commands region fill them on
        /// first read, and each command wraps the matching click handler and is handed to its
        /// AppSettingItem.
        /// </summary>
        MvxCommand<AppSettingItem> mAllNotificationsClickedCommand;
        MvxCommand<AppSettingItem> mAllNotificationsDayClickedCommand;
        MvxCommand<AppSettingItem> mAllNotificationsEveningClickedCommand;
        MvxCommand<AppSettingItem> mAllNotificationsNightClickedCommand;

        MvxCommand<AppSettingItem> mFinanceNotificationsClickedCommand;

        MvxCommand<AppSettingItem> mWorkedHoursTravelExpensesClickedCommand;

        MvxCommand<AppSettingItem> mPlanningNotificationsCallUpNotificationClickedCommand;
        MvxCommand<AppSettingItem> mPlanningNotificationsExtraShiftsClickedCommand;
        MvxCommand<AppSettingItem> mPlanningNotificationsAvailabilityApprovedClickedCommand;
        MvxCommand<AppSettingItem> mPlanningNotificationsAvailabilityDeclinedClickedCommand;

        MvxCommand<AppSettingItem> mGoNotificationsRequestApprovedClickedCommand;
        MvxCommand<AppSettingItem> mGoNotificationsRequestRejectedClickedCommand;
        MvxCommand<AppSettingItem> mGoNotificationsJobsAvailableClickedCommand;
        MvxCommand<AppSettingItem> mGoNotificationsLastMinuteJobClickedCommand;

        /// <summary>
        /// Async command that ViewDisappearing runs to bump the stored notification counter.
        /// </summary>
        IMvxCommand mUpdateSettingCounterCommand;

        /// <summary>
        /// Set by SaveToDatabase on any change and cleared by Prepare and by the counter update, so
        /// the counter moves by one for a batch of changes rather than once per click.
        /// </summary>
        bool mSettingsHaveChanged;
        /// <summary>
        /// Preferences loaded by GetSettingsFromDatabaseAsync. Every Setup method reads it, so it
        /// has to be loaded before any category is built.
        /// </summary>
        NotificationSettingsModel mNotificationSettingsModel;

        /// <summary>
        /// Filled by MvvmCross property injection through MvxInject; used here for every read and
        /// write of settings.
        /// </summary>
        [MvxInject]
        public IUserSettingService UserSettingService { get; set; }

        /// <summary>
        /// Loads the translated subtitles before any data load, because the Setup methods copy them
        /// into the items, and starts with no pending changes.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
            mSettingsHaveChanged = false;
        }

        /// <summary>
        /// The setter raises a change so the view rebinds. The click handlers also raise this
        /// property without replacing the list, so the view redraws items that were changed in
        /// place.
        /// </summary>
        public List<AppSettingCategory> NotificationCategories
        {
            get
            {
                return mNotificationCategories;
            }
            set
            {
                mNotificationCategories = value;
                RaisePropertyChanged(() => NotificationCategories);
            }
        }

        /// <summary>
        /// Roles of the current user, stored by LoadDataAsync so that
        /// SetupPlanningNotificationCategory can check for ExtraShifts. It is null until
        /// LoadDataAsync has fetched the roles.
        /// </summary>
        List<UserRole> userRoles;
        /// <summary>
        /// Builds the categories for the current user and publishes them in one assignment.
        /// Settings are loaded before the roles and the categories because each Setup method reads
        /// the loaded model.
        /// </summary>
        public async Task LoadDataAsync()
        {
            // The overlay covers both awaited loads and the building of the categories.
            LoadingManager.ShowOverlayLoader();

            // Categories are collected in this local list so the view sees the finished list only
            // once, at the final assignment.
            var notificationCategories = new List<AppSettingCategory>();

            await GetSettingsFromDatabaseAsync();

            userRoles = await UserService.GetCurrentUserRolesAsync();
            var notificationRoles = new List<UserRole>
            {
                UserRole.Employee,
                UserRole.Iplan,
                UserRole.Go
            };
            // True when the user has at least one of Employee, Iplan or Go. For example, roles
            // {LoggedIn, Iplan} intersect to {Iplan}, so the general and planning categories are
            // built; roles {LoggedIn} alone give an empty screen.
            var something = userRoles.Intersect(notificationRoles).Any();
            if (something)
            {
                // This empty list is replaced by the assignment after the role checks, and that
                // later list is the one the click handlers walk.
                mNotificationCategories = new List<AppSettingCategory>();

                // The general category comes first whenever any notification role is present.
                notificationCategories.Add(SetupGeneralNotificationCategory());

                if (userRoles.Contains(UserRole.Employee))
                {
                    notificationCategories.Add(SetupFinanceNotificationCategory());

                    // The hour registration category needs both Employee and TravelExpenses; a
                    // user with TravelExpenses but no Employee role gets no such category.
                    if (userRoles.Contains(UserRole.TravelExpenses))
                    {
                        notificationCategories.Add(SetupHourRegistrationCategory());
                    }
                }
                if (userRoles.Contains(UserRole.Iplan))
                {
                    notificationCategories.Add(SetupPlanningNotificationCategory());
                }
                if (userRoles.Contains(UserRole.Go))
                {
                    notificationCategories.Add(SetupGoNotificationCategory());
                }
            }

            // Assigned through the property so the view is notified. When no notification role
            // matched, this is an empty list.
            NotificationCategories = notificationCategories;

            LoadingManager.HideOverlayLoader();
        }

        async Task GetSettingsFromDatabaseAsync()
        {
            mNotificationSettingsModel = await UserSettingService.GetSettingsForNotifications();
        }

        /// <summary>
        /// Builds the master switch followed by the day, evening and night checkboxes. The master
        /// switch gets true for its enabled flag, so it can always be toggled, while the checkboxes
        /// are enabled only while all notifications are on.
        /// </summary>
        AppSettingCategory SetupGeneralNotificationCategory()
        {
            var enableItems = mNotificationSettingsModel.AllNotifications;

            var allNotificationsCategory = new AppSettingCategory(AppSettingCategoryType.AllNotifications, Text.Get("notificationsettings.category.allnotifications"), null);
            // The subtitle reflects the stored master value at build time; AllNotificationsClicked
            // replaces it after each click.
            allNotificationsCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.allnotifications.subtitle"), mNotificationSettingsModel.AllNotifications ? AllNotificationsDoReceiveText : AllNotificationsDontReceiveText, AllNotificationsClickedCommand, true, mNotificationSettingsModel.AllNotifications, AppSettingItemType.Switch, true, false));
            // Checkbox subtitles are fixed time texts, so their handlers leave InfoParam
            // unchanged.
            allNotificationsCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.allnotifications.day.text"), Text.Get("notificationsettings.allnotifications.day.time.text"), AllNotificationsDayClickedCommand, enableItems, mNotificationSettingsModel.AllNotificationsDay, AppSettingItemType.CheckBox, false, true));
            allNotificationsCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.allnotifications.evening.text"), Text.Get("notificationsettings.allnotifications.evening.time.text"), AllNotificationsEveningClickedCommand, enableItems, mNotificationSettingsModel.AllNotificationsEvening, AppSettingItemType.CheckBox, false, true));
            allNotificationsCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.allnotifications.night.text"), Text.Get("notificationsettings.allnotifications.night.time.text"), AllNotificationsNightClickedCommand, enableItems, mNotificationSettingsModel.AllNotificationsNight, AppSettingItemType.CheckBox, false, true));

            return allNotificationsCategory;
        }

        /// <summary>
        /// A single switch whose on state is read from the TravelExpensesRejected message type,
        /// while its handler saves the new value under WorkedHoursTravelExpensesNotifications.
        /// </summary>
        AppSettingCategory SetupHourRegistrationCategory()
        {
            var enableItems = mNotificationSettingsModel.AllNotifications;

            var workedHoursCategory = new AppSettingCategory(AppSettingCategoryType.HourRegistration, Text.Get("notificationsettings.category.workedhours"), null);
            workedHoursCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.workedhours.travelexpenses.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.TravelExpensesRejected]) ? GeneralDoReceiveText : GeneralDontReceiveText, WorkedHoursTravelExpensesClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.TravelExpensesRejected], AppSettingItemType.Switch, true, false));
            return workedHoursCategory;
        }

        /// <summary>
        /// A single switch read from the PaymentMessage message type and saved by its handler under
        /// FinanceNotifications.
        /// </summary>
        AppSettingCategory SetupFinanceNotificationCategory()
        {
            // Per-type switches are enabled only while the master switch is on, which matches what
            // AllNotificationsClicked sets on later clicks.
            var enableItems = mNotificationSettingsModel.AllNotifications;

            var financeCategory = new AppSettingCategory(AppSettingCategoryType.FinanceNotifications, Text.Get("notificationsettings.category.finance"), null);
            financeCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.finance.subtitle"), mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.PaymentMessage] ? GeneralDoReceiveText : GeneralDontReceiveText, FinanceNotificationsClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.PaymentMessage], AppSettingItemType.Switch, true, false));
            return financeCategory;
        }

        /// <summary>
        /// Builds the call-up, the optional extra shifts, the availability approved and the
        /// availability declined switches, in that order. Only the first item gets true for the
        /// seventh argument, the same pattern used in the Go category.
        /// </summary>
        AppSettingCategory SetupPlanningNotificationCategory()
        {
            var enableItems = mNotificationSettingsModel.AllNotifications;

            var planningCategory = new AppSettingCategory(AppSettingCategoryType.PlanningNotifications, Text.Get("notificationsettings.category.planning"), null);
            planningCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.planning.callupnotification.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.CallUpNotification]) ? GeneralDoReceiveText : GeneralDontReceiveText, PlanningNotificationsCallUpNotificationClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.CallUpNotification], AppSettingItemType.Switch, true, false));

            // Reads userRoles, so this method can run only after LoadDataAsync has set it. Users
            // without ExtraShifts get three items here instead of four.
            if (userRoles.Contains(UserRole.ExtraShifts))
            {
                planningCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.planning.extrashifts.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.ExtraShiftsAvailable]) ? GeneralDoReceiveText : GeneralDontReceiveText, PlanningNotificationsExtraShiftsClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.ExtraShiftsAvailable], AppSettingItemType.Switch, false, false));
            }

            planningCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.planning.availabilityapproved.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.AvailabilityApproved]) ? GeneralDoReceiveText : GeneralDontReceiveText, PlanningNotificationsAvailabilityApprovedClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.AvailabilityApproved], AppSettingItemType.Switch, false, false));
            // Shown from the AvailabilityRejected message type; its handler saves under
            // PlanningNotificationsAvailabilityDeclined.
            planningCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.planning.availabilitydeclined.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.AvailabilityRejected]) ? GeneralDoReceiveText : GeneralDontReceiveText, PlanningNotificationsAvailabilityDeclinedClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.AvailabilityRejected], AppSettingItemType.Switch, false, false));

            return planningCategory;
        }

        /// <summary>
        /// Builds four Go switches. Each is read from its own message type and saved by its handler
        /// under the matching GoNotifications setting.
        /// </summary>
        AppSettingCategory SetupGoNotificationCategory()
        {
            var enableItems = mNotificationSettingsModel.AllNotifications;

            var goCategory = new AppSettingCategory(AppSettingCategoryType.Go, Text.Get("notificationsettings.category.daldarengo"), null);
            goCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.daldarengo.requestapproved.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobRequestApproved]) ? GeneralDoReceiveText : GeneralDontReceiveText, GoNotificationsRequestApprovedClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobRequestApproved], AppSettingItemType.Switch, true, false));
            goCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.daldarengo.requestrejected.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobRequestRejected]) ? GeneralDoReceiveText : GeneralDontReceiveText, GoNotificationsRequestRejectedClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobRequestRejected], AppSettingItemType.Switch, false, false));
            goCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.daldarengo.jobsavailable.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobsAvailable]) ? GeneralDoReceiveText : GeneralDontReceiveText, GoNotificationsJobsAvailableClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobsAvailable], AppSettingItemType.Switch, false, false));
            goCategory.Items.Add(new AppSettingItem(Text.Get("notificationsettings.daldarengo.lastminutejob.title"), (mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoLastMinuteJobAvailable]) ? GeneralDoReceiveText : GeneralDontReceiveText, GoNotificationsLastMinuteJobClickedCommand, enableItems, mNotificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoLastMinuteJobAvailable], AppSettingItemType.Switch, false, false));

            return goCategory;
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public IMvxCommand UpdateSettingCounterCommand
        {
            get
            {
                return mUpdateSettingCounterCommand ?? (mUpdateSettingCounterCommand = new MvxAsyncCommand(ExecuteUpdateSettingCounterCommand));
            }
        }

        /// <summary>
        /// Runs the counter update each time the view disappears; the update itself does nothing
        /// unless a setting changed.
        /// </summary>
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // Execute returns void, so disappearing does not wait on the task that reads and
            // writes the counter.
            UpdateSettingCounterCommand?.Execute();
        }

        /// <summary>
        /// Increments a counter stored as text under NotificationCounterNew when anything has
        /// changed since the last run. For example, a stored "4" becomes "5", while a missing or
        /// non-numeric value, which TryParse rejects, restarts the count at "1".
        /// </summary>
        async Task ExecuteUpdateSettingCounterCommand()
        {
            if (mSettingsHaveChanged)
            {
                // Cleared before the awaits, so a second run started while this one is waiting
                // sees no change and does not increment again.
                mSettingsHaveChanged = false;

                var counterSetting = await UserSettingService.GetAsync(UserSettings.NotificationCounterNew);
                if (int.TryParse(counterSetting, out int counter))
                {
                    counter += 1;
                }
                else
                {
                    counter = 1;
                }
                await UserSettingService.SetAsync(UserSettings.NotificationCounterNew, $"{counter}");
            }
        }

        /// <summary>
        /// Marks the screen as changed and starts the write. The SetAsync task is not awaited, so
        /// the handler carries on before the value is stored. The values passed in are bool
        /// strings, "True" or "False".
        /// </summary>
        void SaveToDatabase(UserSettings setting, string value)
        {
            mSettingsHaveChanged = true;
            UserSettingService.SetAsync(setting, value);
        }

        /// <summary>
        /// Refreshes only the four subtitle properties. Items that are already built keep the
        /// strings they were given until they are rebuilt or clicked.
        /// </summary>
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            LoadTranslations();
        }

        /// <summary>
        /// Public so that both Prepare and a language change can call it; each assignment goes
        /// through a setter that raises a property change.
        /// </summary>
        public void LoadTranslations()
        {
            AllNotificationsDoReceiveText = Text.Get("notificationsettings.allnotifications.doreceive.text");
            AllNotificationsDontReceiveText = Text.Get("notificationsettings.allnotifications.dontreceive.text");
            GeneralDoReceiveText = Text.Get("notificationsettings.general.doreceive.text");
            GeneralDontReceiveText = Text.Get("notificationsettings.general.dontreceive.text");
        }

        #region Commands

        /// <summary>
        /// Private commands exposed as IMvxCommand. Each one is built on its first read, which
        /// happens when the Setup method for its category passes it to an item.
        /// </summary>
        IMvxCommand AllNotificationsClickedCommand
        {
            get
            {
                return mAllNotificationsClickedCommand ?? (mAllNotificationsClickedCommand = new MvxCommand<AppSettingItem>(AllNotificationsClicked));
            }
        }

        IMvxCommand AllNotificationsDayClickedCommand
        {
            get
            {
                return mAllNotificationsDayClickedCommand ?? (mAllNotificationsDayClickedCommand = new MvxCommand<AppSettingItem>(AllNotificationsDayClicked));
            }
        }

        IMvxCommand AllNotificationsEveningClickedCommand
        {
            get
            {
                return mAllNotificationsEveningClickedCommand ?? (mAllNotificationsEveningClickedCommand = new MvxCommand<AppSettingItem>(AllNotificationsEveningClicked));
            }
        }

        IMvxCommand AllNotificationsNightClickedCommand
        {
            get
            {
                return mAllNotificationsNightClickedCommand ?? (mAllNotificationsNightClickedCommand = new MvxCommand<AppSettingItem>(AllNotificationsNightClicked));
            }
        }

        IMvxCommand FinanceNotificationsClickedCommand
        {
            get
            {
                return mFinanceNotificationsClickedCommand ?? (mFinanceNotificationsClickedCommand = new MvxCommand<AppSettingItem>(FinanceNotificationsClicked));
            }
        }

        IMvxCommand WorkedHoursTravelExpensesClickedCommand
        {
            get
            {
                return mWorkedHoursTravelExpensesClickedCommand ?? (mWorkedHoursTravelExpensesClickedCommand = new MvxCommand<AppSettingItem>(WorkedHoursTravelExpensesClicked));
            }
        }

        IMvxCommand PlanningNotificationsCallUpNotificationClickedCommand
        {
            get
            {
                return mPlanningNotificationsCallUpNotificationClickedCommand ?? (mPlanningNotificationsCallUpNotificationClickedCommand = new MvxCommand<AppSettingItem>(PlanningNotificationsCallUpNotificationClicked));
            }
        }

        /// <summary>
        /// Wraps PlanningNotificationExtraShiftsClicked, which is reached only for users with the
        /// ExtraShifts role because the item is built only for them.
        /// </summary>
        IMvxCommand PlanningNotificationsExtraShiftsClickedCommand
        {
            get
            {
                return mPlanningNotificationsExtraShiftsClickedCommand ?? (mPlanningNotificationsExtraShiftsClickedCommand = new MvxCommand<AppSettingItem>(PlanningNotificationExtraShiftsClicked));
            }
        }

        IMvxCommand PlanningNotificationsAvailabilityApprovedClickedCommand
        {
            get
            {
                return mPlanningNotificationsAvailabilityApprovedClickedCommand ?? (mPlanningNotificationsAvailabilityApprovedClickedCommand = new MvxCommand<AppSettingItem>(PlanningNotificationsAvailabilityApprovedClicked));
            }
        }

        IMvxCommand PlanningNotificationsAvailabilityDeclinedClickedCommand
        {
            get
            {
                return mPlanningNotificationsAvailabilityDeclinedClickedCommand ?? (mPlanningNotificationsAvailabilityDeclinedClickedCommand = new MvxCommand<AppSettingItem>(PlanningNotificationsAvailabilityDeclinedClicked));
            }
        }

        IMvxCommand GoNotificationsRequestApprovedClickedCommand
        {
            get
            {
                return mGoNotificationsRequestApprovedClickedCommand ?? (mGoNotificationsRequestApprovedClickedCommand = new MvxCommand<AppSettingItem>(GoNotificationsRequestApprovedClicked));
            }
        }

        IMvxCommand GoNotificationsRequestRejectedClickedCommand
        {
            get
            {
                return mGoNotificationsRequestRejectedClickedCommand ?? (mGoNotificationsRequestRejectedClickedCommand = new MvxCommand<AppSettingItem>(GoNotificationsRequestRejectedClicked));
            }
        }

        IMvxCommand GoNotificationsJobsAvailableClickedCommand
        {
            get
            {
                return mGoNotificationsJobsAvailableClickedCommand ?? (mGoNotificationsJobsAvailableClickedCommand = new MvxCommand<AppSettingItem>(GoNotificationsJobsAvailableClicked));
            }
        }

        IMvxCommand GoNotificationsLastMinuteJobClickedCommand
        {
            get
            {
                return mGoNotificationsLastMinuteJobClickedCommand ?? (mGoNotificationsLastMinuteJobClickedCommand = new MvxCommand<AppSettingItem>(GoNotificationsLastMinuteJobClicked));
            }
        }

        /// <summary>
        /// Handles the master switch. Besides saving, it sets ItemEnabled on every item of every
        /// category to the new state, then forces itself back to enabled because it is one of those
        /// items. Example: switching off shows AllNotificationsDontReceiveText, saves "False" and
        /// greys out all checkboxes and per-type switches.
        /// </summary>
        void AllNotificationsClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            // ItemOn is treated as the new state: it chooses the analytics functionality, the
            // subtitle and the saved value.
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            // Joins the four segments with dots, for example
            // notificationsettings.switch.switchoff.click.
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            // The label names the category type, whereas the other handlers use a UserSettings
            // value.
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", AppSettingCategoryType.AllNotifications.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);


            simpleItem.InfoParam = simpleItem.ItemOn ? AllNotificationsDoReceiveText : AllNotificationsDontReceiveText;
            SaveToDatabase(UserSettings.AllNotifications, simpleItem.ItemOn.ToString());

            // Walks the list assigned in LoadDataAsync, so every category the user can see follows
            // the master switch.
            foreach (var notificationCategory in mNotificationCategories)
            {
                foreach (var notificationItem in notificationCategory.Items)
                {
                    notificationItem.ItemEnabled = simpleItem.ItemOn;
                }
            }
            // Needed because turning off made the loop above disable the master switch too;
            // without this line the user could not switch notifications back on.
            simpleItem.ItemEnabled = true;

            // Items were changed in place, so the list property is raised to make the view redraw
            // them.
            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Checkbox handlers only send analytics and save. They leave InfoParam and the other items
        /// alone and raise no change for NotificationCategories.
        /// </summary>
        void AllNotificationsDayClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeCheckbox;
            // Example: unticking the day checkbox sends
            // notificationsettings.checkbox.checkboxoff.click with the label AllNotificationsDay
            // and saves "False".
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalityCheckboxOn : AnalyticsFunctionalityCheckboxOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.AllNotificationsDay.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);
            SaveToDatabase(UserSettings.AllNotificationsDay, simpleItem.ItemOn.ToString());
        }

        /// <summary>
        /// Same steps as the day checkbox, with the AllNotificationsEvening setting used both as
        /// the analytics label and as the saved key.
        /// </summary>
        void AllNotificationsEveningClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeCheckbox;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalityCheckboxOn : AnalyticsFunctionalityCheckboxOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.AllNotificationsEvening.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);
            SaveToDatabase(UserSettings.AllNotificationsEvening, simpleItem.ItemOn.ToString());
        }

        /// <summary>
        /// Same steps as the day checkbox, with the AllNotificationsNight setting used both as the
        /// analytics label and as the saved key.
        /// </summary>
        void AllNotificationsNightClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeCheckbox;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalityCheckboxOn : AnalyticsFunctionalityCheckboxOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.AllNotificationsNight.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);
            SaveToDatabase(UserSettings.AllNotificationsNight, simpleItem.ItemOn.ToString());
        }

        /// <summary>
        /// Handles a per-type switch: it sends analytics, swaps the subtitle between the general
        /// receive texts, saves the value and asks the view to refresh. The switch handlers that
        /// follow repeat these steps, each with its own setting key.
        /// </summary>
        void FinanceNotificationsClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.FinanceNotifications.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.FinanceNotifications, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves under WorkedHoursTravelExpensesNotifications, the key that pairs with the
        /// TravelExpensesRejected value read when the item was built.
        /// </summary>
        void WorkedHoursTravelExpensesClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.WorkedHoursTravelExpensesNotifications.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            // Updating InfoParam keeps the subtitle in step with the switch without rebuilding the
            // category.
            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.WorkedHoursTravelExpensesNotifications, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves the call-up switch, the first item of the planning category.
        /// </summary>
        void PlanningNotificationsCallUpNotificationClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.PlanningNotificationsCallUpNotification.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.PlanningNotificationsCallUpNotification, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves under PlanningNotificationsExtraShiftsAvailable, which pairs with the
        /// ExtraShiftsAvailable value read when the item was built.
        /// </summary>
        void PlanningNotificationExtraShiftsClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.PlanningNotificationsExtraShiftsAvailable.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.PlanningNotificationsExtraShiftsAvailable, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves the availability approved switch under PlanningNotificationsAvailabilityApproved.
        /// </summary>
        void PlanningNotificationsAvailabilityApprovedClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.PlanningNotificationsAvailabilityApproved.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.PlanningNotificationsAvailabilityApproved, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves under PlanningNotificationsAvailabilityDeclined, while the item was built from the
        /// AvailabilityRejected message type.
        /// </summary>
        void PlanningNotificationsAvailabilityDeclinedClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.PlanningNotificationsAvailabilityDeclined.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.PlanningNotificationsAvailabilityDeclined, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves the Go request approved switch, which was built from the GoJobRequestApproved
        /// message type.
        /// </summary>
        void GoNotificationsRequestApprovedClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.GoNotificationsRequestApproved.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.GoNotificationsRequestApproved, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves the Go request rejected switch, which was built from the GoJobRequestRejected
        /// message type.
        /// </summary>
        void GoNotificationsRequestRejectedClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.GoNotificationsRequestRejected.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.GoNotificationsRequestRejected, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves the Go jobs available switch, which was built from the GoJobsAvailable message
        /// type.
        /// </summary>
        void GoNotificationsJobsAvailableClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.GoNotificationsJobsAvailable.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.GoNotificationsJobsAvailable, simpleItem.ItemOn.ToString());

            RaisePropertyChanged(() => NotificationCategories);
        }

        /// <summary>
        /// Saves under GoNotificationsLastMinuteJob, while the item was built from the
        /// GoLastMinuteJobAvailable message type.
        /// </summary>
        void GoNotificationsLastMinuteJobClicked(AppSettingItem simpleItem)
        {
            var controlType = AnalyticsControlTypeSwitch;
            var functionType = simpleItem.ItemOn ? AnalyticsFunctionalitySwitchOn : AnalyticsFunctionalitySwitchOff;
            var analyticsAction = string.Join(".", AnalyticsComponentName, controlType, functionType, AnalyticsActionType);
            var analyticsOverrideParams = new AnalyticsOverrideDictionary
            {
                { "override.label", UserSettings.GoNotificationsLastMinuteJob.ToString() },
            };
            AnalyticsService.Send(analyticsAction, analyticsOverrideParams);

            simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
            SaveToDatabase(UserSettings.GoNotificationsLastMinuteJob, simpleItem.ItemOn.ToString());

            // Raised after every per-type change, like the other switch handlers, so the view
            // redraws the changed subtitle.
            RaisePropertyChanged(() => NotificationCategories);
        }

        #endregion
    }
}
