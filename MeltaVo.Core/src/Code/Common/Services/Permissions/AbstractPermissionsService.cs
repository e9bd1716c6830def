using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using MeltaVo.Core.Code.Common.Services.AppSettings;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using Microsoft.Maui.ApplicationModel;
using Messages = MeltaVo.Core.Messages.Messages;

namespace MeltaVo.Core.Code.Common.Services.Permissions
{
	using Permissions = Microsoft.Maui.ApplicationModel.Permissions;
	using IAppSettingService = MeltaVo.Core.Code.Common.Services.AppSettings.IAppSettingService;

	public abstract class AbstractPermissionsService : IPermissionsService
	{
		private const string _logTag = nameof(AbstractPermissionsService);

		private readonly ITextService _textService;
		private readonly IDialogService _dialogService;
		private readonly IAppSettingService _appSettingService;
		private readonly IAnalyticsService _analyticsService;

		private string _locationDisabledButtonText => _textService.Format(Messages.Messages.service_location_disabled_enablebutton_text);
		private string _locationDisabledTitleText => _textService.Format(Messages.Messages.service_location_disabled_title);
		private string _locationDisabledMessagetext => _textService.Format(Messages.Messages.service_location_disabled_message);

		protected abstract bool CanOpenLocationSettings { get; }
		protected abstract Task<bool> TryOpenLocationSettingsAsync();

		public AbstractPermissionsService()
		{
			_textService = DependencyUtils.Resolve<ITextService>();
			_dialogService = DependencyUtils.Resolve<IDialogService>();
			_appSettingService = DependencyUtils.Resolve<IAppSettingService>();
			_analyticsService = DependencyUtils.Resolve<IAnalyticsService>();
		}

		protected virtual void ShowSystemSettings()
		{
			// Open the settings screen
			AppInfo.ShowSettingsUI();
		}

		async Task<AppPermissionStatus> IPermissionsService.RequestPermissionAsync(
			AppPermission appPermission,
			string titleText,
			string messageText,
			string buttonText,
			bool throwOnCancel)
		{
			var result = await DoRequestPermissionsAsync(
				new[] { appPermission },
				titleText,
				messageText,
				buttonText,
				throwOnCancel);

			if (result.TryGetValue(appPermission, out var status))
			{
				return status;
			}

			return AppPermissionStatus.Error;
		}

		async Task<Dictionary<AppPermission, AppPermissionStatus>> IPermissionsService.RequestPermissionsAsync(
			AppPermission[] appPermissions,
			string titleText,
			string messageText,
			string buttonText,
			bool throwOnCancel)
		{
			if (appPermissions is null || appPermissions is not { Length: > 0 })
			{
				throw new ArgumentException("no permissions specified");
			}

			return await DoRequestPermissionsAsync(appPermissions, titleText, messageText, buttonText, throwOnCancel);
		}

		/// <summary>
		/// Resolves a batch of permissions in one pass and shows at most one dialog. Precedence: a
		/// disabled location permission wins, then the go-to-settings dialog, then the
		/// request-permission dialog. Every input permission gets an entry, starting as Unknown, so
		/// callers can look up any key they passed.
		/// </summary>
		private async Task<Dictionary<AppPermission, AppPermissionStatus>> DoRequestPermissionsAsync(
			AppPermission[] permissions,
			string titleText,
			string messageText,
			string buttonText,
			bool throwOnCancel)
		{
			var statuses = new Dictionary<AppPermission, AppPermissionStatus>();
			var permissionsToAskForPermissionWithDialog = new HashSet<AppPermission>();
			var permissionsToAskToGoToPermissionSettingsWithDialog = new HashSet<AppPermission>();

			await CheckCurrentPermissionsAsync(
				permissions,
				statuses,
				permissionsToAskForPermissionWithDialog,
				permissionsToAskToGoToPermissionSettingsWithDialog);

			var disabledPermissions = statuses
				.Where(pair => pair.Value == AppPermissionStatus.Disabled)
				.Select(pair => pair.Key);

			foreach (var p in disabledPermissions)
			{
				// Returns at the first disabled location permission when the platform can open
				// location settings; every other permission keeps the status it was checked with.
				if (IsLocationPermission(p) && CanOpenLocationSettings)
				{
					// Enable location permission here
					statuses[p] = await AskToEnableLocationWithDialogAsync();
					return statuses;
				}
			}

			// This returns before the request dialog, so when one permission needs the settings
			// screen, permissions still only Unknown are left unrequested in this call.
			if (permissionsToAskToGoToPermissionSettingsWithDialog.Count > 0)
			{
				var newStatus = await AskToGoToPermissionSettingsWithDialogAsync(
					permissionsToAskToGoToPermissionSettingsWithDialog.ToArray(),
					titleText,
					messageText,
					buttonText,
					throwOnCancel);

				foreach (var permissionToAskToGoToSettings in permissionsToAskToGoToPermissionSettingsWithDialog)
				{
					// One dialog answer covers all permissions in this group, so they all share
					// the same status.
					statuses[permissionToAskToGoToSettings] = newStatus;
				}
				return statuses;
			}

			// Reached only when no permission needs the settings screen; statuses returned by the
			// dialog overwrite the checked ones.
			if (permissionsToAskForPermissionWithDialog.Count > 0)
			{
				var newStatuses = await AskForPermissionWithDialogAsync(
					permissionsToAskForPermissionWithDialog.ToArray(),
					titleText,
					messageText,
					buttonText,
					throwOnCancel);

				foreach (var item in newStatuses)
				{
					statuses[item.Key] = item.Value;
				}
			}

			return statuses;
		}

		private async Task CheckCurrentPermissionsAsync(
			AppPermission[] permissions,
			Dictionary<AppPermission, AppPermissionStatus> statuses,
			HashSet<AppPermission> permissionsToAskForPermissionWithDialog,
			HashSet<AppPermission> permissionsToAskToGoToPermissionSettingsWithDialog)
		{
			// A permission listed twice makes statuses.Add throw before the try block, failing the
			// whole call.
			foreach (var permission in permissions)
			{
				statuses.Add(permission, AppPermissionStatus.Unknown);
				try
				{
					// A failed check only marks this permission as Error; the remaining
					// permissions are still checked.
					var currentPermissionStatus = await CheckCurrentPermissionAsync(permission);
					statuses[permission] = currentPermissionStatus;
					switch (currentPermissionStatus)
					{
						case AppPermissionStatus.Unknown:
							permissionsToAskForPermissionWithDialog.Add(permission);
							break;
						case AppPermissionStatus.Denied:

							// On Android, when typically a permission is denied, when user uses RequestPermissionAsync, and the permission has
							// been previously denied, in the resulting permission request dialog's, the "Don't ask again" toggle appears unchecked.
							// From testing, on iOS, each time the request permission dialog is presented, since iOS the toggle is not 
							// not checked, and iOS will not deny assuming a future request permission call is made (these two conditions
							// constitute the iOS behavior when the request permissions dialog appears with unchecked toggle).
							// The reason is that Android keeps track of whether we have already requested permissions, essential for
							// Android to know that when the ShouldShowRequestPermissionRationaleAsync, it understands if was denied
							// without asking again (toggle "don't ask again" checked at the moment), or if it hasn't been asked already.
							if (!HasPermissionBeenRequested(permission))
							{
								permissionsToAskForPermissionWithDialog.Add(permission);
							}
							else
							{
								// Reached only for a permission already requested once. The
								// rationale flag then tells a plain earlier denial (ask again)
								// apart from a permanent one (only the settings screen can change
								// it).
								var shouldShow = ShouldShowRequestPermissionRationaleAsync(permission);

								if (shouldShow)
								{
									permissionsToAskForPermissionWithDialog.Add(permission);
								}
								else
								{
									permissionsToAskToGoToPermissionSettingsWithDialog.Add(permission);
								}
							}

							break;
					}
				}
				catch (Exception ex)
				{
					LogTrace.TaggedTrace(_logTag,
						$"{nameof(DoRequestPermissionsAsync)} | Permission: {permission}", ex);
					statuses[permission] = AppPermissionStatus.Error;
				}
			}
		}

		/// <summary>
		/// Runs synchronously despite the Async suffix; permissions outside the five mapped ones
		/// yield false and so go to the settings group.
		/// </summary>
		private bool ShouldShowRequestPermissionRationaleAsync(AppPermission permission)
		{
			return permission switch
			{
				AppPermission.LocationWhenInUse => Permissions.ShouldShowRationale<Permissions.LocationWhenInUse>(),
				AppPermission.LocationAlways => Permissions.ShouldShowRationale<Permissions.LocationAlways>(),
				AppPermission.Camera => Permissions.ShouldShowRationale<Permissions.Camera>(),
				AppPermission.CalendarRead => Permissions.ShouldShowRationale<Permissions.CalendarRead>(),
				AppPermission.CalendarWrite => Permissions.ShouldShowRationale<Permissions.CalendarWrite>(),
				_ => false
			};
		}

		private async Task<AppPermissionStatus> CheckCurrentPermissionAsync(AppPermission appPermission)
		{
			return appPermission switch
			{
				AppPermission.LocationWhenInUse => Convert(await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>()),
				AppPermission.LocationAlways => Convert(await Permissions.CheckStatusAsync<Permissions.LocationAlways>()),
				AppPermission.Camera => Convert(await Permissions.CheckStatusAsync<Permissions.Camera>()),
				AppPermission.CalendarRead => Convert(await Permissions.CheckStatusAsync<Permissions.CalendarRead>()),
				AppPermission.CalendarWrite => Convert(await Permissions.CheckStatusAsync<Permissions.CalendarWrite>()),
				_ => AppPermissionStatus.Error
			};
		}

		private async Task<AppPermissionStatus> AskForPermissionAsync(AppPermission appPermission)
		{
			return appPermission switch
			{
				AppPermission.LocationWhenInUse => Convert(await Permissions.RequestAsync<Permissions.LocationWhenInUse>()),
				AppPermission.LocationAlways => Convert(await Permissions.RequestAsync<Permissions.LocationAlways>()),
				AppPermission.Camera => Convert(await Permissions.RequestAsync<Permissions.Camera>()),
				AppPermission.CalendarRead => Convert(await Permissions.RequestAsync<Permissions.CalendarRead>()),
				AppPermission.CalendarWrite => Convert(await Permissions.RequestAsync<Permissions.CalendarWrite>()),
				_ => AppPermissionStatus.Error
			};
		}

		/// <summary>
		/// Maps the platform status one to one; any value without a case becomes Error instead of
		/// throwing.
		/// </summary>
		private AppPermissionStatus Convert(PermissionStatus status)
		{
			switch (status)
			{
				case PermissionStatus.Granted:
					return AppPermissionStatus.Granted;
				case PermissionStatus.Denied:
					return AppPermissionStatus.Denied;
				case PermissionStatus.Disabled:
					return AppPermissionStatus.Disabled;
				case PermissionStatus.Restricted:
					return AppPermissionStatus.Restricted;
				case PermissionStatus.Unknown:
					return AppPermissionStatus.Unknown;
				default:
					return AppPermissionStatus.Error;
			}
		}

		/// <summary>
		/// The dialog service reports its answer through callbacks, so a TaskCompletionSource
		/// bridges them into one awaitable result. Declining gives Denied for every permission, or
		/// cancels when thowOnCancel is set; a cancellation with thowOnCancel false gives Aborted
		/// for every permission.
		/// </summary>
		private async Task<Dictionary<AppPermission, AppPermissionStatus>> AskForPermissionWithDialogAsync(
			AppPermission[] permissions,
			string titleText,
			string messageText,
			string buttonText,
			bool thowOnCancel)
		{
			var tcs = new TaskCompletionSource<Dictionary<AppPermission, AppPermissionStatus>>();

			// The system requests run inside this callback, so the awaited task stays pending
			// until each system prompt has been answered.
			Func<bool, Task> accepted = async isChecked =>
			{
				await AskForPermissionsAsync(permissions, tcs);
			};

			Func<Task> denied = () =>
			{
				if (thowOnCancel)
				{
					tcs.TrySetCanceled();
				}
				else
				{
					var results = new Dictionary<AppPermission, AppPermissionStatus>();
					foreach (var permission in permissions)
					{
						results.Add(permission, AppPermissionStatus.Denied);
					}
					tcs.TrySetResult(results);
				}

				return Task.CompletedTask;
			};

			var settings = new DialogSettings
			{
				TitleText = titleText,
				BodyText = messageText,
				PositiveButtonText = buttonText
			};

			await _dialogService.ShowSingleButtonDialog(settings, accepted, denied);

			try
			{
				// A cancellation raised here can only come from denied with thowOnCancel set,
				// since no other code cancels this source; the rethrow passes it on to the caller.
				return await tcs.Task;
			}
			catch (TaskCanceledException)
			{
				if (thowOnCancel) throw;

				var returnValue = new Dictionary<AppPermission, AppPermissionStatus>();
				foreach (var permission in permissions)
				{
					returnValue.Add(permission, AppPermissionStatus.Aborted);
				}
				return returnValue;
			}
		}

		/// <summary>
		/// Marks the permissions as requested before the system prompt appears, so a later Denied
		/// check counts them as asked even if the app is closed during the prompt.
		/// </summary>
		private async Task AskForPermissionsAsync(
			AppPermission[] permissions,
			TaskCompletionSource<Dictionary<AppPermission, AppPermissionStatus>> tcs)
		{
			// Update HasPermissionBeenRequested setting
			UpdateHasPermissionBeenRequestedSetting(permissions);

			// The system prompts run on the main thread one after another, so each prompt is
			// answered before the next one appears.
			await MainThread.InvokeOnMainThreadAsync(async () =>
			{
				var results = new Dictionary<AppPermission, AppPermissionStatus>();
				foreach (var permission in permissions)
				{
					try
					{
						results.Add(permission, await AskForPermissionAsync(permission));
					}
					catch (Exception ex)
					{
						LogTrace.TaggedTrace(_logTag,
							$"{nameof(AskForPermissionsAsync)} | Permission: {permission}", ex);
						results[permission] = AppPermissionStatus.Error;
					}
				}
				tcs.TrySetResult(results);
			});
		}

		/// <summary>
		/// Returns a single status for the whole group. Accepting gives Aborted because leaving for
		/// the settings screen does not tell whether access was granted; declining gives Denied, or
		/// cancels when throwOnCancel is set.
		/// </summary>
		private async Task<AppPermissionStatus> AskToGoToPermissionSettingsWithDialogAsync(
			AppPermission[] permissions,
			string titleText,
			string messageText,
			string buttonText,
			bool throwOnCancel)
		{
			var tcs = new TaskCompletionSource<AppPermissionStatus>();

			// Android logcat when clicking the button on the dialog and it reomoves the view
			// 05-08 19:14:31.691  5338  5338 D MAUIDIALOG: BarButtonItem - Click: MasterLevel accepted: False
			// 05-08 19:14:31.827  5338  5338 D MAUIDIALOG: Dismiss: MasterLevel handled: False Disposed: False accepted: False requested: False
			Func<bool, Task> accepted = async isChecked =>
			{
				// On iOS, multiple calls to TrySetResult and TrySetCanceled will throw uncaught exceptions on
				// MileFen.Core.Services.Dialogs.LANVEVEXDialogService

				// Important: do not block when resolving the TaskCompletionSource since there are subscribers to the Task via "await"
				// that are synchronous operations and will return immediately, and if there are exceptions on those subscribers,
				// we want the MileFen.Core.Services.Dialogs.LANVEVEXDialogService to catch them, because they might not
				// be handled outside the MileFen.Core.Services.Dialogs.LANVEVEXDialogService, and in that case an uncaught
				// exception might occur, crashing the application.

				tcs.TrySetResult(AppPermissionStatus.Aborted);

				// ShowSystemSettings must be called in main thread to avoid obscure errors
				// on Android "MAUIDIALOG: BarButtonItem - Click: MasterLevel accepted: False"
				await MainThread.InvokeOnMainThreadAsync(() => ShowSystemSettings());
			};

			Func<Task> denied = () =>
			{
				// On iOS, multiple calls to TrySetResult and TrySetCanceled will throw uncaught exceptions on
				// MileFen.Core.Services.Dialogs.LANVEVEXDialogService

				// Important: do not block when resolving the TaskCompletionSource since there are subscribers to the Task via "await"
				// that are synchronous operations and will return immediately, and if there are exceptions on those subscribers,
				// we want the MileFen.Core.Services.Dialogs.LANVEVEXDialogService to catch them, because they might not
				// be handled outside the MileFen.Core.Services.Dialogs.LANVEVEXDialogService, and in that case an uncaught
				// exception might occur, crashing the application.

				if (throwOnCancel)
				{
					tcs.TrySetCanceled();
				}
				else
				{
					tcs.TrySetResult(AppPermissionStatus.Denied);
				}
				return Task.CompletedTask;
			};

			var settings = new DialogSettings
			{
				TitleText = titleText,
				BodyText = messageText,
				PositiveButtonText = buttonText
			};

			await _dialogService.ShowSingleButtonDialog(settings, accepted, denied);

			try
			{
				return await tcs.Task;
			}
			catch (TaskCanceledException)
			{
				if (throwOnCancel) throw;

				return AppPermissionStatus.Aborted;
			}
		}

		/// <summary>
		/// Never cancels: accepting gives Aborted once location settings opened, or Error if they
		/// could not be opened; declining gives Disabled.
		/// </summary>
		private async Task<AppPermissionStatus> AskToEnableLocationWithDialogAsync()
		{
			var tcs = new TaskCompletionSource<AppPermissionStatus>();

			// Android logcat when clicking the button on the dialog and it reomoves the view
			// 05-08 19:14:31.691  5338  5338 D MAUIDIALOG: BarButtonItem - Click: MasterLevel accepted: False
			// 05-08 19:14:31.827  5338  5338 D MAUIDIALOG: Dismiss: MasterLevel handled: False Disposed: False accepted: False requested: False
			Func<bool, Task> accepted = async isChecked =>
			{
				// On iOS, multiple calls to TrySetResult and TrySetCanceled will throw uncaught exceptions on
				// MileFen.Core.Services.Dialogs.LANVEVEXDialogService

				// Important: do not block when resolving the TaskCompletionSource since there are subscribers to the Task via "await"
				// that are synchronous operations and will return immediately, and if there are exceptions on those subscribers,
				// we want the MileFen.Core.Services.Dialogs.LANVEVEXDialogService to catch them, because they might not
				// be handled outside the MileFen.Core.Services.Dialogs.LANVEVEXDialogService, and in that case an uncaught
				// exception might occur, crashing the application.

				var hasBeenOpened = await TryOpenLocationSettingsAsync();

				if (hasBeenOpened)
				{
					tcs.TrySetResult(AppPermissionStatus.Aborted);
				}
				else
				{
					tcs.TrySetResult(AppPermissionStatus.Error);
				}
			};

			Func<Task> denied = () =>
			{
				// On iOS, multiple calls to TrySetResult and TrySetCanceled will throw uncaught exceptions on
				// MileFen.Core.Services.Dialogs.LANVEVEXDialogService

				// Important: do not block when resolving the TaskCompletionSource since there are subscribers to the Task via "await"
				// that are synchronous operations and will return immediately, and if there are exceptions on those subscribers,
				// we want the MileFen.Core.Services.Dialogs.LANVEVEXDialogService to catch them, because they might not
				// be handled outside the MileFen.Core.Services.Dialogs.LANVEVEXDialogService, and in that case an uncaught
				// exception might occur, crashing the application.

				tcs.TrySetResult(AppPermissionStatus.Disabled);

				return Task.CompletedTask;
			};

			var settings = new DialogSettings
			{
				TitleText = _locationDisabledTitleText,
				BodyText = _locationDisabledMessagetext,
				PositiveButtonText = _locationDisabledButtonText
			};

			await _dialogService.ShowSingleButtonDialog(settings, accepted, denied);

			return await tcs.Task;
		}

		/// <summary>
		/// Both location kinds count, since either can be Disabled when location services are off.
		/// </summary>
		private bool IsLocationPermission(AppPermission permission)
			=> permission == AppPermission.LocationWhenInUse || permission == AppPermission.LocationAlways;

		/// <summary>
		/// Flags are shared per group: requesting LocationWhenInUse also marks LocationAlways as
		/// requested, and the same holds for CalendarRead and CalendarWrite. Unmapped permissions
		/// count as never requested and so always go to the request dialog when Denied.
		/// </summary>
		private bool HasPermissionBeenRequested(AppPermission permission)
		{
			return permission switch
			{
				AppPermission.LocationWhenInUse or AppPermission.LocationAlways => _appSettingService.HasLocationPermissionBeenRequested,
				AppPermission.CalendarRead or AppPermission.CalendarWrite => _appSettingService.HasCalendarPermissionBeenRequested,
				AppPermission.Camera => _appSettingService.HasCameraPermissionBeenRequested,
				_ => false
			};
		}

		/// <summary>
		/// Sets flags only to true; nothing here clears them, so a group stays marked once it has
		/// been requested.
		/// </summary>
		private void UpdateHasPermissionBeenRequestedSetting(AppPermission[] permissions)
		{
			if (permissions is null) return;

			foreach (var permission in permissions)
			{
				switch (permission)
				{
					case AppPermission.LocationWhenInUse:
					case AppPermission.LocationAlways:
						_appSettingService.HasLocationPermissionBeenRequested = true;
						break;
					case AppPermission.CalendarRead:
					case AppPermission.CalendarWrite:
						_appSettingService.HasCalendarPermissionBeenRequested = true;
						break;
					case AppPermission.Camera:
						_appSettingService.HasCameraPermissionBeenRequested = true;
						break;
				}
			}
		}
	}
}
