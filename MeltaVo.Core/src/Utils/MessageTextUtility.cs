/*
 * Fills in localized title, body and action texts for inbox messages, home messages and push
 * notifications. Each entry point gets a base template from MessageUtils through the text service.
 * When that lookup is empty or returns the body key itself, it falls back to the body the message
 * already carries. For certain message types it then fills the template's placeholders with date
 * texts, built either from the message's parameter dictionary or from a semicolon-separated
 * parameter string. The text service and the "to" and "from-to" connector texts are cached in
 * static fields on first successful use, and dates are rendered with the culture from
 * DateTimeExtensions.CreateCultureInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Model.Messages.Home;

namespace MeltaVo.Core.Utils
{

    public static class MessageTextUtility
    {
        /// <summary>
        /// Parse formats for incoming date parameters: the variant with seconds is tried first, and
        /// the one without seconds is the fallback when the first parse gives DateTime.MinValue.
        /// </summary>
        private const string creationDateJsonFormat = "yyyy-MM-dd HH:mm:ss";
        private const string creationDateJsonFormatNoSeconds = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// Display formats: date only, or date with hours and minutes; GetMessageDateFormat picks
        /// between them by whether the time is midnight.
        /// </summary>
        private const string messageBodyDateFormat = "d MMMM yyyy";
        private const string messageBodyDateTimeFormat = "d MMMM yyyy HH:mm";
        /// <summary>
        /// Connector texts cached by ToText and FromToText; because the cache test is
        /// IsNullOrEmpty, a null result (no text service yet) is looked up again on the next
        /// access.
        /// </summary>
        private static string _toText;
        private static string _fromToText;

        private static ITextService _textService;
        /// <summary>
        /// Resolved from the dependency container on first access and kept; while resolution yields
        /// null, every access resolves again, and callers use ?. so a missing service produces null
        /// texts instead of an exception.
        /// </summary>
        private static ITextService TextService
        {
            get
            {
                if(_textService == null)
                {
                    _textService = DependencyUtils.Resolve<ITextService>();
                }
                return _textService;
            }
        }
        /// <summary>
        /// Connector placed between two dates in availability texts, giving "startText ToText
        /// endText".
        /// </summary>
        private static string ToText
        {
            get
            {
                if(string.IsNullOrEmpty(_toText))
                {
                    _toText = TextService?.Format(Messages.Messages.date_to,TextType.Default);
                }
                return _toText;
            }

        }
        /// <summary>
        /// Connector used between the start and end date in schedule and roster texts.
        /// </summary>
        private static string FromToText
        {
            get
            {
                if(string.IsNullOrEmpty(_fromToText))
                {
                    _fromToText = TextService?.Format(Messages.Messages.date_fromto,TextType.Default);
                }
                return _fromToText;
            }
        }
        /// <summary>
        /// A null message is ignored. Auditable messages keep their title and body untouched and
        /// only receive the navigate text. All other messages get the localized title and base body
        /// first, because the type-specific helpers format whatever is already in Body.
        /// </summary>
        public static void AddTextsToInboxMessage(InboxMessage inboxMessage)
        {
            if(inboxMessage == null)
            {
                return;
            }

            var currentCulture = DateTimeExtensions.CreateCultureInfo();

            if(!inboxMessage.IsAuditable)
            {
                inboxMessage.Title = GetBaseTitleTextFromMessageType(inboxMessage.MessageType);
                inboxMessage.Body = GetBaseBodyTextFromMessage(inboxMessage);

                // Types not listed keep the base body as it is, with any placeholders left
                // unfilled.
                switch(inboxMessage.MessageType)
                {
                    case InboxMessageType.AvailabilityApproved:
                        AddBodyTextForAvailabilityMessage(inboxMessage,currentCulture);
                        break;
                    case InboxMessageType.NewSchedule:
                    case InboxMessageType.ScheduleChanged:
                        AddBodyTextForScheduleMessage(inboxMessage,currentCulture);
                        break;
                    case InboxMessageType.GoLastMinuteJobAvailable:
                        AddBodyTextForLastMinuteJobAvailableMessage(inboxMessage,currentCulture);
                        break;
                    case InboxMessageType.GoJobRequestApproved:
                    case InboxMessageType.GoJobRequestRejected:
                    case InboxMessageType.GoJobRequestRejectedByUser:
                        AddBodyTextForGoRequestMessage(inboxMessage, currentCulture);
                        break;
                }
            }
            // Set for every non-null message, auditable or not.
            inboxMessage.NavigateText = GetActionTextFromMessageType(inboxMessage.MessageType);
        }
        /// <summary>
        /// Expects a non-null message, since its MessageType is read straight away. Unlike the
        /// inbox variant, there is no auditable check: title, body, hide text and action text are
        /// always overwritten before the type-specific formatting runs on the new body.
        /// </summary>
        public static void AddTextsToHomeMessage(HomeMessage homeMessage)
        {

            var currentCulture = DateTimeExtensions.CreateCultureInfo();
            var body = GetBaseBodyTextFromMessage(homeMessage);
            var title = GetBaseTitleTextFromMessageType(homeMessage.MessageType);
            // Hide text uses the Action text style and is null when no text service is available.
            var hideText = TextService?.Format(Messages.Messages.home_hidemessage_text,TextType.Action);
            var actionText = GetActionTextFromMessageType(homeMessage.MessageType);

            homeMessage.Title = title;
            homeMessage.Body = body;
            homeMessage.HideText = hideText;
            homeMessage.ActionText = actionText;

            switch(homeMessage.MessageType)
            {
                case HomeMessageType.GoJobRequestApproved:
                case HomeMessageType.GoJobRequestRejected:
                case HomeMessageType.GoJobRequestRejectedByUser:
                    AddBodyTextForGoRequestMessage(homeMessage,currentCulture);
                    break;
                case HomeMessageType.GoLastMinuteJobAvailable:
                    AddBodyForLastMinuteJobAvailableMessage(homeMessage,currentCulture);
                    break;
            }
        }

        /// <summary>
        /// Returns a notification message text with formatted content from a message type
        /// The base body text should be without formatted text - placeholders {0},{1}
        /// </summary>
        /// <param name="baseBodyText">Base body text.</param>
        /// <param name="actionId">Action identifier.</param>
        /// <param name="parameterString">Parameter string.</param>
        /// <returns>The body text for notification.</returns>
        public static string GetBodyTextForNotification(string baseBodyText,string actionId,string parameterString)
        {
            // FreeMessage is passed as the fallback value for an actionId that does not map to a
            // NotificationMessageType.
            var messageType = actionId.ToEnum(NotificationMessageType.FreeMessage);

            var body = GetBaseBodyTextFromNotificationType(baseBodyText,messageType);

            var currentCulture = DateTimeExtensions.CreateCultureInfo();

            // Without parameters the base body is returned with its placeholders unfilled.
            if(string.IsNullOrEmpty(parameterString))
            {
                return body;
            }

            var replaceTextList = new List<string>();
            string[] parametersFromString = null;

            // Each handled type splits the parameter string on ';' and returns the unformatted
            // body when there are too few parts. Example: StudentRequestApproved with
            // "Loc;date;time" gives 3 parts, so {0} becomes "Loc" and {1} becomes the date text
            // from GetDateTextForStudentNotification.
            switch(messageType)
            {

                case NotificationMessageType.EmployeeNewRosterReady:
                case NotificationMessageType.EmployeeRosterChanged:
                    parametersFromString = parameterString.Split(';');
                    if(parametersFromString == null || parametersFromString.Length < 1)
                    {
                        return body;
                    }
                    var rosterText = GetDateTextForRosterNotification(parametersFromString,currentCulture);
                    replaceTextList.Add(rosterText);

                    break;

                // The parts are one date or a start and end date;
                // GetDateTextForAvailDeviatedNotAvailableApprovedNotification joins them with
                // ToText.
                case NotificationMessageType.AvailDeviatedNotAvailableApproved:

                    parametersFromString = parameterString.Split(';');
                    if(parametersFromString == null || parametersFromString.Length < 1)
                    {
                        return body;
                    }
                    var availDeviatedNotAvailableApprovedText = GetDateTextForAvailDeviatedNotAvailableApprovedNotification(parametersFromString,currentCulture);
                    replaceTextList.Add(availDeviatedNotAvailableApprovedText);
                    break;

                // Needs at least five parts: part 0 is used directly as {0}, and the remaining
                // parts feed the period text. Only 5 or 6 parts give a non-empty period text;
                // other counts give an empty string for {1}.
                case NotificationMessageType.StudentLastMinuteJob:
                    parametersFromString = parameterString.Split(';');
                    if(parametersFromString == null || parametersFromString.Length < 5)
                    {
                        return body;
                    }
                    replaceTextList.Add(parametersFromString[0]);
                    var goLastMinuteText = GetDateTextForStudentLastMinuteNotification(parametersFromString,currentCulture);
                    replaceTextList.Add(goLastMinuteText);
                    break;

                case NotificationMessageType.StudentRequestApproved:
                case NotificationMessageType.StudentRequestRejected:
                    parametersFromString = parameterString.Split(';');
                    if(parametersFromString == null || parametersFromString.Length < 3)
                    {
                        return body;
                    }
                    replaceTextList.Add(parametersFromString[0]);
                    var goDatetext = GetDateTextForStudentNotification(parametersFromString,currentCulture);
                    replaceTextList.Add(goDatetext);
                    break;

            }

            // Types that are not handled above leave the list empty, and the body is returned as
            // it is.
            if(replaceTextList.Count == 0)
            {
                return body;
            }

            // Spreads the collected texts as format arguments, in the order they were added: {0}
            // first, then {1}.
            return string.Format(body,[.. replaceTextList]);

        }

        /// <summary>
        /// Part 1 is the start date, parsed with the parameterless Convert and shown date-only. The
        /// part count selects the template. With 3 parts it uses the no-end-time template with the
        /// start and part 2. With 4 parts it uses the no-end-date template with the start, part 2
        /// and part 3. With 5 parts it uses the end-date template with the start and part 4, and
        /// part 3 is not read. Any other count returns an empty string.
        /// </summary>
        private static string GetDateTextForStudentNotification(string[] parametersFromString,CultureInfo currentCulture)
        {
            var startDateString = parametersFromString[1].Convert();
            var fromDate = startDateString.Convert(messageBodyDateFormat,currentCulture);

            string messageText = string.Empty;
            switch(parametersFromString.Length)
            {
                case 03:
                    messageText = TextService?.Format(Messages.Messages.message_go_period_withoutendtime,TextType.Default,fromDate, parametersFromString[2]);
                    break;
                case 04:
                    messageText = TextService?.Format(Messages.Messages.message_go_period_withoutenddate,TextType.Default,fromDate, parametersFromString[2], parametersFromString[3]);
                    break;
                case 05:
                    var endDateString = parametersFromString[4].Convert();
                    var endDate = endDateString.Convert(messageBodyDateFormat, currentCulture);
                    messageText = TextService?.Format(Messages.Messages.message_go_period_withenddate,TextType.Default,fromDate, endDate);
                    break;
            }
            return messageText;
        }

        /// <summary>
        /// Same layout as the student request parts, shifted by one. With 5 parts the no-end-date
        /// template gets the start date and parts 2 and 3. With 6 parts the end-date template gets
        /// the start date and part 4. Other counts return an empty string.
        /// </summary>
        private static string GetDateTextForStudentLastMinuteNotification(string[] parametersFromString, CultureInfo currentCulture)
        {
            var startDateString = parametersFromString[1].Convert();
            var fromDate = startDateString.Convert(messageBodyDateFormat, currentCulture);

            string messageText = string.Empty;
            switch (parametersFromString.Length)
            {
                case 5:
                    messageText = string.Format(GolastMinuteWithOutDateText(), fromDate, parametersFromString[2], parametersFromString[3]);
                    break;
                case 6:
                    var endDateString = parametersFromString[4].Convert();
                    var endDate = endDateString.Convert(messageBodyDateFormat, currentCulture);
                    messageText = string.Format(GolastMinuteWithDateText(), fromDate, endDate);
                    break;
            }
            return messageText;
        }

        /// <summary>
        /// With one part, returns that date alone. With two or more parts, returns the first two
        /// joined as "start ToText end"; any further parts are ignored. The variable endDateText
        /// holds the whole result.
        /// </summary>
        private static string GetDateTextForAvailDeviatedNotAvailableApprovedNotification(string[] parametersFromString, CultureInfo currentCulture)
        {
            var endDateText = string.Empty;
            if(parametersFromString.Length == 1)
            {
                var startDateString = parametersFromString[0].Convert();
                endDateText = startDateString.Convert(messageBodyDateFormat, currentCulture);
            }
            else {
                var startDateString = parametersFromString[0].Convert();
                var endDateString = parametersFromString[1].Convert();


                var startDateText = startDateString.Convert(messageBodyDateFormat, currentCulture);
                var endDate = endDateString.Convert(messageBodyDateFormat, currentCulture);

                endDateText = $"{startDateText} {ToText} {endDate}";
            }


            return endDateText;
        }

        /// <summary>
        /// Part 0 is the start of the roster period. The checks run in order: the current week
        /// yields the "current week" text, then the next week yields the "next week" text.
        /// Otherwise, if an end part exists, the result is "start FromToText end". If none of these
        /// apply, the result is the formatted start date alone.
        /// </summary>
        private static string GetDateTextForRosterNotification(string[] parametersFromString,CultureInfo currentCulture)
        {

            var startDateString = parametersFromString[0].Convert();
            var startDateText = startDateString.Convert(messageBodyDateFormat,currentCulture);

            if(IsCurrentWeek(startDateString))
            {
                startDateText = TextService?.Format(Messages.Messages.message_current_week_text,TextType.Default);
            } else if(IsNextWeek(startDateString))
            {
                startDateText = TextService?.Format(Messages.Messages.message_next_week,TextType.Default);
            } else if(parametersFromString.Length > 1)
            {
                var endDateString = parametersFromString[1].Convert();
                var startDate = startDateString.Convert(messageBodyDateFormat,currentCulture);
                var endDate = endDateString.Convert(messageBodyDateFormat,currentCulture);

                startDateText = $"{startDate} {FromToText} {endDate}";

            }

            return startDateText;

        }


        /// <summary>
        /// Compares both the week number and the calendar year, so the same week number in another
        /// year does not match; "now" is local time.
        /// </summary>
        private static bool IsCurrentWeek(DateTime date)
        {
            var now = DateTime.Now;
            var currentWeek = now.GetWeekOfYear();
            var currentYear = now.Year;
            return date.GetWeekOfYear() == currentWeek && date.Year == currentYear;
        }

        /// <summary>
        /// The week that contains the moment seven days from now, compared by week number and its
        /// calendar year.
        /// </summary>
        private static bool IsNextWeek(DateTime date)
        {
            var nextWeek = DateTime.Now.AddDays(7);
            var nextWeekNumber = nextWeek.GetWeekOfYear();
            var nextWeekYear = nextWeek.Year;
            return date.GetWeekOfYear() == nextWeekNumber && date.Year == nextWeekYear;
        }

        /// <summary>
        /// Returns a notification message title text like e.g. "Workshift-title from"
        /// </summary>
        /// <param name="titleFromNotification">Title from the notification.</param>
        /// <param name="actionId">Action identifier.</param>
        /// <param name="parameterString">Parameter string.</param>
        /// <returns>The title text for notification.</returns>
        public static string GetTitleTextForNotification(string titleFromNotification, string actionId, string parameterString)
        {
            var messageType = actionId.ToEnum(NotificationMessageType.FreeMessage);
            if(messageType == NotificationMessageType.CallUpNotification)
            {
                return titleFromNotification;
            }

            var title = GetBaseTitleTextFromMessageType(messageType);

            if(messageType == NotificationMessageType.UserMessage)
            {
                var parametersFromString = parameterString.Split(';');
                if(parametersFromString.Length > 1)
                {
                    title = string.Format(title,parametersFromString[1]);
                }
            }


            return title;
        }

        /// <summary>
        /// Reads the start date and the optional end date from Parameters. Each date is shown with
        /// its time unless it is exactly midnight. The body's {0} receives either "start ToText
        /// end" or the start alone.
        /// </summary>
        private static void AddBodyTextForAvailabilityMessage(InboxMessage availabilityMessage,CultureInfo currentCulture)
        {
            availabilityMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterStartDate,out var startDateString);
            var hasEndDate = availabilityMessage.Parameters.TryGetValue(InboxMessageParameterKeys.ParameterEndDate,out var endDateString);

            // The format chosen by trying to parse the start date is also used to parse the end
            // date.
            var resultDateTimeFormat = creationDateJsonFormat;
            if(startDateString.Convert(resultDateTimeFormat) == DateTime.MinValue)
            {
                resultDateTimeFormat = creationDateJsonFormatNoSeconds;
            }

            var availabStartDateTime = startDateString.Convert(resultDateTimeFormat);
            // A start at 08:30 renders as "d MMMM yyyy HH:mm", while a start at 00:00 renders as
            // date only.
            var startDateText = availabStartDateTime.Convert(GetMessageDateFormat(availabStartDateTime),currentCulture);
            if(hasEndDate)
            {
                var availabEndDateTime = hasEndDate ? endDateString.Convert(resultDateTimeFormat) : DateTime.Now;
                var endDateText = availabEndDateTime.Convert(GetMessageDateFormat(availabEndDateTime),currentCulture);
                availabilityMessage.Body = string.Format(availabilityMessage.Body,$"{startDateText} {ToText} {endDateText}");
            } else
            {
                availabilityMessage.Body = string.Format(availabilityMessage.Body,startDateText);

            }
        }

        /// <summary>
        /// Midnight (hour 0 and minute 0) means no time of day is shown; 00:01 already shows the
        /// time.
        /// </summary>
        private static string GetMessageDateFormat(DateTime date)
        {
            return date.Hour == 0 && date.Minute == 0 ? messageBodyDateFormat : messageBodyDateTimeFormat;
        }

        /// <summary>
        /// Uses the inbox parameter keys for the shared schedule formatter and replaces Body with
        /// the result.
        /// </summary>
        private static void AddBodyTextForScheduleMessage(InboxMessage scheduleMessage,CultureInfo currentCulture)
        {
            scheduleMessage.Body = GetBodyTextForScheduleMessageFromParameters(scheduleMessage.Parameters, scheduleMessage.Body,currentCulture, InboxMessageParameterKeys.ParameterStartDate, InboxMessageParameterKeys.ParameterEndDate);

        }

        /// <summary>
        /// Schedule dates are always shown date-only. The range "start FromToText end" appears only
        /// when the end key exists, otherwise the start alone fills {0}, and the DateTime.Now
        /// placeholder is never shown.
        /// </summary>
        private static string GetBodyTextForScheduleMessageFromParameters(Dictionary<string,string> parameters,string baseBodymessage,CultureInfo currentCulture,string startDateKey,string endDateKey)
        {
            parameters.TryGetValue(startDateKey,out var startDateString);
            var hasEndDate = parameters.TryGetValue(endDateKey,out var endDateString);

            var resultDateTimeFormat = creationDateJsonFormat;
            if(startDateString.Convert(resultDateTimeFormat) == DateTime.MinValue)
            {
                resultDateTimeFormat = creationDateJsonFormatNoSeconds;
            }

            var availabStartDateTime = startDateString.Convert(resultDateTimeFormat);
            var availabEndDateTime = hasEndDate ? endDateString.Convert(resultDateTimeFormat) : DateTime.Now;

            var startDateText = availabStartDateTime.Convert(messageBodyDateFormat,currentCulture);
            var endDateText = availabEndDateTime.Convert(messageBodyDateFormat,currentCulture);
            var scheduleDate = hasEndDate ? $"{startDateText} {FromToText} {endDateText}" : startDateText;

            var messageText = string.Format(baseBodymessage,scheduleDate);
            return messageText;
        }

        /// <summary>
        /// The inbox and home overloads differ only in the parameter-key set they pass to the
        /// shared formatter.
        /// </summary>
        private static void AddBodyTextForLastMinuteJobAvailableMessage(InboxMessage lastMinuteJobAvailableMessage,CultureInfo currentCulture)
        {
            lastMinuteJobAvailableMessage.Body = GetBodyTextForLastMinuteJobAvailableMessageFromParameters(lastMinuteJobAvailableMessage.Parameters,lastMinuteJobAvailableMessage.Body,currentCulture,InboxMessageParameterKeys.ParameterStartDate,InboxMessageParameterKeys.ParameterEndDate, InboxMessageParameterKeys.ParameterStartTime, InboxMessageParameterKeys.ParameterEndTime, InboxMessageParameterKeys.ParameterLocation);

        }

        private static void AddBodyForLastMinuteJobAvailableMessage(HomeMessage lastMinuteJobAvailableMessage,CultureInfo currentCulture)
        {
            lastMinuteJobAvailableMessage.Body = GetBodyTextForLastMinuteJobAvailableMessageFromParameters(lastMinuteJobAvailableMessage.Parameters,lastMinuteJobAvailableMessage.Body,currentCulture,HomeMessageParameterKeys.ParameterStartDate,HomeMessageParameterKeys.ParameterEndDate, HomeMessageParameterKeys.ParameterStartTime, HomeMessageParameterKeys.ParameterEndTime, HomeMessageParameterKeys.ParameterLocation);

        }

        /// <summary>
        /// The body's {0} takes the location and {1} a period text. With an end date, the end-date
        /// template gets the start and end dates shown date-only. Without one, the no-end-date
        /// template gets the start date plus the raw start-time and end-time strings. Missing keys
        /// leave their values null.
        /// </summary>
        private static string GetBodyTextForLastMinuteJobAvailableMessageFromParameters(Dictionary<string,string>  parameters,string baseBodymessage,CultureInfo currentCulture,string startDateKey,string endDateKey, string startTimeKey, string endTimeKey, string locationKey)
        {
            parameters.TryGetValue(locationKey,out var locationString);
            parameters.TryGetValue(startDateKey,out var startDateString);
            var hasEndDate = parameters.TryGetValue(endDateKey,out var endDateString);
            parameters.TryGetValue(startTimeKey,out var startTime);
            parameters.TryGetValue(endTimeKey,out var endTime);

            var resultDateTimeFormat = creationDateJsonFormat;
            if(startDateString.Convert(resultDateTimeFormat) == DateTime.MinValue)
            {
                resultDateTimeFormat = creationDateJsonFormatNoSeconds;
            }

            var availabStartDateTime = startDateString.Convert(resultDateTimeFormat);
            var availabEndDateTime = hasEndDate ? endDateString.Convert(resultDateTimeFormat) : DateTime.Now;

            var startDateText = availabStartDateTime.Convert(messageBodyDateFormat,currentCulture);
            var endDateText = availabEndDateTime.Convert(messageBodyDateFormat,currentCulture);

            var golastMinuteTemplateString = hasEndDate ? GolastMinuteWithDateText() : GolastMinuteWithOutDateText();

            golastMinuteTemplateString = hasEndDate
                ? string.Format(golastMinuteTemplateString, startDateText, endDateText)
                : string.Format(golastMinuteTemplateString, startDateText, startTime, endTime);

            var messageText = string.Format(baseBodymessage,locationString,golastMinuteTemplateString);
            return messageText;
        }

        /// <summary>
        /// Inbox keys passed to the shared go-request formatter; Body is replaced with the result.
        /// </summary>
        private static void AddBodyTextForGoRequestMessage(InboxMessage goRequestMessage,CultureInfo currentCulture)
        {
            goRequestMessage.Body = GetBodyTextForGoRequestMessageFromParameters(goRequestMessage.Parameters,goRequestMessage.Body,currentCulture,InboxMessageParameterKeys.ParameterLocation,InboxMessageParameterKeys.ParameterStartDate);
        }

        private static void AddBodyTextForGoRequestMessage(HomeMessage goRequestMessage,CultureInfo currentCulture)
        {
            goRequestMessage.Body = GetBodyTextForGoRequestMessageFromParameters(goRequestMessage.Parameters,goRequestMessage.Body,currentCulture,HomeMessageParameterKeys.ParameterLocation,HomeMessageParameterKeys.ParameterStartDate);
        }

        /// <summary>
        /// The body's {0} takes the location and {1} the start date shown date-only, parsed with
        /// the same seconds-then-minutes fallback as the other formatters.
        /// </summary>
        private static string GetBodyTextForGoRequestMessageFromParameters(Dictionary<string, string> parameters,string baseBodymessage,CultureInfo currentCulture,string locationKey,string startDateKey)
        {
            parameters.TryGetValue(locationKey,out var locationString);

            parameters.TryGetValue(startDateKey,out var startDateString);
            var resultDateTimeFormat = creationDateJsonFormat;
            if(startDateString.Convert(resultDateTimeFormat) == DateTime.MinValue)
            {
                resultDateTimeFormat = creationDateJsonFormatNoSeconds;
            }

            var startDateTime = startDateString.Convert(resultDateTimeFormat);

            var startDateText = startDateTime.Convert(messageBodyDateFormat,currentCulture);

            var messageText = string.Format(baseBodymessage,locationString,startDateText);
            return messageText;
        }

        /// <summary>
        /// Falls back to the message's own Body, even if that is null, when the localized lookup is
        /// empty or only returns the body key, meaning no translation exists.
        /// </summary>
        private static string GetBaseBodyTextFromMessage(InboxMessage inboxMessage)
        {
            var baseBodyText = MessageUtils.GetBodyTextFromMessageType(inboxMessage.MessageType,TextService,TextType.Body);
            if(string.IsNullOrEmpty(baseBodyText) || MessageUtils.GetBodyKey(inboxMessage.MessageType) == baseBodyText)
            {
                baseBodyText = inboxMessage.Body;
            }

            return baseBodyText;
        }

        /// <summary>
        /// Same fallback as the inbox variant, except that a null Body keeps the lookup result
        /// instead of replacing it.
        /// </summary>
        private static string GetBaseBodyTextFromMessage(HomeMessage homeMessage)
        {
            var baseBodyText = MessageUtils.GetBodyTextFromMessageType(homeMessage.MessageType,TextService,TextType.Body);
            if(string.IsNullOrEmpty(baseBodyText) || MessageUtils.GetBodyKey(homeMessage.MessageType) == baseBodyText)
            {
                if(homeMessage.Body != null)
                {
                    baseBodyText = homeMessage.Body;

                }
            }

            return baseBodyText;
        }

        /// <summary>
        /// The fallback is the body text that arrived with the notification.
        /// </summary>
        private static string GetBaseBodyTextFromNotificationType(string originalBodyText,NotificationMessageType messageType)
        {
            var baseBodyText = MessageUtils.GetBodyTextFromMessageType(messageType,TextService,TextType.Body);
            if(string.IsNullOrEmpty(baseBodyText) || MessageUtils.GetBodyKey(messageType) == baseBodyText)
            {
                baseBodyText = originalBodyText;
            }

            return baseBodyText;
        }

        private static string GetBaseTitleTextFromMessageType(InboxMessageType messageType)
        {
            return GetBaseTitleText(messageType);
        }

        private static string GetBaseTitleText(InboxMessageType messageType)
        {
            return MessageUtils.GetTitleTextFromMessageType(messageType,TextService,TextType.Title);
        }

        private static string GetBaseTitleTextFromMessageType(HomeMessageType messageType) => MessageUtils.GetTitleTextFromMessageType(messageType,TextService,TextType.Title);

        private static string GetActionTextFromMessageType(InboxMessageType messageType) => MessageUtils.GetActionTextFromMessageType(messageType,TextService,TextType.Action);

        private static string GetBaseTitleTextFromMessageType(NotificationMessageType messageType) => MessageUtils.GetTitleTextFromMessageType(messageType,TextService,TextType.Title);

        private static string GetActionTextFromMessageType(HomeMessageType messageType) => MessageUtils.GetActionTextFromMessageType(messageType,TextService,TextType.Action);


        /// <summary>
        /// Template with placeholders {0} for the start date and {1} for the end date; it is null
        /// when no text service is available.
        /// </summary>
        private static string GolastMinuteWithDateText() => TextService?.Format(Messages.Messages.message_go_period_withenddate,TextType.Default);

        /// <summary>
        /// Template with {0} for the start date and {1} and {2} for two further values, which are
        /// times in the last-minute texts.
        /// </summary>
        private static string GolastMinuteWithOutDateText() => TextService?.Format(Messages.Messages.message_go_period_withoutenddate,TextType.Default);
    }
}
