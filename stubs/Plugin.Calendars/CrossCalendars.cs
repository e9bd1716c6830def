// Stands in for Plugin.Calendars (CrossCalendars, Plugin.Calendars.Abstractions): the phone's calendar store.
// A working replacement that keeps calendars and events in memory, so exported shifts can be read back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string Name { get; set; }
        public string ExternalID { get; set; }
        public string Color { get; set; }
        public string AccountName { get; set; }
        public bool CanEditCalendar { get; set; }
        public bool CanEditEvents { get; set; }

        public Calendar Copy() => (Calendar)MemberwiseClone();

        public override string ToString() => $"{Name} ({ExternalID})";
    }

    /// <summary>
    /// Plugin.Calendars' event also has an AllDay flag, but this one does not, so every event here
    /// is just the span from Start to End.
    /// </summary>
    public class CalendarEvent
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Location { get; set; }
        public string ExternalID { get; set; }

        public CalendarEvent Copy() => (CalendarEvent)MemberwiseClone();

        public override string ToString() => $"{Name} {Start:u} - {End:u}";
    }

    /// <summary>
    /// Plugin.Calendars' interface also has calls such as GetCalendarByIdAsync and
    /// AddOrUpdateCalendarAsync, but this one has only these six, so renaming or recoloring a
    /// calendar cannot be done through it.
    /// </summary>
    public interface ICalendars
    {
        Task<IList<Calendar>> GetCalendarsAsync();
        Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end);
        Task<Calendar> CreateCalendarAsync(string calendarName, string color = null);
        Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);
        Task<bool> DeleteCalendarAsync(Calendar calendar);
        Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent);
    }
}

namespace Plugin.Calendars
{
    /// <summary>Calendars and their events, held in memory for the life of the process.</summary>
    public class InMemoryCalendars : ICalendars
    {
        private readonly object _lock = new object();
        private readonly List<Calendar> _calendars = new List<Calendar>();
        private readonly Dictionary<string, List<CalendarEvent>> _events = new Dictionary<string, List<CalendarEvent>>();
        private int _nextId = 1;

        /// <summary>The name used for the account of calendars the app creates itself.</summary>
        public string LocalAccountName { get; set; } = "local";

        /// <summary>Removes every calendar and event (as on a fresh device).</summary>
        public void Clear()
        {
            lock (_lock)
            {
                _calendars.Clear();
                _events.Clear();
            }
        }

        /// <summary>Adds a calendar as another app or account would have it on the device.</summary>
        public Calendar AddDeviceCalendar(string name, string accountName, bool canEditEvents = true, string color = null)
        {
            lock (_lock)
            {
                var calendar = new Calendar
                {
                    Name = name,
                    AccountName = accountName,
                    Color = color,
                    CanEditCalendar = false,
                    CanEditEvents = canEditEvents,
                    ExternalID = NewId()
                };
                _calendars.Add(calendar);
                _events[calendar.ExternalID] = new List<CalendarEvent>();
                return calendar.Copy();
            }
        }

        private string NewId() => (_nextId++).ToString();

        private Calendar Find(Calendar calendar)
        {
            if (calendar == null) throw new ArgumentNullException(nameof(calendar));
            var stored = _calendars.FirstOrDefault(c => c.ExternalID == calendar.ExternalID);
            if (stored == null) throw new ArgumentException("Specified calendar does not exist on device", nameof(calendar));
            return stored;
        }

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            lock (_lock)
                return Task.FromResult<IList<Calendar>>(_calendars.Select(c => c.Copy()).ToList());
        }

        public Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end)
        {
            lock (_lock)
            {
                var stored = Find(calendar);
                IList<CalendarEvent> result = _events[stored.ExternalID]
                    .Where(e => e.Start < end && e.End > start || e.Start >= start && e.Start < end)
                    .OrderBy(e => e.Start)
                    .Select(e => e.Copy())
                    .ToList();
                return Task.FromResult(result);
            }
        }

        public Task<Calendar> CreateCalendarAsync(string calendarName, string color = null)
        {
            var calendar = new Calendar { Name = calendarName, Color = color };
            AddOrUpdateCalendar(calendar);
            return Task.FromResult(calendar);
        }

        private void AddOrUpdateCalendar(Calendar calendar)
        {
            if (calendar == null) throw new ArgumentNullException(nameof(calendar));
            if (string.IsNullOrEmpty(calendar.Name)) throw new ArgumentException("Calendar name is required", nameof(calendar));
            lock (_lock)
            {
                if (string.IsNullOrEmpty(calendar.ExternalID))
                {
                    calendar.ExternalID = NewId();
                    calendar.AccountName = LocalAccountName;
                    calendar.CanEditCalendar = true;
                    calendar.CanEditEvents = true;
                    _calendars.Add(calendar.Copy());
                    _events[calendar.ExternalID] = new List<CalendarEvent>();
                }
                else
                {
                    var stored = Find(calendar);
                    if (!stored.CanEditCalendar) throw new UnauthorizedAccessException($"Cannot edit calendar {stored.Name}");
                    stored.Name = calendar.Name;
                    stored.Color = calendar.Color;
                }
            }
        }

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            if (calendarEvent == null) throw new ArgumentNullException(nameof(calendarEvent));
            if (calendarEvent.End < calendarEvent.Start) throw new ArgumentException("End time may not precede start time", nameof(calendarEvent));
            lock (_lock)
            {
                var stored = Find(calendar);
                if (!stored.CanEditEvents) throw new UnauthorizedAccessException($"Cannot edit the events of calendar {stored.Name}");
                var events = _events[stored.ExternalID];
                var index = string.IsNullOrEmpty(calendarEvent.ExternalID) ? -1 : events.FindIndex(e => e.ExternalID == calendarEvent.ExternalID);
                if (index >= 0)
                {
                    events[index] = calendarEvent.Copy();
                }
                else
                {
                    if (!string.IsNullOrEmpty(calendarEvent.ExternalID))
                        throw new ArgumentException("Specified calendar event not found on device", nameof(calendarEvent));
                    calendarEvent.ExternalID = NewId();
                    events.Add(calendarEvent.Copy());
                }
            }
            return Task.CompletedTask;
        }

        public Task<bool> DeleteCalendarAsync(Calendar calendar)
        {
            lock (_lock)
            {
                var stored = _calendars.FirstOrDefault(c => c.ExternalID == calendar?.ExternalID);
                if (stored == null) return Task.FromResult(false);
                if (!stored.CanEditCalendar) throw new UnauthorizedAccessException($"Cannot delete calendar {stored.Name}");
                _calendars.Remove(stored);
                _events.Remove(stored.ExternalID);
                return Task.FromResult(true);
            }
        }

        public Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            lock (_lock)
            {
                var stored = Find(calendar);
                if (!stored.CanEditEvents) throw new UnauthorizedAccessException($"Cannot edit the events of calendar {stored.Name}");
                var removed = _events[stored.ExternalID].RemoveAll(e => e.ExternalID == calendarEvent?.ExternalID) > 0;
                return Task.FromResult(removed);
            }
        }
    }

    public static class CrossCalendars
    {
        public static InMemoryCalendars Device { get; } = new InMemoryCalendars();

        private static ICalendars _current;

        /// <summary>The device's calendars; the in-memory Device store unless a test puts its own in.</summary>
        public static ICalendars Current
        {
            get => _current ?? Device;
            set => _current = value;
        }
    }
}
