/*
 * Runs the second step of the schedule export modal. When the view appears, it loads the chosen
 * export period from temporary storage and the list of device calendars, and it preselects the
 * first checked calendar. On export, it either creates a new local calendar or resolves the
 * checked existing one. It then fetches shift events for the period and asks for confirmation with
 * the event count. Only after confirmation does it write the events, show a toast and close the
 * parent modal. ChosenExportPeriod, ExportCalendars and _shiftEventsToExport carry state between
 * these steps, and _dataLoaded stops the load from repeating.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Calendars.Abstractions;
using MileFen.Core.Common.Models;
using MileFen.Core.Colors;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.Code.Schedule.Common.ShiftsService;
using MeltaVo.Core.Messages;
using System.Drawing;
using MeltaVo.Core.Code.Common.Modals;
using System;
using MeltaVo.Core.Code.Schedule.ScheduleExport.CalendarService;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using RuntimePlatform = MeltaVo.Core.Code.Common.Services.DeviceInfo.RuntimePlatform;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Schedule.ScheduleExport;

public class ScheduleExportStepTwoModalSubViewModal : BaseMultiPageModalSubViewModel
{
    public static string AnalyticsComponentName => ScreenAnalytics.ScheduleExportStepTwo;

    private readonly IShiftsService _shiftsService;
    private readonly ICalendarService _calendarService;
    private readonly ITemporaryDataService _temporaryDataService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    private readonly IDeviceInfoService _deviceInfoService;
    private readonly IDialogService _dialogService;

    /// <summary>
    /// Set to true at the start of the load, before any data arrives, and never reset in this
    /// class, so every later appearance skips GatherInformation.
    /// </summary>
    private bool _dataLoaded;

    private MvxNotifyTask _loaderTask;

    /// <summary>
    /// Holds the events passed to OnGetEventsSuccess until the user confirms and DoExport writes
    /// them.
    /// </summary>
    private List<ShiftEvent> _shiftEventsToExport = new();
    
    /// <summary>
    /// Starts disabled and is enabled either when a fetched calendar is already checked or when the
    /// user taps a calendar.
    /// </summary>
    private bool _isExportButtonDisabled = true;
    private MvxObservableCollection<ExportCalendar> _exportCalendars = new();
    private ExportCalendar _selectedExportCalendar;

    private string _confirmDialogTitle => TextService.Format(Messages.Messages.schedule_export_modal_confirmdialog_title, TextType.Title);
    private string _confirmDialogBody => TextService.Format(Messages.Messages.schedule_export_modal_confirmdialog_body, TextType.Body);
    private string _confirmDialogButtonExport => TextService.Format(Messages.Messages.schedule_export_modal_confirmdialog_button_confirm_action, TextType.Action);
    private string _confirmDialogButtonCancel => TextService.Format(Messages.Messages.schedule_export_modal_confirmdialog_button_cancel_action, TextType.Action);

    private string _exportRecurringErrorText => TextService.Format(Messages.Messages.schedule_export_failed_recurringevents_label, TextType.Label);
    private string _exportErrorText => TextService.Format(Messages.Messages.schedule_export_failed_other_label, TextType.Label);

    /// <summary>
    /// Chooses the singular message only when NumberOfWeeks is exactly 1; for example, 3 weeks uses
    /// the multiple-weeks text with 3 filled in. A null period is not equal to 1, so it also takes
    /// the plural branch.
    /// </summary>
    private string _exportSuccesText
    {
        get
        {
            return
              ChosenExportPeriod?.NumberOfWeeks == 1 ?
              string.Format(TextService.Format(Messages.Messages.schedule_export_success_singleweek_label, TextType.Label), ChosenExportPeriod?.NumberOfWeeks) :
              string.Format(TextService.Format(Messages.Messages.schedule_export_success_multipleweeks_label, TextType.Label), ChosenExportPeriod?.NumberOfWeeks);
        }
    }

    public Color HeaderTitleTextColor => ColorSets.BrandColor;

    public Color HeaderButtonTintColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.BrandPrimary1, ColorSets.BrandColor);

    public string TitleText => TextService.Format(Messages.Messages.schedule_export_modal_title, TextType.Title);
    public string ButtonExportText => TextService.Format(Messages.Messages.schedule_export_modal_button_export_action, TextType.Action);

    public string ImageResourceClose => "basic_close";

    public MvxNotifyTask LoaderTask
    {
        get => _loaderTask;
        set => SetProperty(ref _loaderTask, value);

    }

    /// <summary>
    /// The setter raises a change notification on every assignment, even when the value is
    /// unchanged, unlike LoaderTask, which uses SetProperty.
    /// </summary>
    public bool IsExportButtonDisabled
    {
        get
        {
            return _isExportButtonDisabled;
        }

        set
        {
            _isExportButtonDisabled = value;
            RaisePropertyChanged(() => IsExportButtonDisabled);
        }
    }

    public MvxObservableCollection<ExportCalendar> ExportCalendars
    {
        get
        {
            return _exportCalendars;
        }

        set
        {
            _exportCalendars = value;
            RaisePropertyChanged(() => ExportCalendars);
        }
    }

    public ExportCalendar SelectedExportCalendar
    {
        get
        {
            return _selectedExportCalendar;
        }

        set
        {
            _selectedExportCalendar = value;
            RaisePropertyChanged(() => SelectedExportCalendar);
        }
    }

    /// <summary>
    /// Set by whoever opens this step, or loaded in GatherInformation from the
    /// "StorageKeyChosenExportPeriod" selection when still null.
    /// </summary>
    public ExportPeriod ChosenExportPeriod { get; set; }

    /// <summary>
    /// Each read of these properties builds a new command instance around the same handler.
    /// </summary>
    public IMvxAsyncCommand ExportCommand => new MvxAsyncCommand(ExecuteExportCommand);
    public IMvxAsyncCommand<object> ExportCalendarClickCommand => new MvxAsyncCommand<object>(ExecuteExportCalendarClickCommand);

    public ScheduleExportStepTwoModalSubViewModal(IShiftsService shiftsService, ICalendarService calendarService, ITemporaryDataService temporaryDataService, IServiceErrorHandlingService serviceErrorHandlingService, IDeviceInfoService deviceInfoService, IDialogService dialogService)
    {
        _shiftsService = shiftsService;
        _calendarService = calendarService;
        _temporaryDataService = temporaryDataService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
        _deviceInfoService = deviceInfoService;
        _dialogService = dialogService;
    }

    /// <summary>
    /// Android starts the load when the tab appears and iOS when the view is appearing, so each
    /// platform triggers it through exactly one of these two hooks. On any other platform, neither
    /// hook loads anything.
    /// </summary>
    public override void TabAppeared()
    {
        base.TabAppeared();
        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
        {
            // Fire-and-forget on the thread pool; the method returns before loading finishes.
            Task.Run(async () =>
            {
                await GatherInformation();
            });
        }
    }

    public override void ViewAppearing()
    {
        base.ViewAppearing();
        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
        {
            Task.Run(async () =>
            {
                await GatherInformation();
            });
        }
    }
    /// <summary>
    /// Only the selection and the button state are saved; the calendar list is refetched by
    /// GatherInformation because it is empty after a reload.
    /// </summary>
    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);
        SaveStateToBundle(bundle, nameof(SelectedExportCalendar), SelectedExportCalendar);
        SaveStateToBundle(bundle, nameof(IsExportButtonDisabled), IsExportButtonDisabled);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);
        // Nothing to restore when the bundle or its data is missing, so the defaults stay in
        // place.
        if (state?.Data == null)
            return;

        Task.Run(async () =>
        {
            await ReloadFromBundleAsync(state);
        });
    }

    private async Task ReloadFromBundleAsync(IMvxBundle state)
    {
        // Runs inside LoaderTask so the bound loader shows during the restore, and sets the
        // properties on the main thread because their setters notify bound views.
        LoaderTask = MvxNotifyTask.Create(async () =>
        {
            await InvokeOnMainThreadAsync(() =>
            {
                SelectedExportCalendar = ReloadFromBundle(state, nameof(SelectedExportCalendar), SelectedExportCalendar);
                IsExportButtonDisabled = ReloadFromBundle(state, nameof(IsExportButtonDisabled), IsExportButtonDisabled);
            }, true);
        });
        await LoaderTask.Task;
    }

    private async Task GatherInformation()
    {
        // Guards against loading twice, for example when the tab appears again after the first
        // load started.
        if (_dataLoaded)
        {
            return;
        }

        LoaderTask = MvxNotifyTask.Create(async () =>
        {
            _dataLoaded = true;
            if (ChosenExportPeriod == null)
            {
                ChosenExportPeriod = await _temporaryDataService?.LoadSelection<ExportPeriod>("StorageKeyChosenExportPeriod");
            }
            // When no period can be found, the modal is closed with an error toast; there is no
            // return here, so the calendar check below still runs.
            if (ChosenExportPeriod == null)
            {
                await PublishCloseParent(true);
                await AppToastService.ShowToastForGeneralError(ScheduleOverviewViewModel.AnalyticsComponentName);
            }

            // Fetches only into an empty list, so the calendars and check marks already shown are
            // kept.
            if (ExportCalendars.Count == 0)
            {
                await UpdateVisibleListOfExportCalendars();
            }

        });
        await LoaderTask.Task;
    }

    private async Task UpdateVisibleListOfExportCalendars()
    {
        List<ExportCalendar> exportCalendars = await _calendarService.GetExportCalendarsAsync();
        // A null result leaves the current list and selection untouched.
        if (exportCalendars != null)
        {
            await InvokeOnMainThreadAsync(() =>
            {
                // Replaces the whole collection, raising a change for ExportCalendars so views
                // rebind to the new items.
                ExportCalendars = new(exportCalendars);

                // Update Export button state to reflect which Export Calendar is chosen
                foreach (ExportCalendar exportCalendar in exportCalendars)
                {
                    // Only the first checked entry becomes the selection. If none is checked, the
                    // previous selection and button state stay as they were.
                    if (exportCalendar.IsChecked)
                    {
                        SelectedExportCalendar = exportCalendar;
                        IsExportButtonDisabled = false;
                        break;
                    }
                }
            }, true);
        }
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    /// <summary>
    /// Chooses the target calendar in the service first, then fetches events; the confirmation and
    /// the actual export continue in OnGetEventsSuccess and DoExport.
    /// </summary>
    private async Task ExecuteExportCommand()
    {
        SendAnalytics(AnalyticsEvents.event_tap_to_export_to_calendar);
        LoaderTask = MvxNotifyTask.Create(async () =>
        {
            if (ChosenExportPeriod == null || ExportCalendars == null)
            {
                await PublishCloseParent(true);
                await AppToastService.ShowToastForGeneralError(ScheduleOverviewViewModel.AnalyticsComponentName);
                return;
            }

            var _newCalendarCreated = false;

            // Enumerable.Reverse walks the list from the end without reordering it, so among
            // checked entries marked new, the last one in the list is created. The break stops
            // after one.
            foreach (var exportCalendar in ExportCalendars.Reverse())
            {
                if (exportCalendar.IsChecked && exportCalendar.IsNew)
                {
                    Calendar newCalendar = await _calendarService.CreateLocalCalendarAsync();
                    // If creation fails, a toast is shown and the list is refreshed, returning
                    // without fetching events; the modal stays open.
                    if (newCalendar == null)
                    {
                        await AppToastService.ShowToastForGeneralError(ScheduleOverviewViewModel.AnalyticsComponentName);
                        await UpdateVisibleListOfExportCalendars();
                        return;
                    }

                    await _calendarService.SetSelectedCalendarAsync(newCalendar);
                    _newCalendarCreated = true;
                    break;
                }
            }

            if (!_newCalendarCreated)
            {
                // Used only when no new calendar was created; it maps the checked list entries to
                // a device calendar.
                Calendar selectedCalendar = await _calendarService.GetSelectedCalendarFromListOfExportCalendarsAsync(ExportCalendars.ToList());
                if (selectedCalendar == null)
                {
                    await AppToastService.ShowToastForGeneralError(ScheduleOverviewViewModel.AnalyticsComponentName);
                    await UpdateVisibleListOfExportCalendars();
                    return;
                }
                await _calendarService.SetSelectedCalendarAsync(selectedCalendar);
            }

            // Events for the period's start and end dates are handed to one of the two callbacks
            // below.
            await _shiftsService.GetEvents(ChosenExportPeriod.StartDate, ChosenExportPeriod.EndDate, OnGetEventsSuccess, OnGetEventsFailure);
        });
        await LoaderTask.Task;
    }

    /// <summary>
    /// Stores the events for DoExport and shows their count in the dialog body; for example, 12
    /// events fill the body's format placeholder with 12.
    /// </summary>
    private async Task OnGetEventsSuccess(List<ShiftEvent> shiftEvents)
    {
        _shiftEventsToExport = shiftEvents;
        // The positive button runs DoExport, the negative button runs CancelExport, and closing
        // the dialog runs CloseExport.
        await _dialogService.ShowDoubleButtonDialog(
            new DialogSettings
            {
                TitleText = _confirmDialogTitle,
                BodyText = string.Format(_confirmDialogBody, shiftEvents?.Count),
                PositiveButtonText = _confirmDialogButtonExport,
                NegativeButtonText = _confirmDialogButtonCancel
            }, DoExport, CancelExport, CloseExport, false);
    }

    /// <summary>
    /// Reads back the calendar that ExecuteExportCommand stored in the service, since the dialog
    /// callbacks receive no calendar of their own.
    /// </summary>
    private async Task DoExport(bool ignore)
    {
        SendAnalytics(AnalyticsEvents.event_confirm_export_to_calendar);

        Calendar selectedCalendar = await _calendarService.GetSelectedCalendarAsync();

        // Missing calendar or events end the flow with an error toast and close the parent.
        if (selectedCalendar == null || _shiftEventsToExport == null)
        {
            await AppToastService.ShowToastForGeneralError(ScheduleOverviewViewModel.AnalyticsComponentName);
            await PublishCloseParent(true);
            return;
        }

        await _calendarService.SetSelectedCalendarAsync(selectedCalendar);
        ExportCalendarResultType result = await _calendarService.ExportShiftEventsToCalendarAsync(selectedCalendar, ChosenExportPeriod, _shiftEventsToExport);
        switch (result)
        {
            case ExportCalendarResultType.Success:
                SendAnalytics(AnalyticsEvents.event_export_to_calendar_success);
                await AppToastService.ShowToast(_exportSuccesText, ScheduleOverviewViewModel.AnalyticsComponentName);
                // Success closes the parent with false, while both failure cases below pass true.
                // A result matching none of the three cases shows nothing and leaves the modal
                // open.
                await PublishCloseParent(false);
                break;
            case ExportCalendarResultType.RecurringEvents:
                LogTrace.TaggedTrace(nameof(ScheduleExportStepTwoModalSubViewModal), result.ToString());
                await AppToastService.ShowToast(_exportRecurringErrorText, ScheduleOverviewViewModel.AnalyticsComponentName, ToastState.Error);
                await PublishCloseParent(true);
                break;
            case ExportCalendarResultType.Error:
                LogTrace.TaggedTrace(nameof(ScheduleExportStepTwoModalSubViewModal), result.ToString());
                await AppToastService.ShowToast(_exportErrorText, ScheduleOverviewViewModel.AnalyticsComponentName, ToastState.Error);
                await PublishCloseParent(true);
                break;
        }
    }

    /// <summary>
    /// Only records analytics; it does not close the parent, so the user stays on this step.
    /// </summary>
    private Task CancelExport(bool ignore)
    {
        SendAnalytics(AnalyticsEvents.event_cancel_export_to_calendar);
        return Task.CompletedTask;
    }

    private Task CloseExport()
    {
        return Task.CompletedTask;
    }


    /// <summary>
    /// Delegates the failed fetch to the shared error handler, tagged with the name "GetEvents".
    /// </summary>
    private async Task OnGetEventsFailure(ServiceStatus serviceStatus)
    {
        await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_shiftsService.GetEvents));
    }

    private Task ExecuteExportCalendarClickCommand(object calendar)
    {
        // The type pattern already rejects null and any non-ExportCalendar argument, so such taps
        // do nothing.
        if (calendar is not ExportCalendar exportCalendar || (exportCalendar == null))
        {
            return Task.CompletedTask;
        }
        SendAnalytics(AnalyticsEvents.event_select_calendar_for_export);
        // A calendar with an ExternalID changes the check marks, leaving exactly the matching
        // entries checked. One without an ExternalID leaves only that same entry checked.
        if (!string.IsNullOrEmpty(exportCalendar.ExternalID))
        {
            foreach (ExportCalendar cal in ExportCalendars)
            {
                // For example, tapping an entry with ExternalID "A" checks every entry whose
                // ExternalID is "A" and unchecks all others.
                cal.IsChecked = cal.ExternalID == exportCalendar.ExternalID;
            }
        }
        else
        {
            foreach (ExportCalendar cal in ExportCalendars)
            {
                // Without an ExternalID to compare, object identity is the only match, so other
                // entries that look equal are unchecked.
                cal.IsChecked = ReferenceEquals(cal, exportCalendar);
            }
        }
        // Writes the field directly, so no change notification is raised for
        // SelectedExportCalendar here, while the button state below does notify.
        _selectedExportCalendar = exportCalendar;
        IsExportButtonDisabled = false;

        return Task.CompletedTask;
    }
}
