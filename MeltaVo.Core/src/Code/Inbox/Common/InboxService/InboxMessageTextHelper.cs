/*
 * Builds the displayed title, body and action text of an inbox message from localized templates
 * and the message's parameters. The static constructor resolves ITextService and caches the range
 * connector texts once. AddTextsToInboxMessage then replaces the title and body of non-auditable
 * messages with type-based templates and fills the body placeholders through a per-type helper.
 * Each helper reads date strings from the parameters, tries the layout with seconds first and
 * falls back to one without, and formats the dates in the culture from
 * DateTimeExtensions.CreateCultureInfo. The action text is set for every non-null message.
 */
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using System.Globalization;

namespace MeltaVo.Core.Code.Inbox.Common.InboxService;

public static class InboxMessageTextHelper
{
    /// <summary>
    /// These are the two accepted parameter date layouts; the one with seconds is tried first, and
    /// the other is used only when that attempt yields DateTime.MinValue.
    /// </summary>
    private const string creationDateJsonFormat = "yyyy-MM-dd HH:mm:ss";
    private const string creationDateJsonFormatNoSeconds = "yyyy-MM-dd HH:mm";

    /// <summary>
    /// Display layouts with day, month name and year; the second one adds hours and minutes.
    /// </summary>
    private const string messageBodyDateFormat = "d MMMM yyyy";
    private const string messageBodyDateTimeFormat = "d MMMM yyyy HH:mm";

    /// <summary>
    /// Filled once in the static constructor and reused for every message, so they keep the text
    /// returned at first use.
    /// </summary>
    private static readonly string _toText;
    private static readonly string _fromToText;
    private static readonly ITextService _textService;

    /// <summary>
    /// Runs on first use of the class, so DependencyUtils must be able to resolve ITextService by
    /// then; an exception here leaves the type unusable.
    /// </summary>
    static InboxMessageTextHelper()
    {
        _textService = DependencyUtils.Resolve<ITextService>();
        _toText = _textService.Format(Messages.Messages.date_to, TextType.Default);
        _fromToText = _textService.Format(Messages.Messages.date_fromto, TextType.Default);
    }

    public static void AddTextsToInboxMessage(InboxMessage inboxMessage)
    {
        if (inboxMessage is null) return;

        var currentCulture = DateTimeExtensions.CreateCultureInfo();

        // Auditable messages keep the title and body they arrived with, and only the action text
        // below is set for them.
        if (!inboxMessage.IsAuditable)
        {
            // Override title
            inboxMessage.Title = GetBaseTitleTextFromMessageType(inboxMessage.MessageType);
            // The title is replaced first; the body becomes a template whose placeholders the
            // switch fills.
            inboxMessage.Body = GetBaseBodyTextFromMessage(inboxMessage);

            // Only these types get placeholders filled; ScheduleStartTimeChanged,
            // ScheduleEndTimeChanged and every other type keep the base body as it is.
            switch (inboxMessage.MessageType)
            {
                case InboxMessageType.AvailabilityApproved:
                    AddBodyTextForAvailabilityMessage(inboxMessage, currentCulture);
                    break;
                case InboxMessageType.NewSchedule:
                case InboxMessageType.ScheduleChanged:
                    AddBodyTextForScheduleMessage(inboxMessage, currentCulture);
                    break;
                case InboxMessageType.GoLastMinuteJobAvailable:
                    AddBodyTextForLastMinuteJobAvailableMessage(inboxMessage, currentCulture);
                    break;
                case InboxMessageType.GoJobRequestApproved:
                case InboxMessageType.GoJobRequestRejected:
                case InboxMessageType.GoJobRequestRejectedByUser:
                    AddBodyTextForGoRequestMessage(inboxMessage, currentCulture);
                    break;
                default:
                    break;
            }
        }

        inboxMessage.NavigateText = GetActionTextFromMessageType(inboxMessage);
    }

    private static void AddBodyTextForAvailabilityMessage(InboxMessage availabilityMessage, CultureInfo currentCulture)
    {
        // A missing start date leaves startDateString null, and a missing end date selects the
        // single-date body below.
        availabilityMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterStartDate, out var startDateString);
        var hasEndDate = availabilityMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterEndDate, out var endDateString);

        var messageDateFormat = creationDateJsonFormat;
        // If parsing with seconds gives MinValue, both start and end are parsed with the shorter
        // layout; the end date never gets its own check.
        if (startDateString.Convert(messageDateFormat) == DateTime.MinValue)
        {
            messageDateFormat = creationDateJsonFormatNoSeconds;
        }

        var selectedStartDate = startDateString.Convert(messageDateFormat);
        var startDateTimeFormatted = selectedStartDate.Convert(GetMessageDateFormat(selectedStartDate), currentCulture);

        if (hasEndDate)
        {
            var selectedEndDate = hasEndDate ? endDateString.Convert(messageDateFormat) : DateTime.Now;
            string endDateTimeFormatted = selectedEndDate.Convert(GetMessageDateFormat(selectedEndDate), currentCulture);

            // The template's single placeholder takes "start to end", each part showing its time
            // unless it falls exactly on midnight.
            availabilityMessage.Body = string.Format(availabilityMessage.Body, $"{startDateTimeFormatted} {_toText} {endDateTimeFormatted}");
        }
        else
        {
            availabilityMessage.Body = string.Format(availabilityMessage.Body, startDateTimeFormatted);
        }
    }

    /// <summary>
    /// Picks the date-only layout when hour and minute are both zero and the layout with time
    /// otherwise. For example, 09:15 is shown, 00:00 is dropped, and 00:00:30 also shows the date
    /// only because seconds are not checked.
    /// </summary>
    private static string GetMessageDateFormat(DateTime date)
    {
        return (date.Hour == 0 && date.Minute == 0) ? messageBodyDateFormat : messageBodyDateTimeFormat;
    }

    private static void AddBodyTextForScheduleMessage(InboxMessage scheduleMessage, CultureInfo currentCulture)
    {
        scheduleMessage.Body = GetBodyTextForScheduleMessageFromParameters(scheduleMessage.Parameters, scheduleMessage.Body,
            currentCulture, InboxMessageParameterKeys.ParameterStartDate, InboxMessageParameterKeys.ParameterEndDate);
    }

    private static string GetBodyTextForScheduleMessageFromParameters(Dictionary<string, string>? parameters, string baseBodymessage,
        CultureInfo currentCulture, string startDateKey, string endDateKey)
    {
        parameters.TryGetValue(startDateKey, out var messageParameterStartDate);

        var hasEndDate = parameters.TryGetValue(endDateKey, out var messageParameterEndDate);

        // Unlike the availability text, schedule dates are always shown without time and joined by
        // the from-to text; with no end date, only the start date appears.
        var messageDateFormat = creationDateJsonFormat;
        if (messageParameterStartDate.Convert(messageDateFormat) == DateTime.MinValue)
        {
            messageDateFormat = creationDateJsonFormatNoSeconds;
        }

        DateTime selectedStartDate = messageParameterStartDate.Convert(messageDateFormat);
        DateTime selectedEndDate = hasEndDate ? messageParameterEndDate.Convert(messageDateFormat) : DateTime.Now;
        string startDateFormattedString = selectedStartDate.Convert(messageBodyDateFormat, currentCulture);
        string endDateFormattedString = selectedEndDate.Convert(messageBodyDateFormat, currentCulture);

        string dateStringToDisplayInBody = hasEndDate ? $"{startDateFormattedString} {_fromToText} {endDateFormattedString}" : startDateFormattedString;
        // The base body must hold a {0} placeholder for the date text.
        return string.Format(baseBodymessage, dateStringToDisplayInBody);
    }

    private static void AddBodyTextForLastMinuteJobAvailableMessage(InboxMessage lastMinuteJobAvailableMessage, CultureInfo currentCulture)
    {
        lastMinuteJobAvailableMessage.Body = GetBodyTextForLastMinuteJobAvailableMessageFromParameters(lastMinuteJobAvailableMessage.Parameters, lastMinuteJobAvailableMessage.Body,
            currentCulture,
            InboxMessageParameterKeys.ParameterStartDate, InboxMessageParameterKeys.ParameterEndDate, InboxMessageParameterKeys.ParameterStartTime,
            InboxMessageParameterKeys.ParameterEndTime, InboxMessageParameterKeys.ParameterLocation);
    }

    private static string GetBodyTextForLastMinuteJobAvailableMessageFromParameters(Dictionary<string, string>? parameters, string baseBodymessage, CultureInfo currentCulture,
        string startDateKey, string endDateKey, string startTimeKey, string endTimeKey, string locationKey)
    {
        parameters.TryGetValue(locationKey, out var locationParameter);

        parameters.TryGetValue(startDateKey, out var startDateParameter);

        var hasEndDate = parameters.TryGetValue(endDateKey, out var endDateParameter);

        parameters.TryGetValue(startTimeKey, out var startTimeParameter);
        parameters.TryGetValue(endTimeKey, out var endTimeParameter);

        var dateFormat = creationDateJsonFormat;
        if (startDateParameter.Convert(dateFormat) == DateTime.MinValue)
        {
            dateFormat = creationDateJsonFormatNoSeconds;
        }

        DateTime startDate = startDateParameter.Convert(dateFormat);
        DateTime endDate = hasEndDate ? endDateParameter.Convert(dateFormat) : DateTime.Now;
        string startDateFormattedString = startDate.Convert(messageBodyDateFormat, currentCulture);
        string endDateFormattedString = endDate.Convert(messageBodyDateFormat, currentCulture);

        // The period template depends on the end date. With one, it takes the start and end dates.
        // Without one, it takes the start date plus the start and end time parameters as given,
        // unparsed.
        string formattedDateLocationText = hasEndDate ? _textService.Format(Messages.Messages.message_go_period_withenddate, TextType.Default) : _textService.Format(Messages.Messages.message_go_period_withoutenddate, TextType.Default);
        formattedDateLocationText = hasEndDate ? string.Format(formattedDateLocationText, startDateFormattedString, endDateFormattedString) : string.Format(formattedDateLocationText, startDateFormattedString, startTimeParameter, endTimeParameter);

        // The template takes the location as {0} and the period text as {1}; a missing location is
        // formatted as an empty string.
        return string.Format(baseBodymessage, locationParameter, formattedDateLocationText);
    }

    private static void AddBodyTextForGoRequestMessage(InboxMessage goRequestMessage, CultureInfo culture)
    {
        goRequestMessage.Body = GetBodyTextForGoRequestMessageFromParameters(goRequestMessage.Parameters, goRequestMessage.Body,
            culture, InboxMessageParameterKeys.ParameterLocation, InboxMessageParameterKeys.ParameterStartDate);
    }

    private static string GetBodyTextForGoRequestMessageFromParameters(Dictionary<string, string>? parameters, string baseBodymessage,
        CultureInfo currentCulture, string locationKey, string startDateKey)
    {
        parameters.TryGetValue(locationKey, out var locationParameter);

        parameters.TryGetValue(startDateKey, out var startDateParameter);

        var dateFormat = creationDateJsonFormat;
        if (startDateParameter.Convert(dateFormat) == DateTime.MinValue)
        {
            dateFormat = creationDateJsonFormatNoSeconds;
        }

        DateTime startDate = startDateParameter.Convert(dateFormat);
        string startDateFormattedString = startDate.Convert(messageBodyDateFormat, currentCulture);

        // Body placeholders are {0} for the location and {1} for the start date, which is shown
        // without time.
        return string.Format(baseBodymessage, locationParameter, startDateFormattedString);
    }

    #region Get title and body

    private static string GetBaseBodyTextFromMessage(InboxMessage inboxMessage)
    {
        var bodyFromMessageType = inboxMessage.MessageType.GetBodyTextFromMessageType(_textService, TextType.Body);
        // When the text service returns nothing, or returns exactly the body key MessageUtils
        // gives for the type, the message's existing body is kept as the template.
        if (string.IsNullOrEmpty(bodyFromMessageType) || MessageUtils.GetBodyKey(inboxMessage.MessageType) == bodyFromMessageType)
        {
            bodyFromMessageType = inboxMessage.Body;
        }

        return bodyFromMessageType;
    }

    private static string GetBaseTitleTextFromMessageType(InboxMessageType messageType) => GetBaseTitleText(messageType);

    private static string GetBaseTitleText(InboxMessageType messageType)
    {
        return messageType.GetTitleTextFromMessageType(_textService, TextType.Title);
    }

    #endregion

    #region Action

    private static string GetActionTextFromMessageType(InboxMessage inboxMessage)
    {
        string actionTextFromMessageType = inboxMessage.MessageType.GetActionTextFromMessageType(_textService, TextType.Action);
        // For Phone actions with a phone parameter present, the phone value replaces the type's
        // action text; in every other case, the type's action text is used.
        if (inboxMessage.ActionType == InboxMessageActionType.Phone && inboxMessage.Parameters.ContainsKey(InboxMessageParameterKeys.ParameterPhone))
        {
            return inboxMessage.Parameters.GetValueOrDefault(InboxMessageParameterKeys.ParameterPhone, actionTextFromMessageType);
        }

        return actionTextFromMessageType;
    }

    #endregion
}
