/*
 * Connects the app's shift schedule to the device calendars through the CrossCalendars plugin,
 * taking the calendar name, colour and tag text from localized messages. Calendars are always read
 * through a private helper that keeps only calendars allowing event edits, sorted by name. The
 * user's chosen calendar is stored in user settings as its ExternalID and matched back against
 * that filtered list. Export runs in two steps: it first deletes tagged events within the period,
 * then adds each shift event. Each step stops at the first InvalidOperationException, which it
 * maps to RecurringEvents or Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.Common.Extensions;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Schedule.ScheduleExport.CalendarService
{
    public class CalendarService : ICalendarService
    {
        private const string _newCalendarId = "newcalendar";
        /// <summary>
        /// IsRecurringException looks for this text as a substring of the plugin's exception
        /// message, so a change in the plugin's wording would turn recurring-event failures into
        /// plain Error results.
        /// </summary>
        private const string _recurringEventExceptionMessage = "Editing recurring events is not supported";
        private const string _logTag = "CalendarService";

        private readonly ITextService _textService;
        private readonly IUserSettingService _userSettingService;

        /// <summary>
        /// These properties call the text service on every read, so callers always get its current
        /// output. Removal deletes only events whose Description contains this tag text.
        /// </summary>
        private string _calendarTag => _textService.Format(Messages.Messages.schedule_calendar_tag, TextType.Default);
        private string _localCalendarColor => _textService.Format(Messages.Messages.schedule_calendar_color, TextType.Default);
        public string LegacyLocalCalendarName => _textService.Format(Messages.Messages.schedule_calendar_name_legacy, TextType.Default);
        public string LocalCalendarName => _textService.Format(Messages.Messages.schedule_calendar_name, TextType.Default);
        public string NewCalendarOptionText => string.Format(_textService.Format(Messages.Messages.settingsschedule_export_newcalendar_option_action, TextType.Action), LocalCalendarName);
        public string NewCalendarId => _newCalendarId;

        public CalendarService(ITextService textService, IUserSettingService userSettingService)
        {
            _textService = textService;
            _userSettingService = userSettingService;
        }

        /// <summary>
        /// Returns null both when an editable calendar with the local name already exists and when
        /// the plugin throws InvalidOperationException, so a null result does not say which case
        /// happened.
        /// </summary>
        async Task<Calendar> ICalendarService.CreateLocalCalendarAsync()
        {
            // The name is read once, so the duplicate check and the creation use the same string.
            var localCalendarName = LocalCalendarName;
            var localCalendarColor = _localCalendarColor;

            var calendars = await GetCalendarsAsync();
            if (calendars != null && calendars.Any(x => x != null && x.Name == localCalendarName))
            {
                return null;
            }

            try
            {
                return await CrossCalendars.Current.CreateCalendarAsync(localCalendarName, localCalendarColor);
            }
            catch (InvalidOperationException io)
            {
                LogTrace.TaggedTrace(_logTag, "CreateLocalCalendar", io);
                return null;
            }
        }

        /// <summary>
        /// Only the current localized name is matched, so a calendar with the legacy name stays in
        /// place. Read-only calendars are never candidates because the helper filters them out.
        /// </summary>
        async Task ICalendarService.DeleteLocalCalendarAsync()
        {
            var localCalendarName = LocalCalendarName;

            var calendars = await GetCalendarsAsync();
            if (calendars != null && calendars.Any(x => x != null && x.Name == localCalendarName))
            {
                await CrossCalendars.Current.DeleteCalendarAsync(calendars.First(x => x.Name == localCalendarName));
            }
        }

        /// <summary>
        /// A null calendar means there is nothing to export and counts as Success. Removal runs
        /// before adding, so exporting the same period again does not duplicate events. Any removal
        /// result other than Success skips the adding step. Exceptions other than
        /// InvalidOperationException from either step end up in the catch below as Error.
        /// </summary>
        async Task<ExportCalendarResultType> ICalendarService.ExportShiftEventsToCalendarAsync(Calendar calendar, ExportPeriod exportPeriod, List<ShiftEvent> shiftEvents)
        {
            if (calendar == null)
            {
                return ExportCalendarResultType.Success;
            }

            try
            {
                var result = await RemoveShiftEventsFromCalendarAsync(calendar, exportPeriod);
                if (result == ExportCalendarResultType.Success)
                {
                    return await AddShiftElementsToCalendarAsync(calendar, shiftEvents);
                }

                return result;
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace(_logTag, "ExportWeekToCalendar", ex);
                return ExportCalendarResultType.Error;
            }
        }

        async Task<List<Calendar>> ICalendarService.GetCalendarsAsync()
        {
            return await GetCalendarsAsync();
        }

        /// <summary>
        /// Only the first checked entry counts. Its ExternalID is matched against the editable
        /// calendars, and the result is null when nothing is checked, the ID is empty or no
        /// calendar matches. A checked placeholder with ID ToBeCreated yields null unless a plugin
        /// calendar carries that same ID.
        /// </summary>
        async Task<Calendar> ICalendarService.GetSelectedCalendarFromListOfExportCalendarsAsync(List<ExportCalendar> exportCalendars)
        {
            if (exportCalendars == null)
            {
                return null;
            }
            Calendar result = null;
            string externalId = null;

            foreach (var exportCalendar in exportCalendars)
            {
                if (exportCalendar.IsChecked)
                {
                    externalId = exportCalendar.ExternalID;
                    break;
                }
            }

            if (string.IsNullOrEmpty(externalId))
            {
                return null;
            }

            var calendars = await GetCalendarsAsync();
            if (calendars != null && calendars.Any())
            {
                result = calendars.FirstOrDefault(x => x.ExternalID == externalId);
            }

            return result;
        }

        async Task<Calendar> ICalendarService.GetSelectedCalendarAsync()
        {
            return await GetSelectedCalendarAsync();
        }

        async Task ICalendarService.SetSelectedCalendarAsync(Calendar calendar)
        {
            // A null or empty ID returns early and leaves the stored selection as it was, so this
            // call cannot clear a selection.
            if (calendar == null || string.IsNullOrEmpty(calendar?.ExternalID))
            {
                return;
            }

            await _userSettingService.SetAsync(UserSettings.SelectedCalendar, calendar.ExternalID);
        }

        /// <summary>
        /// Builds the picker list in three parts: the editable calendars, an optional create-new
        /// placeholder, and a check mark on the stored selection. When the plugin returns null, the
        /// list comes back empty without a placeholder.
        /// </summary>
        async Task<List<ExportCalendar>> ICalendarService.GetExportCalendarsAsync()
        {
            var result = new List<ExportCalendar>();
            var availableCalendars = await GetCalendarsAsync();
            var selectedCalendar = await GetSelectedCalendarAsync();

            if (availableCalendars == null)
            {
                return result;
            }

            foreach (var calendar in availableCalendars)
            {
                result.Add(calendar.ToExportCalendar());
            }

            // Only offer to create a new calendar if there is no local-only calendar yet
            if (!availableCalendars.Any(x => x.Name == LocalCalendarName) && !availableCalendars.Any(x => x.Name == LegacyLocalCalendarName))
            {
                // IsNew marks the placeholder as not yet an actual calendar. Its ExternalID is a
                // fixed marker rather than a plugin ID.
                result.Add(new ExportCalendar
                {
                    ExternalID = "ToBeCreated",
                    IsNew = true,
                    Name = NewCalendarOptionText
                });
            }

            if (selectedCalendar != null)
            {
                // Only do the following, if any calendar is being selected
                foreach (var exportCalendar in result)
                {
                    if (exportCalendar.ExternalID == selectedCalendar.ExternalID)
                    {
                        exportCalendar.IsChecked = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The plugin's null result is passed through, while a non-null result with no editable
        /// calendars becomes an empty list. Both callers treat null and empty as "no calendars".
        /// </summary>
        private async Task<List<Calendar>> GetCalendarsAsync()
        {
            var calendars = await CrossCalendars.Current.GetCalendarsAsync();
            if (calendars == null)
            {
                return null;
            }

            return calendars.Where(x => x.CanEditEvents).OrderBy(item => item.Name).ToList();
        }

        /// <summary>
        /// Returns null when there are no editable calendars or the stored ID matches none of them.
        /// For example, a stored calendar that was deleted or became read-only is no longer found.
        /// </summary>
        private async Task<Calendar> GetSelectedCalendarAsync()
        {
            Calendar result = null;
            var calendars = await GetCalendarsAsync();
            if (calendars != null && calendars.Any())
            {
                var calendarId = await _userSettingService.GetAsync(UserSettings.SelectedCalendar);
                result = calendars.FirstOrDefault(x => x.ExternalID == calendarId);
            }

            return result;
        }

        // Gets all known shift events in the same period from the calendar and deletes them
        private async Task<ExportCalendarResultType> RemoveShiftEventsFromCalendarAsync(Calendar calendar, ExportPeriod exportPeriod)
        {
            // Only events the plugin returns for the export period are considered, so tagged
            // entries outside it stay untouched. EndDate is the period's last day at midnight, so
            // the search runs to the end of that day.
            var calendarEvents = await CrossCalendars.Current.GetEventsAsync(calendar, exportPeriod.StartDate, exportPeriod.EndDate.AddDays(1));
            // With no events in the period there is nothing to delete, and the tag is not read at
            // all.
            if (calendarEvents == null ||
                calendarEvents.Count == 0)
            {
                return ExportCalendarResultType.Success;
            }

            // Null events and events without a description are dropped before the tag check.
            calendarEvents = calendarEvents.Where(x => x != null &&
                                                       !string.IsNullOrEmpty(x.Description) &&
                                                        x.Description.Contains(_calendarTag))
                                                        .ToList();
            // Deletion stops at the first failure. Events deleted before it stay deleted, and
            // adding is skipped.
            foreach (var calendarEvent in calendarEvents)
            {
                try
                {
                    await CrossCalendars.Current.DeleteEventAsync(calendar, calendarEvent);
                }
                catch (InvalidOperationException ex)
                {
                    if (IsRecurringException(ex))
                    {
                        return ExportCalendarResultType.RecurringEvents;
                    }
                    else
                    {
                        LogTrace.TaggedTrace(_logTag, "RemoveWeekFromCalendar", ex);
                        return ExportCalendarResultType.Error;
                    }
                }
            }

            return ExportCalendarResultType.Success;
        }

        private async Task<ExportCalendarResultType> AddShiftElementsToCalendarAsync(Calendar calendar, List<ShiftEvent> shiftEvents)
        {
            // Events are added one by one and the loop stops at the first
            // InvalidOperationException. Events added before the failure remain in the calendar.
            // Other exception types propagate to the export method's catch-all.
            foreach (var shiftEvent in shiftEvents)
            {
                try
                {
                    await AddCalendarEventAsync(calendar, shiftEvent);
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    if (IsRecurringException(invalidOperationException))
                    {
                        return ExportCalendarResultType.RecurringEvents;
                    }
                    else
                    {
                        LogTrace.TaggedTrace(_logTag, "AddWeekToCalendar", invalidOperationException);
                        return ExportCalendarResultType.Error;
                    }
                }
            }

            return ExportCalendarResultType.Success;
        }

        private bool IsRecurringException(InvalidOperationException e)
        {
            return e.Message.Contains(_recurringEventExceptionMessage);
        }

        private async Task AddCalendarEventAsync(Calendar calendar, ShiftEvent shiftEvent)
        {
            // A new CalendarEvent object is built for each shift. Description is copied as is, and
            // later removal finds events only by the tag inside Description.
            CalendarEvent calendarEvent = new CalendarEvent
            {
                Name = shiftEvent.Name,
                Start = shiftEvent.StartDate,
                End = shiftEvent.EndDate,
                Location = shiftEvent.Location,
                Description = shiftEvent.Description
            };
            await CrossCalendars.Current.AddOrUpdateEventAsync(calendar, calendarEvent);
        }
    }
}
