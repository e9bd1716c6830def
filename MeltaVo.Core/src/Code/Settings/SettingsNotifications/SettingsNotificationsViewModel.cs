/*
 * Loads the stored notification model and the user's roles in Initialize, then turns them into
 * role-filtered categories of rows and flattens those into one observable collection for the view.
 * Each row carries a command whose handler runs in a fixed order: refresh the row's subtitle where
 * it has one, send an analytics event, write the new value through the user setting service, then
 * raise a change notification. Every save sets a shared flag. When the view disappears, a
 * background task reads that flag and increments a stored counter. The master switch handler also
 * enables or disables every entry in the list.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Settings.Common.Models;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.UserSettings;
using MeltaVo.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.Code.Settings.SettingsNotifications
{
	/// <summary>
	/// View model for the notification settings screen. It builds a flat list of category headers
	/// and setting rows from the stored notification model and the user's roles. Each toggle is
	/// saved as it happens, and a change counter is bumped once when the view disappears.
	/// </summary>
	public class SettingsNotificationsViewModel : BaseViewModel
	{
		/// <summary>
		/// Static and not readonly, so assigning it changes the name that GetAnalyticsComponentName
		/// returns for every instance, including ones already created.
		/// </summary>
		public static string AnalyticsComponentName = ScreenAnalytics.NotificationSettings;

		/// <summary>
		/// Used three ways: to load the notification model in Initialize, to write each toggle in
		/// SaveToDatabaseAsync, and to read and write the counter in UpdateSettingCounterAsync.
		/// </summary>
		private readonly IUserSettingService _userSettingService;
		/// <summary>
		/// Read only once, in Initialize, to fetch the current user's roles.
		/// </summary>
		private readonly IUserService         _userService;

		/// <summary>
		/// Set by SaveToDatabaseAsync and cleared by Prepare and UpdateSettingCounterAsync. Command
		/// handlers write it, and the Task.Run started in ViewDisappearing reads it. No lock guards
		/// it.
		/// </summary>
		private bool _settingsHaveChanged;

		/// <summary>
		/// Null until Initialize assigns it. Every Setup method dereferences it, so building rows
		/// before Initialize has loaded it throws a NullReferenceException.
		/// </summary>
		private NotificationSettingsModel _notificationSettingsModel;
		/// <summary>
		/// Read in Initialize to choose categories and in SetupPlanningNotificationCategory to
		/// decide on the extra shifts row. Like the model field, it is null before Initialize.
		/// </summary>
		private List<UserRole>            _currentUserRoles;

		/// <summary>
		/// Reads the static field at call time, so a later assignment to AnalyticsComponentName
		/// shows up here.
		/// </summary>
		public override string GetAnalyticsComponentName() => AnalyticsComponentName;


		/// <summary>
		/// These properties return a new command instance on each read. They are read only while
		/// the rows are built in Initialize.
		/// </summary>
		private IMvxAsyncCommand<AppSettingItem> AllNotificationsClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteAllNotificationsClickedCommandAsync);

		/// <summary>
		/// Each getter wraps exactly one Execute handler. A row keeps whatever instance it was
		/// handed during Initialize, so reading the property again gives a different command object
		/// from the one a row holds.
		/// </summary>
		private IMvxAsyncCommand<AppSettingItem> AllNotificationsDayClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteAllNotificationsDayClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> AllNotificationsEveningClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteAllNotificationsEveningClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> AllNotificationsNightClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteAllNotificationsNightClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> FinanceNotificationsClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteFinanceNotificationsClickedCommandAsync);

		/// <summary>
		/// The four planning commands map one-to-one onto the planning rows. The extra shifts
		/// command is read only when that row is built.
		/// </summary>
		private IMvxAsyncCommand<AppSettingItem> PlanningNotificationsCallUpNotificationClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecutePlanningNotificationsCallUpNotificationClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> PlanningNotificationsExtraShiftsClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecutePlanningNotificationExtraShiftsClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> PlanningNotificationsAvailabilityApprovedClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecutePlanningNotificationsAvailabilityApprovedClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> PlanningNotificationsAvailabilityDeclinedClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecutePlanningNotificationsAvailabilityDeclinedClickedCommandAsync);

		/// <summary>
		/// The four Go commands are read only inside SetupGoNotificationCategory, which runs only
		/// for users holding the Go role.
		/// </summary>
		private IMvxAsyncCommand<AppSettingItem> GoNotificationsRequestApprovedClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteGoNotificationsRequestApprovedClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> GoNotificationsRequestRejectedClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteGoNotificationsRequestRejectedClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> GoNotificationsJobsAvailableClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteGoNotificationsJobsAvailableClickedCommandAsync);

		private IMvxAsyncCommand<AppSettingItem> GoNotificationsLastMinuteJobClickedCommand =>
			new MvxAsyncCommand<AppSettingItem>(ExecuteGoNotificationsLastMinuteJobClickedCommandAsync);


		/// <summary>
		/// These text properties call TextService.Format on every read and cache nothing. The
		/// AllNotifications pair is used only for the master row's subtitle. The General pair is
		/// used for every other switch row, both when it is built and when it is toggled.
		/// </summary>
		public string AllNotificationsDoReceiveText =>
			TextService.Format(Messages.Messages.settingsnotifications_allnotifications_doreceive_title, TextType.Title);

		public string AllNotificationsDontReceiveText =>
			TextService.Format(Messages.Messages.settingsnotifications_allnotifications_dontreceive_title, TextType.Title);

		public string GeneralDoReceiveText =>
			TextService.Format(Messages.Messages.settingsnotifications_general_doreceive_title, TextType.Title);

		public string GeneralDontReceiveText =>
			TextService.Format(Messages.Messages.settingsnotifications_general_dontreceive_title, TextType.Title);

		/// <summary>
		/// The three permission dialog texts use Title, Body and Action text types, so the dialog's
		/// heading, message and button each get their own formatting.
		/// </summary>
		public string PermissionDialogTitleText =>
			TextService.Format(Messages.Messages.settingsnotifications_permission_dialog_title, TextType.Title);

		public string PermissionDialogBodyText =>
			TextService.Format(Messages.Messages.settingsnotifications_permission_dialog_body, TextType.Body);

		public string PermissionDialogButtonText =>
			TextService.Format(Messages.Messages.settingsnotifications_permission_dialog_button_action, TextType.Action);

		/// <summary>
		/// Formatted on each read, like the other text properties.
		/// </summary>
		public string ScreenTitle =>
			TextService.Format(Messages.Messages.settingsnotifications_title, TextType.Title);

		/// <summary>
		/// This one collection holds both AppSettingCategory headers and AppSettingItem rows,
		/// because Initialize adds both kinds to it. A view must tell them apart by type. The
		/// setter is public, and the handlers iterate whatever collection is current when they run.
		/// </summary>
		public MvxObservableCollection<AppSettingItem> NotificationItems { get; set; } = new MvxObservableCollection<AppSettingItem>();


		/// <summary>
		/// Only stores the two services. Nothing is loaded until Initialize, which the MvvmCross
		/// lifecycle calls after Prepare.
		/// </summary>
		public SettingsNotificationsViewModel(IUserSettingService userSettingService, IUserService userService)
		{
			_userSettingService = userSettingService;
			_userService        = userService;
		}

		/// <summary>
		/// Prepare runs before Initialize. Clearing the flag here means a freshly prepared instance
		/// never bumps the counter until a toggle is saved.
		/// </summary>
		public override void Prepare()
		{
			base.Prepare();
			_settingsHaveChanged = false;
		}

		public override async Task Initialize()
		{
			// The base initialization is awaited first, so anything it sets up is ready before the
			// settings are loaded.
			await base.Initialize();
			// Both lookups must finish before the list is built, because every Setup method reads
			// these fields.
			_notificationSettingsModel = await _userSettingService.GetSettingsForNotifications();
			// The two lookups run one after the other, not in parallel, so the time to build the
			// list is the sum of both.
			_currentUserRoles          = await _userService.GetCurrentUserRolesAsync();

			// Employee, Iplan and Go are also the roles that decide which extra categories follow
			// the general one below.
			List<UserRole> notificationRoles = new List<UserRole>
			{
				UserRole.Employee,
				UserRole.Iplan,
				UserRole.Go
			};
			// Only users with at least one of these roles get any rows. Any other user sees an
			// empty list.
			bool hasNotificationRoles = _currentUserRoles.Intersect(notificationRoles).Any();

			if (hasNotificationRoles)
			{
				// The general category is always first, so the check below that the list is
				// non-empty always passes once this branch runs.
				MvxObservableCollection<AppSettingCategory> items = new MvxObservableCollection<AppSettingCategory>
				{
					SetupGeneralNotificationCategory()
				};
				// Categories are added in a fixed order, and each category appears only if the
				// user has the matching role.
				if (_currentUserRoles.Contains(UserRole.Employee)) items.Add(SetupFinanceNotificationCategory());
				// Each role check is independent. For example, a user with Employee and Go but not
				// Iplan gets general, then finance, then go, and planning is skipped.
				if (_currentUserRoles.Contains(UserRole.Iplan)) items.Add(SetupPlanningNotificationCategory());
				// Row counts for a user holding only the Go role: the general header plus 4 rows,
				// then the go header plus 4 rows, so NotificationItems ends with 10 entries.
				if (_currentUserRoles.Contains(UserRole.Go)) items.Add(SetupGoNotificationCategory());

				if (items.Count > 0)
				{
					// Each category header is added followed directly by its rows, giving one flat
					// list in the order: general, finance, planning, go.
					foreach (AppSettingCategory category in items)
					{
						// Initialize appends without clearing NotificationItems. Each run on the
						// same instance therefore adds another full copy of the headers and rows.
						NotificationItems.Add(category);
						// Rows come from category.Items as the Setup methods filled them. For an
						// Employee with Iplan and ExtraShifts, this gives 5 general entries, then
						// 2 finance entries, then 5 planning entries, which is 12 in total.
						NotificationItems.AddRange(category.Items);
					}
				}
			}
		}

		/// <summary>
		/// Each disappearance schedules one counter check. Whether the counter actually changes
		/// depends only on the flag at the moment the background task reads it.
		/// </summary>
		public override void ViewDisappearing()
		{
			// The base call runs first, and the counter task is started only after it returns.
			base.ViewDisappearing();
			// Fire-and-forget so closing the screen is not held up by the counter write. Nothing
			// awaits this task, so an exception thrown inside it is not observed here.
			Task.Run(UpdateSettingCounterAsync);
		}

		/// <summary>
		/// Every toggle handler calls this. The value is bool.ToString(), so the stored text is
		/// "True" or "False". For example, switching a row on stores "True".
		/// </summary>
		private async Task SaveToDatabaseAsync(UserSettings setting, string value)
		{
			// The flag is set before the write is awaited, so a change whose save fails still
			// counts toward the counter bump on close.
			_settingsHaveChanged = true;
			// The handlers await this write. If SetAsync throws, the rest of the handler,
			// including RaisePropertyChanged, does not run, and the exception surfaces through the
			// command.
			await _userSettingService.SetAsync(setting, value);
		}

		private async Task UpdateSettingCounterAsync()
		{
			// If no toggle was saved since Prepare or since the last counter update, this returns
			// without reading or writing the counter.
			if (_settingsHaveChanged)
			{
				// The flag is cleared before the awaits, so a second disappear that overlaps this
				// one finds it false and cannot bump the counter twice for the same set of
				// changes.
				_settingsHaveChanged = false;

				// The counter is stored as text under its own UserSettings key, separate from the
				// notification values.
				string result = await _userSettingService.GetAsync(UserSettings.NotificationCounterNew);
				// A missing or non-numeric stored value starts the count at 1 rather than failing.
				// For example, "4" becomes "5", and a null or "abc" becomes "1". A value of
				// int.MaxValue wraps to int.MinValue in an unchecked context.
				if (int.TryParse(result, out int counter))
				{
					// Only a successful parse reaches here, so the new value is always the stored
					// value plus one.
					counter++;
				}
				else
				{
					// Reached for null, empty and non-numeric text alike, because int.TryParse
					// returns false for all of them.
					counter = 1;
				}

				// Written back as a plain integer string, so the next run parses it again with
				// int.TryParse.
				await _userSettingService.SetAsync(UserSettings.NotificationCounterNew, counter.ToString());
			}
		}

		/// <summary>
		/// Builds four rows in a fixed order: the master switch, then the day, evening and night
		/// checkboxes. Only the night row carries the last-row flag.
		/// </summary>
		private AppSettingCategory SetupGeneralNotificationCategory()
		{
			// Every row except the master row is created enabled only when "all notifications" is
			// on, which matches the state the master switch toggle applies later.
			bool             allNotificationsOn = _notificationSettingsModel.AllNotifications;
			// The AllNotifications category type here matches the section that the master, day,
			// evening and night handlers send to analytics.
			AppSettingCategory generalCategory = new AppSettingCategory(AppSettingCategoryType.AllNotifications,
			                                                            TextService
				                                                            .Format(Messages.Messages
					                                                                    .settingsnotifications_category_allnotifications_title,
				                                                                    TextType.Title));

			// The master row is always created enabled so it stays usable even when "all" is off.
			// The subtitle reflects the stored state.
			generalCategory.Items.Add(new AppSettingItem(TextService
			                                             .Format(Messages.Messages.settingsnotifications_allnotifications_subtitle,
			                                                     TextType.Title),
			                                             _notificationSettingsModel.AllNotifications
				                                             ? AllNotificationsDoReceiveText
				                                             : AllNotificationsDontReceiveText,
			                                             AllNotificationsClickedCommand,
			                                             true,
			                                             _notificationSettingsModel.AllNotifications,
			                                             AppSettingItemType.Switch,
			                                             false,
			                                             false));
			// The day, evening and night rows are checkboxes. Of the two trailing flags, the first
			// is true only on the last row of each category. The second is true only on these
			// three time-of-day rows.
			generalCategory.Items.Add(new AppSettingItem(TextService
				                                             .Format(Messages.Messages.settingsnotifications_allnotifications_day_text,
				                                                     TextType.Default),
			                                             TextService
				                                             .Format(Messages.Messages.settingsnotifications_allnotifications_day_time_text,
				                                                     TextType.Default),
			                                             AllNotificationsDayClickedCommand,
			                                             allNotificationsOn,
			                                             _notificationSettingsModel.AllNotificationsDay,
			                                             AppSettingItemType.CheckBox,
			                                             false,
			                                             true));
			// Built like the day row. It differs only in its texts, its command and the model
			// field it reads for ItemOn.
			generalCategory.Items.Add(new AppSettingItem(TextService
				                                             .Format(Messages.Messages.settingsnotifications_allnotifications_evening_text,
				                                                     TextType.Default),
			                                             TextService
				                                             .Format(Messages.Messages.settingsnotifications_allnotifications_evening_time_text,
				                                                     TextType.Default),
			                                             AllNotificationsEveningClickedCommand,
			                                             allNotificationsOn,
			                                             _notificationSettingsModel.AllNotificationsEvening,
			                                             AppSettingItemType.CheckBox,
			                                             false,
			                                             true));
			// Night is the last general row, so it is the only one here with the first trailing
			// flag set.
			generalCategory.Items.Add(new AppSettingItem(TextService
				                                             .Format(Messages.Messages.settingsnotifications_allnotifications_night_text,
				                                                     TextType.Default),
			                                             TextService
				                                             .Format(Messages.Messages.settingsnotifications_allnotifications_night_time_text,
				                                                     TextType.Default),
			                                             AllNotificationsNightClickedCommand,
			                                             allNotificationsOn,
			                                             _notificationSettingsModel.AllNotificationsNight,
			                                             AppSettingItemType.CheckBox,
			                                             true,
			                                             true));

			// The category is returned with its rows already filled, and Initialize flattens them
			// into NotificationItems.
			return generalCategory;
		}

		/// <summary>
		/// Holds a single row, which is both first and last, so its last-row flag is true.
		/// </summary>
		private AppSettingCategory SetupFinanceNotificationCategory()
		{
			// Stored "all notifications" state. It sets the enabled state of every row in this
			// category, just as in the general category.
			bool             allNotificationsOn = _notificationSettingsModel.AllNotifications;
			AppSettingCategory financeCategory = new AppSettingCategory(AppSettingCategoryType.FinanceNotifications,
			                                                            TextService
				                                                            .Format(Messages.Messages
					                                                                    .settingsnotifications_category_finance_title,
				                                                                    TextType.Title));

			// The dictionary lookup throws if the loaded model has no PaymentMessage entry. The
			// same holds for every message type indexed in the categories below.
			financeCategory.Items.Add(new AppSettingItem(TextService
			                                             .Format(Messages.Messages.settingsnotifications_finance_subtitle,
			                                                     TextType.Title),
			                                             _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.PaymentMessage]
				                                             ? GeneralDoReceiveText
				                                             : GeneralDontReceiveText,
			                                             FinanceNotificationsClickedCommand,
			                                             allNotificationsOn,
			                                             _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.PaymentMessage],
			                                             AppSettingItemType.Switch,
			                                             true,
			                                             false));

			// Called only when the user holds the Employee role.
			return financeCategory;
		}

		/// <summary>
		/// Builds three or four rows: call-up, optionally extra shifts, availability approved, then
		/// availability declined. Declined is always added last, so it alone carries the last-row
		/// flag.
		/// </summary>
		private AppSettingCategory SetupPlanningNotificationCategory()
		{
			bool             allNotificationsOn = _notificationSettingsModel.AllNotifications;
			// Called only for users holding the Iplan role.
			AppSettingCategory planningCategory = new AppSettingCategory(AppSettingCategoryType.PlanningNotifications, TextService.Format(Messages.Messages.settingsnotifications_category_planning_title, TextType.Title));

			// The subtitle and ItemOn both read the same CallUpNotification entry, so the text
			// always matches the switch position when the row is built.
			planningCategory.Items.Add(new AppSettingItem(TextService.Format(Messages.Messages.settingsnotifications_planning_callupnotification_title, TextType.Title),
			                                              _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.CallUpNotification] ? GeneralDoReceiveText : GeneralDontReceiveText,
			                                              PlanningNotificationsCallUpNotificationClickedCommand,
			                                              allNotificationsOn,
			                                              _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.CallUpNotification],
			                                              AppSettingItemType.Switch,
			                                              false,
			                                              false));

			// The extra shifts row is shown only to planning users who also hold the ExtraShifts
			// role.
			if (_currentUserRoles.Contains(UserRole.ExtraShifts))
				planningCategory.Items.Add(new AppSettingItem(TextService.Format(Messages.Messages.settingsnotifications_planning_extrashifts_title, TextType.Title),
			                                              _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.ExtraShiftsAvailable] ? GeneralDoReceiveText : GeneralDontReceiveText,
			                                              PlanningNotificationsExtraShiftsClickedCommand,
			                                              allNotificationsOn,
			                                              _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.ExtraShiftsAvailable],
			                                              AppSettingItemType.Switch,
			                                              false,
			                                              false));
			
			// Like every planning row, it is enabled only when the stored "all notifications"
			// value is on.
			planningCategory.Items.Add(new AppSettingItem(TextService.Format(Messages.Messages.settingsnotifications_planning_availabilityapproved_title, TextType.Title),
			                                              _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.AvailabilityApproved] ? GeneralDoReceiveText : GeneralDontReceiveText,
			                                              PlanningNotificationsAvailabilityApprovedClickedCommand,
			                                              allNotificationsOn,
			                                              _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.AvailabilityApproved],
			                                              AppSettingItemType.Switch,
			                                              false,
			                                              false));
			// This row reads AvailabilityRejected from the model but saves under
			// PlanningNotificationsAvailabilityDeclined.
			planningCategory.Items.Add(new AppSettingItem(TextService.Format(Messages.Messages.settingsnotifications_planning_availabilitydeclined_title, TextType.Title),
			                                              _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.AvailabilityRejected] ? GeneralDoReceiveText : GeneralDontReceiveText,
			                                              PlanningNotificationsAvailabilityDeclinedClickedCommand,
			                                              allNotificationsOn,
			                                              _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.AvailabilityRejected],
			                                              AppSettingItemType.Switch,
			                                              true,
			                                              false));

			// The returned category has 4 rows with the ExtraShifts role and 3 without it.
			return planningCategory;
		}

		/// <summary>
		/// Builds four switch rows in a fixed order: request approved, request rejected, jobs
		/// available and last-minute job. Only the last-minute row carries the last-row flag.
		/// </summary>
		private AppSettingCategory SetupGoNotificationCategory()
		{
			// Read from the loaded model once per category, so all four rows share one enabled
			// state.
			bool             allNotificationsOn = _notificationSettingsModel.AllNotifications;
			AppSettingCategory goCategory = new AppSettingCategory(AppSettingCategoryType.Go,
			                                                       TextService
				                                                       .Format(Messages.Messages
					                                                               .settingsnotifications_category_daldarengo_title,
				                                                               TextType.Title));

			// Each Go row reads its own GoJob or GoJobs entry for both its subtitle and its switch
			// state.
			goCategory.Items.Add(new AppSettingItem(TextService
			                                        .Format(Messages.Messages.settingsnotifications_daldarengo_requestapproved_title,
			                                                TextType.Title),
			                                        _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobRequestApproved]
				                                        ? GeneralDoReceiveText
				                                        : GeneralDontReceiveText,
			                                        GoNotificationsRequestApprovedClickedCommand,
			                                        allNotificationsOn,
			                                        _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobRequestApproved],
			                                        AppSettingItemType.Switch,
			                                        false,
			                                        false));
			goCategory.Items.Add(new AppSettingItem(TextService
			                                        .Format(Messages.Messages.settingsnotifications_daldarengo_requestrejected_title,
			                                                TextType.Title),
			                                        _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobRequestRejected]
				                                        ? GeneralDoReceiveText
				                                        : GeneralDontReceiveText,
			                                        GoNotificationsRequestRejectedClickedCommand,
			                                        allNotificationsOn,
			                                        _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobRequestRejected],
			                                        AppSettingItemType.Switch,
			                                        false,
			                                        false));
			goCategory.Items.Add(new AppSettingItem(TextService
			                                        .Format(Messages.Messages.settingsnotifications_daldarengo_jobsavailable_title,
			                                                TextType.Title),
			                                        _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobsAvailable]
				                                        ? GeneralDoReceiveText
				                                        : GeneralDontReceiveText,
			                                        GoNotificationsJobsAvailableClickedCommand,
			                                        allNotificationsOn,
			                                        _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoJobsAvailable],
			                                        AppSettingItemType.Switch,
			                                        false,
			                                        false));
			// This is the last Go row, so it sets the first trailing flag to true.
			goCategory.Items.Add(new AppSettingItem(TextService
			                                        .Format(Messages.Messages.settingsnotifications_daldarengo_lastminutejob_title,
			                                                TextType.Title),
			                                        _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoLastMinuteJobAvailable]
				                                        ? GeneralDoReceiveText
				                                        : GeneralDontReceiveText,
			                                        GoNotificationsLastMinuteJobClickedCommand,
			                                        allNotificationsOn,
			                                        _notificationSettingsModel.MessageTypeNotifications[NotificationSettingsMessageType.GoLastMinuteJobAvailable],
			                                        AppSettingItemType.Switch,
			                                        true,
			                                        false));

			// Called only for users holding the Go role. It is added last, after planning.
			return goCategory;
		}

		/// <summary>
		/// This is the only handler that changes other rows. The rows' ItemOn values stay as they
		/// were, so turning the master switch back on restores each row's earlier checked state
		/// along with its enabled state.
		/// </summary>
		private async Task ExecuteAllNotificationsClickedCommandAsync(AppSettingItem simpleItem)
		{
			// ItemOn already holds the new value when the command runs, so the subtitle is
			// refreshed from it before saving.
			simpleItem.InfoParam = simpleItem.ItemOn ? AllNotificationsDoReceiveText : AllNotificationsDontReceiveText;
			// Analytics is sent before the save, so the event goes out even if the write later
			// throws.
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.AllNotifications);
			// Stores "True" or "False" under AllNotifications. The next Initialize reads this
			// value to set each row's enabled state.
			await SaveToDatabaseAsync(UserSettings.AllNotifications, simpleItem.ItemOn.ToString());
			// The master switch enables or disables every row in the list, including the category
			// header entries and the master row itself. The line after the loop turns the master
			// row back on, so the user can always switch notifications on again.
			foreach (AppSettingItem item in NotificationItems)
			{
				// This also touches category headers, because they sit in the same collection.
				item.ItemEnabled = simpleItem.ItemOn;
			}
			
			// This must come after the loop. Without it, switching "all" off would also disable
			// the master switch and leave the screen locked.
			simpleItem.ItemEnabled = true;
			// A single notification for the collection property, raised after all the enabled
			// states and the subtitle have changed.
			await RaisePropertyChanged(() => NotificationItems);
		}

		/// <summary>
		/// The time-of-day rows have no subtitle that changes, so they only record the click and
		/// save.
		/// </summary>
		private async Task ExecuteAllNotificationsDayClickedCommandAsync(AppSettingItem simpleItem)
		{
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.AllNotifications);
			// Neither the enabled state nor the subtitle changes, so no property change is raised
			// after the save.
			await SaveToDatabaseAsync(UserSettings.AllNotificationsDay, simpleItem.ItemOn.ToString());
		}

		private async Task ExecuteAllNotificationsEveningClickedCommandAsync(AppSettingItem simpleItem)
		{
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.AllNotifications);
			// Same steps as the day handler, with the evening setting key.
			await SaveToDatabaseAsync(UserSettings.AllNotificationsEvening, simpleItem.ItemOn.ToString());
		}

		private async Task ExecuteAllNotificationsNightClickedCommandAsync(AppSettingItem simpleItem)
		{
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.AllNotifications);
			// Same steps as the day handler, with the night setting key.
			await SaveToDatabaseAsync(UserSettings.AllNotificationsNight, simpleItem.ItemOn.ToString());
		}

		/// <summary>
		/// This pattern, shared by every switch handler except the master: refresh the subtitle,
		/// send analytics, save, then notify. The category type passed to analytics matches the
		/// category the row was built in.
		/// </summary>
		private async Task ExecuteFinanceNotificationsClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.FinanceNotifications);
			await SaveToDatabaseAsync(UserSettings.FinanceNotifications, simpleItem.ItemOn.ToString());
			// Raising the event for the whole collection makes bound views refresh the changed
			// subtitle.
			await RaisePropertyChanged(() => NotificationItems);
		}

		/// <summary>
		/// Saves under PlanningNotificationsCallUpNotification. The row was built from the
		/// CallUpNotification entry.
		/// </summary>
		private async Task ExecutePlanningNotificationsCallUpNotificationClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.PlanningNotifications);
			await SaveToDatabaseAsync(UserSettings.PlanningNotificationsCallUpNotification, simpleItem.ItemOn.ToString());
			await RaisePropertyChanged(() => NotificationItems);
		}

		/// <summary>
		/// Saves under PlanningNotificationsExtraShiftsAvailable. Its command exists on a row only
		/// for users holding ExtraShifts.
		/// </summary>
		private async Task ExecutePlanningNotificationExtraShiftsClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.PlanningNotifications);
			await SaveToDatabaseAsync(UserSettings.PlanningNotificationsExtraShiftsAvailable, simpleItem.ItemOn.ToString());
			await RaisePropertyChanged(() => NotificationItems);
		}

		/// <summary>
		/// Saves under PlanningNotificationsAvailabilityApproved, and sends PlanningNotifications
		/// as the analytics section.
		/// </summary>
		private async Task ExecutePlanningNotificationsAvailabilityApprovedClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.PlanningNotifications);
			await SaveToDatabaseAsync(UserSettings.PlanningNotificationsAvailabilityApproved, simpleItem.ItemOn.ToString());
			await RaisePropertyChanged(() => NotificationItems);
		}

		private async Task ExecutePlanningNotificationsAvailabilityDeclinedClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.PlanningNotifications);
			await SaveToDatabaseAsync(UserSettings.PlanningNotificationsAvailabilityDeclined, simpleItem.ItemOn.ToString());
			await RaisePropertyChanged(() => NotificationItems);
		}

		/// <summary>
		/// The four Go handlers differ only in the UserSettings key they write. Each one sends Go
		/// as the analytics section.
		/// </summary>
		private async Task ExecuteGoNotificationsRequestApprovedClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.Go);
			await SaveToDatabaseAsync(UserSettings.GoNotificationsRequestApproved, simpleItem.ItemOn.ToString());
			await RaisePropertyChanged(() => NotificationItems);
		}

		/// <summary>
		/// Saves under GoNotificationsRequestRejected. The row was built from the
		/// GoJobRequestRejected entry.
		/// </summary>
		private async Task ExecuteGoNotificationsRequestRejectedClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.Go);
			await SaveToDatabaseAsync(UserSettings.GoNotificationsRequestRejected, simpleItem.ItemOn.ToString());
			await RaisePropertyChanged(() => NotificationItems);
		}

		/// <summary>
		/// Saves under GoNotificationsJobsAvailable. The row was built from the GoJobsAvailable
		/// entry.
		/// </summary>
		private async Task ExecuteGoNotificationsJobsAvailableClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.Go);
			await SaveToDatabaseAsync(UserSettings.GoNotificationsJobsAvailable, simpleItem.ItemOn.ToString());
			await RaisePropertyChanged(() => NotificationItems);
		}

		/// <summary>
		/// Saves under GoNotificationsLastMinuteJob. The row was built from the
		/// GoLastMinuteJobAvailable entry.
		/// </summary>
		private async Task ExecuteGoNotificationsLastMinuteJobClickedCommandAsync(AppSettingItem simpleItem)
		{
			simpleItem.InfoParam = simpleItem.ItemOn ? GeneralDoReceiveText : GeneralDontReceiveText;
			SendAnalyticsForClickedItem(simpleItem, AppSettingCategoryType.Go);
			await SaveToDatabaseAsync(UserSettings.GoNotificationsLastMinuteJob, simpleItem.ItemOn.ToString());
			await RaisePropertyChanged(() => NotificationItems);
		}
		
		/// <summary>
		/// ItemOn is read after the handler has received the new state, so the status parameter is
		/// the value just chosen, not the previous one. A null Name is sent as an empty string.
		/// </summary>
		private void SendAnalyticsForClickedItem(AppSettingItem appSettingItem, AppSettingCategoryType categoryType)
		{
			// A null item is skipped for analytics, but the calling handler still reads the same
			// item and will throw.
			if (appSettingItem == null) return;
			
			// The section parameter is the category enum name, for example "Go" or
			// "PlanningNotifications". The type parameter is the item type name, for example
			// "Switch" or "CheckBox".
			SendAnalytics(AnalyticsEvents.event_set_notification_setting,
			              new Dictionary<string, object>
			              {
				              {AnalyticsEvents.parameter_toggle_name, appSettingItem.Name ?? string.Empty},
				              {AnalyticsEvents.parameter_toggle_type, appSettingItem.AppSettingItemType.ToString()},
				              {AnalyticsEvents.parameter_toggle_status,
					              appSettingItem.ItemOn
						              ? AnalyticsEvents.value_toggle_status_on
						              : AnalyticsEvents.value_toggle_status_off},
				              {AnalyticsEvents.parameter_toggle_section, categoryType.ToString() ?? string.Empty},
			              });
		}
		
	}
}
