/*
 * Turns push notification payloads into PushNotificationLaunchInfo objects. A JObject payload is
 * read by token paths, and the nested aps.alert structure is checked before a top-level alert.
 * Plugin event args are reduced to their Data dictionary, which is searched by flat keys in a
 * fixed priority order. Both paths supply the FreeMessage name when no actionId is present, so
 * later enum parsing gets a usable value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MeltaVo.Core.Code.Common.Services.Navigation.PushNotifications;
using MeltaVo.Core.Model.Messages;
using Plugin.PushNotification;



namespace MeltaVo.Core.Utils
{
    public static class NotificationUtils
    {
        /// <summary>
        /// Keys tried in order, and the first non-empty value wins. Dotted keys are matched as
        /// literal dictionary keys by ContainsKey, not as nested paths.
        /// </summary>
        private static readonly string[] PushNotificationTextKeys = [
            "aps.alert.body",
            "alert",
            "message",
            "body"
        ];
        private static readonly string[] PushNotificationTitleKeys = [
            "aps.alert.title",
            "title",
        ];

        /// <summary>
        /// Returns null for a null object, and a missing actionId becomes the FreeMessage name.
        /// When aps exists, the text is aps.alert.body or, failing that, aps.alert rendered as a
        /// string, and the title is aps.alert.title or empty. Without aps, only a top-level alert
        /// supplies the text, and the title stays empty.
        /// </summary>
        public static PushNotificationLaunchInfo ToNotificationObject(this JObject jObject)
        {
            if(jObject == null)
            {
                return null;
            }

            string actionId = string.Empty;

            if(jObject.SelectToken("actionId") == null)
            {
                actionId = NotificationMessageType.FreeMessage.ToString();
            }
            else
            {
                actionId = jObject.SelectToken("actionId").ToString();

            }

            // Serialized without indentation and with surrounding quotes trimmed, so a string
            // "abc" yields abc and a number 42 yields 42. It is null when the token is absent.
            var actionRef = jObject.SelectToken("actionRef")?.ToString(Formatting.None).Trim('"');
            var pushnotificationText = "";
            var pushnotificationTitle = "";

            var aps = jObject.SelectToken("aps");
            if(aps != null)
            {
                pushnotificationText = aps?.SelectToken("alert")?.SelectToken("body")?.ToString();
                if(pushnotificationText == null)
                {
                    pushnotificationText = aps?.SelectToken("alert")?.ToString();
                }

                pushnotificationTitle = aps?.SelectToken("alert")?.SelectToken("title")?.ToString() ?? string.Empty;

            } else
            {
                var alert = jObject.SelectToken("alert");
                pushnotificationText = alert?.ToString();

            }

            return new PushNotificationLaunchInfo
            {
                ActionId = actionId,
                ActionRef = actionRef,
                PushnotificationText = pushnotificationText,
                PushnotificationTitle = pushnotificationTitle
            };
        }
        /// <summary>
        /// Both event-arg overloads return null for null args and otherwise read only their Data
        /// dictionary.
        /// </summary>
        public static PushNotificationLaunchInfo ToNotificationObject(this PushNotificationDataEventArgs pushNotificationDataEventArgs)
        {
            if(pushNotificationDataEventArgs == null)
            {
                return null;
            }

            return ToNotificationObject(pushNotificationDataEventArgs.Data);
        }
        public static PushNotificationLaunchInfo ToNotificationObject(this PushNotificationResponseEventArgs pushNotificationResponseEventArgs)
        {
            if(pushNotificationResponseEventArgs == null)
            {
                return null;
            }

            return ToNotificationObject(pushNotificationResponseEventArgs.Data);
        }

        /// <summary>
        /// Each field is looked up independently, so a payload may supply some fields and not
        /// others; missing ones become empty strings, or FreeMessage for the action id.
        /// </summary>
        private static PushNotificationLaunchInfo ToNotificationObject(IDictionary<string, object> data)
        {
            return new PushNotificationLaunchInfo
            {
                ActionId = GetActionId(data),
                ActionRef = GetActionRef(data),
                PushnotificationText = GetPushnotificationText(data),
                PushnotificationTitle = GetPushnotificationTitle(data)
            };
        }
        /// <summary>
        /// The value is rendered by string interpolation, so a null value becomes empty and yields
        /// the empty result.
        /// </summary>
        private static string GetActionRef(IDictionary<string, object> data)
        {
            if(data.ContainsKey("actionRef"))
            {
                var actionRef = $"{data["actionRef"]}";
                if(!string.IsNullOrEmpty(actionRef))
                {
                    return actionRef;
                }
            }


            return string.Empty;
        }
        /// <summary>
        /// An absent or empty actionId falls back to the FreeMessage name, matching the JObject
        /// path.
        /// </summary>
        private static string GetActionId(IDictionary<string, object> data)
        {
            if(data.ContainsKey("actionId"))
            {
                var actionId = $"{data["actionId"]}";
                if(!string.IsNullOrEmpty(actionId))
                {
                    return actionId;
                }
            }
            return NotificationMessageType.FreeMessage.ToString();
        }
        /// <summary>
        /// The first key in PushNotificationTextKeys with a non-empty value wins, so
        /// "aps.alert.body" takes precedence over "body".
        /// </summary>
        private static string GetPushnotificationText(IDictionary<string, object> data)
        {

            foreach (var key in PushNotificationTextKeys)
            {
                if(data.ContainsKey(key))
                {
                    var pushnotificationText = $"{data[key]}";
                    if(!string.IsNullOrEmpty(pushnotificationText))
                    {
                        return pushnotificationText;
                    }
                }
            }



            return string.Empty;
        }
        /// <summary>
        /// Same first-non-empty search over the title keys, with an empty string when none match.
        /// </summary>
        private static string GetPushnotificationTitle(IDictionary<string, object> data)
        {
            foreach (var key in PushNotificationTitleKeys)
            {
                if(data.ContainsKey(key))
                {
                    var pushnotificationTitle = $"{data[key]}";
                    if(!string.IsNullOrEmpty(pushnotificationTitle))
                    {
                        return pushnotificationTitle;
                    }
                }
            }

            return string.Empty;
        }
    }
}
