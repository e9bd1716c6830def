/*
 * Converts inbox messages between three shapes: the REST JSON response, the local database row and
 * the in-memory InboxMessage. Both inbound paths pick the concrete class from the message type,
 * copy the fields, merge the parameters and then hand the result to
 * InboxMessageTextHelper.AddTextsToInboxMessage, so title, body and action text are filled last.
 * The database path writes the group as a description and the type as its enum name, and the
 * reverse path reads each back the same way. EnrichMessages is a separate pass that adds actions
 * for the given user roles.
 */
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Model.Entities.Messages;
using MeltaVo.Core.Services.Rest.Responses.InboxMessage;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Inbox.Common.InboxService;

public static class InboxMessageMapper
{
    /// <summary>
    /// Parse layout for the JSON creation date string, with the seconds part included.
    /// </summary>
    const string creationDateJsonFormat = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// Awaits AddActionToInboxMessage for each message one after another in list order, changing
    /// the messages in place; an empty list does nothing.
    /// </summary>
    public static async Task EnrichMessages(List<InboxMessage> inboxMessages, List<UserRole> userRoles)
    {
        foreach (var inboxMessage in inboxMessages)
        {
            await InboxMessageActionHelper.AddActionToInboxMessage(inboxMessage, userRoles);
        }
    }

    public static InboxMessage CreateInboxMessageFromJson(InboxMessageJson inboxMessageJson, InboxMessageGroupType inboxMessageGroupType)
    {
        // The JSON type is matched by its description, with FreeMessage passed as the fallback;
        // every later branch, including the text helper's switch, keys off this value.
        var messageType = inboxMessageJson.messageType.ToEnumFromDescription(InboxMessageType.FreeMessage);
        InboxMessage inboxMessage = new();
        // The four schedule types get the InboxMessageSchedule subclass; all other types stay a
        // plain InboxMessage.
        if (messageType == InboxMessageType.ScheduleChanged ||
            messageType == InboxMessageType.NewSchedule ||
            messageType == InboxMessageType.ScheduleStartTimeChanged ||
            messageType == InboxMessageType.ScheduleEndTimeChanged)
        {
            inboxMessage = new InboxMessageSchedule();
        }

        inboxMessage.Body = inboxMessageJson.bodyText;
        inboxMessage.Title = inboxMessageJson.messageTitle;
        inboxMessage.MessageId = inboxMessageJson.messageId;
        inboxMessage.MessageType = messageType;
        inboxMessage.IsRead = inboxMessageJson.isRead;
        inboxMessage.IsAuditable = inboxMessageJson.isAuditable;
        inboxMessage.SetCreationDate(inboxMessageJson.date.Convert(creationDateJsonFormat));
        inboxMessage.InboxMessageGroupType = inboxMessageGroupType;
        // Only the registration callback phone type gets the Phone action, which later lets the
        // text helper show the phone parameter as the action text.
        inboxMessage.ActionType = (messageType == InboxMessageType.GoRegistrationCallbackRequestPhone) ? InboxMessageActionType.Phone : InboxMessageActionType.Navigate;

        foreach (var parameter in inboxMessageJson.parameters)
        {
            // When a parameter name repeats, the first value is kept and later ones are skipped,
            // since Add alone would throw on the duplicate key.
            if (!inboxMessage.Parameters.ContainsKey(parameter.name))
            {
                inboxMessage.Parameters.Add(parameter.name, parameter.value);
            }
        }

        // Must run after all fields and parameters are set, because it reads IsAuditable,
        // MessageType, ActionType and the parameters to build the display texts.
        InboxMessageTextHelper.AddTextsToInboxMessage(inboxMessage);

        return inboxMessage;
    }

    public static InboxMessage? CreateInboxMessageFromDBInboxMessage(DBInboxMessage dbInboxMessage)
    {
        if (dbInboxMessage == null)
            return null;

        // Unlike the JSON path, the stored type is read by enum name rather than by description,
        // matching the ToString used when the row is written.
        var messageType = dbInboxMessage.MessageType.ToEnum(InboxMessageType.FreeMessage);

        InboxMessage inboxMessage = new();
        if (messageType == InboxMessageType.ScheduleChanged ||
               messageType == InboxMessageType.NewSchedule ||
               messageType == InboxMessageType.ScheduleStartTimeChanged ||
               messageType == InboxMessageType.ScheduleEndTimeChanged)
        {
            inboxMessage = new InboxMessageSchedule();
        }

        // A null stored body becomes an empty string, so later body handling starts from a string
        // rather than null.
        inboxMessage.Body = dbInboxMessage.Body ?? string.Empty;
        inboxMessage.Title = dbInboxMessage.Title;
        inboxMessage.MessageId = dbInboxMessage.MessageId;
        inboxMessage.MessageType = messageType;
        // The group is written as a description and read back by description, and an unmatched
        // value becomes All.
        inboxMessage.InboxMessageGroupType = dbInboxMessage.MessageGroupType.ToEnumFromDescription(InboxMessageGroupType.All);
        inboxMessage.IsRead = dbInboxMessage.IsRead;
        inboxMessage.IsAuditable = dbInboxMessage.IsAuditable;
        // The stored value is the Unix time written by CreateDBInboxMessageFromInboxMessage.
        inboxMessage.SetCreationDate(dbInboxMessage.CreationDate);
        inboxMessage.ActionType = (messageType == InboxMessageType.GoRegistrationCallbackRequestPhone) ? InboxMessageActionType.Phone : InboxMessageActionType.Navigate;

        foreach (var parameter in dbInboxMessage.Parameters)
        {
            if (!inboxMessage.Parameters.ContainsKey(parameter.Name))
            {
                inboxMessage.Parameters.Add(parameter.Name, parameter.Value);
            }
        }

        InboxMessageTextHelper.AddTextsToInboxMessage(inboxMessage);

        return inboxMessage;
    }

    public static DBInboxMessage CreateDBInboxMessageFromInboxMessage(InboxMessage inboxMessage, InboxMessageGroupType inboxMessageGroupType)
    {
        // The stored group comes from the argument, not from the message's own
        // InboxMessageGroupType, and is saved as its description so
        // CreateInboxMessageFromDBInboxMessage can match it back.
        var dbInboxMessage = new DBInboxMessage
        {
            Body = inboxMessage.Body,
            Title = inboxMessage.Title,
            MessageId = inboxMessage.MessageId,
            MessageType = inboxMessage.MessageType.ToString(),
            IsRead = inboxMessage.IsRead,
            IsAuditable = inboxMessage.IsAuditable,
            CreationDate = inboxMessage.CreationDate.ToUnixTime(),
            Parameters = new(),
            MessageGroupType = inboxMessageGroupType.GetDescriptionFromEnumValue()
        };

        // Parameters become name/value rows in the dictionary's enumeration order.
        foreach (var parameter in inboxMessage.Parameters)
        {
            dbInboxMessage.Parameters.Add(new DBInboxMessageParameter { Value = parameter.Value, Name = parameter.Key });
        }
        return dbInboxMessage;
    }
}
