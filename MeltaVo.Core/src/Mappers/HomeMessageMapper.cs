/*
 * Converts home messages between three shapes: the REST JSON response, the in-app HomeMessage
 * model and the DBHomeMessage database row. Both inbound maps resolve the message type, copy id,
 * date and parameters, then set the icon and hand the message to MessageTextUtility and
 * MessageActionUtility; the outbound map only copies stored fields. Messages whose type is not
 * recognized become null, so callers must skip nulls.
 */
namespace MeltaVo.Core.Mappers
{
    using System;
    using MileFen.Core.Extensions;
    using MeltaVo.Core.Model.Entities.Messages;
    using MeltaVo.Core.Model.Messages.Home;
    using MeltaVo.Core.Services.Rest.Responses.HomeMessage;
    using MeltaVo.Core.Utils;

    public static class HomeMessageMapper
    {
        /// <summary>
        /// Pattern the JSON date string is parsed with: 24-hour time and no time zone.
        /// </summary>
        private const string creationDateJsonFormat = "yyyy-MM-dd HH:mm:ss";

        public static HomeMessage Map(HomeMessageJson homeMessageJson)
        {
            // The JSON carries the type as a description text, matched against the enum's
            // descriptions; anything unmatched falls back to Unknown.
            HomeMessageType messageType =
                EnumerableUtils.ToEnumFromDescription(homeMessageJson.messageType, HomeMessageType.Unknown);
            // Not support home message item.
            if (messageType == HomeMessageType.Unknown)
            {
                return null;
            }
            HomeMessage homeMessage = new HomeMessage
            {
                MessageId = homeMessageJson.messageId,
                MessageType = messageType,
            };
            homeMessage.SetCreationDate(DateTimeExtensions.Convert(homeMessageJson.date, creationDateJsonFormat));
            foreach (HomeMessageParameterJson item in homeMessageJson.parameters)
            {
                homeMessage.Parameters.Add(item.name, item.value);
            }
            homeMessage.IconName = GetIconNameForMessageType(messageType);
            // Run last, once type, date, parameters and icon are set on the message.
            MessageTextUtility.AddTextsToHomeMessage(homeMessage);
            MessageActionUtility.AddActionToHomeMessage(homeMessage);

            return homeMessage;
        }

        public static HomeMessage Map(DBHomeMessage dbHomeMessage)
        {
            // The database stores the type as the enum member name, written by the third Map, so
            // it is parsed by name rather than by description.
            HomeMessageType messageType = EnumerableUtils.ToEnum(dbHomeMessage.MessageType, HomeMessageType.Unknown);
            // Not support home message item.
            if (messageType == HomeMessageType.Unknown)
            {
                return null;
            }
            HomeMessage homeMessage = new HomeMessage
            {
                MessageId = dbHomeMessage.MessageId,
                MessageType = messageType,
            };
            homeMessage.SetCreationDate(dbHomeMessage.CreationDate);
            foreach (DBHomeMessageParameter item in dbHomeMessage.Parameters)
            {
                homeMessage.Parameters.Add(item.Name, item.Value);
            }
            homeMessage.IconName = GetIconNameForMessageType(messageType);
            MessageTextUtility.AddTextsToHomeMessage(homeMessage);
            MessageActionUtility.AddActionToHomeMessage(homeMessage);

            return homeMessage;
        }

        public static DBHomeMessage Map(HomeMessage homeMessage)
        {
            // The date is stored as Unix time and the type as its enum name; parameters become one
            // row per key.
            DBHomeMessage dbHomeMessage = new DBHomeMessage()
            {
                MessageId = homeMessage.MessageId,
                MessageType = homeMessage.MessageType.ToString(),
                CreationDate = homeMessage.CreationDate.ToUnixTime(),
            };
            dbHomeMessage.Parameters = new System.Collections.Generic.List<DBHomeMessageParameter>();
            foreach (System.Collections.Generic.KeyValuePair<String, String> kv in homeMessage.Parameters)
            {
                dbHomeMessage.Parameters.Add(new DBHomeMessageParameter()
                {
                    Value = kv.Value,
                    Name = kv.Key
                });
            }
            return dbHomeMessage;
        }

        /// <summary>
        /// Only the five user message types get the "ic_go" icon; every other type gets an empty
        /// string.
        /// </summary>
        private static string GetIconNameForMessageType(HomeMessageType messageType)
        {
            switch (messageType)
            {
                case HomeMessageType.UserMessageForum:
                case HomeMessageType.UserMessageTracker:
                case HomeMessageType.UserMessageCheckList:
                case HomeMessageType.UserMessageTaskList:
                case HomeMessageType.UserMessageEvent:
                    return "ic_go";
            }
            return string.Empty;
        }
    }
}
