/*
 * Turns the extras of a launch intent into a JSON object of string values when the intent looks
 * like it came from a notification. Otherwise, or on any error, it returns null.
 */
using Android.Content;
using Newtonsoft.Json.Linq;
using MeltaVo.Core.Utils;
using System;

namespace MeltaVo.Droid.Source.Utilities
{
    public static class NotificationHelper
    {
        public static JObject GetNotification(Intent intent)
        {
            try
            {
                // Null extras, or extras holding only a "profile" key, are not treated as a
                // notification payload.
                if (intent == null || intent.Extras == null || (intent.Extras.KeySet()?.Count == 1 && intent.Extras.ContainsKey("profile")))
                {
                    return null;
                }

                // Intents opened as links, with the browsable category or the VIEW action, are
                // also excluded.
                if (intent.HasCategory("android.intent.category.BROWSABLE") || (intent.Action != null && intent.Action.Equals("android.intent.action.VIEW")))
                {
                    return null;
                }

                JObject notification = new JObject();

                var bundle = intent.Extras;

                if (bundle.KeySet() != null)
                {
                    foreach (var key in bundle.KeySet())
                    {
                        // Every extra is stored as its ToString text. A null extra throws, and the
                        // catch below logs it and returns null for the whole intent.
                        string value = bundle.Get(key).ToString();
                        notification.Add(key, value);
                    }
                }

                return notification;
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace(nameof(NotificationHelper) + ":" + nameof(GetNotification), $"Error occurred", ex);
            }
            return null;
        }
    }
}
