/*
 * Sends analytics events and user properties to Firebase Analytics. Send flattens a parameter
 * dictionary into an Android Bundle and then logs the event. It lowercases keys and most string
 * values, turns ints and bools into strings, and turns lists of dictionaries into an "items" array
 * of bundles. A shared lock serializes Send and SetFirebaseUserScopeDimensions on the one
 * FirebaseAnalytics instance.
 */
using Firebase.Analytics;
using Android.Content;
using Android.OS;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Impl;
using MeltaVo.Core.Utils;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Services
{
    public class AndroidGoogleAnalyticsService : IGoogleAnalyticsService
    {
        private FirebaseAnalytics _fireBaseAnalytics;

        private bool AllowToSend
        {
            get { return true; }
        }

        private readonly object _lock = new object();

        public AndroidGoogleAnalyticsService(string trackingId, Context context)
        {
            _fireBaseAnalytics = FirebaseAnalytics.GetInstance(context);
            // The value is in milliseconds, so a session ends after five minutes of inactivity.
            _fireBaseAnalytics.SetSessionTimeoutDuration(300000);
        }

        public void Send(string eventName, Dictionary<string, object> parameters)
        {
            lock (_lock)
            {
                Bundle b = new Bundle();

                // parameters must not be null because the loop dereferences it. Entries with a
                // null or empty key are skipped.
                foreach (var (key, value) in parameters)
                {
                    string parameterName = key;
                    object parameterValue = value;

                    if (string.IsNullOrEmpty(parameterName))
                    {
                        continue;
                    }

                    // Keys are lowercased, so "Item_Name" and "item_name" land on the same bundle
                    // key and the later entry wins.
                    var parameterKey = parameterName.ToLower();

                    if (parameterValue is string stringValue)
                    {
                        // Currency values keep their case, so "USD" stays "USD". Every other
                        // string is lowercased, so "Shoes" becomes "shoes".
                        if (parameterKey.Equals(AnalyticsService.KeyValueCurrency))
                        {
                            b.PutString(parameterKey, stringValue);
                        }
                        else
                        {
                            b.PutString(parameterKey, stringValue.ToLower());
                        }
                    }
                    else if (parameterValue is int intValue)
                    {
                        b.PutString(parameterKey, intValue.ToString());
                    }
                    else if (parameterValue is bool boolValue)
                    {
                        // bool.ToString gives "True" or "False", which is lowered to "true" or
                        // "false" to match the other string values.
                        b.PutString(parameterKey, boolValue.ToString().ToLower());
                    }
                    else if (parameterValue is IList list && list.Count > 0)
                    {
                        List<Bundle> itemList = new List<Bundle>();

                        foreach (var element in list)
                        {
                            // Only dictionary elements become item bundles; any other element is
                            // dropped.
                            if (!(element is IDictionary elementDictionary))
                            {
                                continue;
                            }

                            Bundle elementBundle = new Bundle();

                            foreach (var elementDictionaryElement in elementDictionary)
                            {
                                if (!(elementDictionaryElement is DictionaryEntry elementDictionaryEntry))
                                {
                                    continue;
                                }

                                // Entry keys follow the same rules as top-level keys, and null
                                // entry values are stored as empty strings.
                                if (!(elementDictionaryEntry.Key is string elementKey) || string.IsNullOrEmpty(elementKey))
                                {
                                    continue;
                                }

                                var elementParameterKey = elementKey.ToLower();

                                if (elementParameterKey.Equals(AnalyticsService.KeyValueCurrency))
                                {
                                    elementBundle.PutString(elementParameterKey, elementDictionaryEntry.Value?.ToString() ?? string.Empty);
                                }
                                else
                                {
                                    elementBundle.PutString(elementParameterKey, elementDictionaryEntry.Value?.ToString()?.ToLower() ?? string.Empty);
                                }
                            }

                            // A dictionary with no usable entries adds no empty bundle.
                            if (elementBundle.Size() > 0)
                            {
                                itemList.Add(elementBundle);
                            }
                        }

                        if (itemList?.Count > 0)
                        {
                            // The array is stored under the fixed key "items" whatever the
                            // parameter was called, so a second list parameter overwrites the
                            // first.
                            b.PutParcelableArray("items", itemList.ToArray());
                        }
                    }
                    else
                    {
                        // This branch is also reached for null values, longs, doubles and other
                        // types. They are left out of the bundle, but the event is still sent.
                        string tag = GetType().Name;
                        LogTrace.TaggedTrace(tag, $"Send: tried to send unsupported value: {value?.GetType()}");
                    }
                }

                // AllowToSend is fixed at true, so this gate lets every event through.
                if (!AllowToSend)
                {
                    return;
                }

                _fireBaseAnalytics?.LogEvent(eventName, b);
            }
        }

        public void SetFirebaseUserScopeDimensions(Dictionary<string, string> dimensions)
        {
            // These checks run before the lock is taken, so a missing Firebase instance returns
            // without waiting.
            if (!AllowToSend || _fireBaseAnalytics == null)
            {
                return;
            }

            lock (_lock)
            {
                if (dimensions != null)
                {
                    foreach (var item in dimensions)
                    {
                        // Each entry becomes a user property with the same name and value. A null
                        // dictionary sets nothing.
                        _fireBaseAnalytics.SetUserProperty(item.Key.ToString(), item.Value);
                    }
                }
            }
        }
    }
}
