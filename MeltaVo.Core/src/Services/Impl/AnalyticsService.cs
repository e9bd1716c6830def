/*
 * Forwards analytics events and screen views to the Google Analytics service and adds a timestamp
 * to each. Events also get the current screen name from the screen tracker. Campaign (utm_*) tags
 * come either from an app link query in SendAppLinkStart or from SetUtmTags. Both store them in
 * _utmTags and restart the session clock. GetUtmTags returns them only while that clock is under
 * five minutes old. Send and SendAsync adapt override dictionaries onto SendEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.AppLinks;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// 300000 ms is five minutes, the same span that _sessionTimeout gives in ticks.
        /// </summary>
        public const int SessionTimeoutIntervalInMilliseconds = 300000;

        /// <summary>
        /// Gets key value - all currency.
        /// </summary>
        /// <value>The key value currency.</value>
        public static string KeyValueCurrency = AnalyticsEvents.parameter_all_currency;

        private readonly IGoogleAnalyticsService _googleAnalyticsService;
        private readonly IScreenTracker _screenTracker;

        /// <summary>
        /// UTC ticks of the last time campaign tags were stored, or of construction. GetUtmTags
        /// measures the tags' age from this value.
        /// </summary>
        private long _sessionTimestamp;
        /// <summary>
        /// Five minutes in 100-nanosecond ticks (3,000,000,000), so it compares directly with
        /// differences of DateTime.UtcNow.Ticks.
        /// </summary>
        private long _sessionTimeout => TimeSpan.FromMinutes(5).Ticks;
        /// <summary>
        /// The whole dictionary is replaced by SetUtmTags and SendAppLinkStart. GetUtmTags empties
        /// it in place once it is stale.
        /// </summary>
        private Dictionary<string, string> _utmTags = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticsService"/> class.
        /// </summary>
        /// <param name="googleAnalyticsService">Google analytics service.</param>
        /// <param name="screenTracker">Screen tracker.</param>
        public AnalyticsService(IGoogleAnalyticsService googleAnalyticsService, IScreenTracker screenTracker)
        {
            this._googleAnalyticsService = googleAnalyticsService;
            this._screenTracker = screenTracker;
            _sessionTimestamp = DateTime.UtcNow.Ticks;
        }

        /// <summary>
        /// Sends the event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        public void SendEvent(string eventName, Dictionary<string, object> parameters)
        {
            // Without a tracked screen name the event is dropped with only a trace, so events
            // fired before any screen is tracked never reach Google Analytics.
            string screenName = _screenTracker.CurrentMostDetailedViewModelAnalyticsComponentName(false);
            if (string.IsNullOrEmpty(screenName))
            {
                LogTrace.TaggedTrace(GetType().Name, "SendEvent -> Screen name not found for event " + eventName);
                return;
            }

            if (string.IsNullOrEmpty(eventName))
            {
                LogTrace.TaggedTrace(GetType().Name, "SendEvent -> eventName is null or empty");
                return;
            }

            KeyValuePair<string, object> timestamp = AnalyticsUtils.GetEpochTimeStamp();

            // The caller's dictionary is modified in place. The screen name and timestamp keys are
            // written into it, overwriting any values already under those keys.
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }
            parameters[AnalyticsEvents.parameter_screen_name] = screenName;
            parameters[timestamp.Key] = timestamp.Value;

            _googleAnalyticsService.Send(eventName, parameters);
        }

        /// <summary>
        /// Sends the screen view.
        /// </summary>
        /// <param name="screenName">Screen name.</param>
        public void SendScreenView(string screenName)
        {
            if (string.IsNullOrEmpty(screenName))
            {
                LogTrace.TaggedTrace(GetType().Name, "SendScreenView -> screenName is null or empty");
                return;
            }

            KeyValuePair<string, object> timestamp = AnalyticsUtils.GetEpochTimeStamp();

            _googleAnalyticsService.Send(AnalyticsEvents.event_screen_view, new Dictionary<string, object>
            {
                { timestamp.Key, timestamp.Value },
                { AnalyticsEvents.parameter_screen_name, screenName }
            });
        }

        public void SetUserLevelCustomDimensions(Dictionary<string, string> customDimensions)
        {
            _googleAnalyticsService.SetFirebaseUserScopeDimensions(customDimensions);
        }

        /// <summary>
        /// Keeps campaign tags handed over from elsewhere (e.g. a push message) like those of an
        /// app link, for the same five minutes.
        /// </summary>
        public void SetUtmTags(Dictionary<string, string> utmTags)
        {
            // The input is copied, so later changes to the caller's dictionary don't alter the
            // stored tags. A null input stores an empty set. Resetting the timestamp gives the
            // tags a fresh five-minute window.
            _utmTags = utmTags == null ? new Dictionary<string, string>() : new Dictionary<string, string>(utmTags);
            _sessionTimestamp = DateTime.UtcNow.Ticks;
        }

        /// <summary>
        /// Legacy event: the key is the event name and the overrides ("override.label", ...) its
        /// parameters.
        /// </summary>
        public void Send(string key, AnalyticsOverrideDictionary overrideDictionary = null)
        {
            // Each override value is boxed to object. A null override dictionary passes null on,
            // and SendEvent replaces it with an empty one.
            SendEvent(key, overrideDictionary?.ToDictionary(x => x.Key, x => (object)x.Value));
        }

        /// <summary>
        /// Runs synchronously and returns an already completed task.
        /// </summary>
        public Task SendAsync(string key, AnalyticsOverrideDictionary overrideDictionary = null)
        {
            Send(key, overrideDictionary);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends the app link start.
        /// </summary>
        /// <param name="appLinkInput">App link input.</param>
        public void SendAppLinkStart(AppLinkInput appLinkInput)
        {
            // A null link sends nothing and leaves the stored tags as they are.
            if (appLinkInput == null)
            {
                return;
            }

            // Tags from an earlier link are discarded even when this link has none. In that case
            // the timestamp is not reset.
            _utmTags.Clear();
            Dictionary<string, object> parameters = new Dictionary<string, object> { };

            // utm
            if (!String.IsNullOrEmpty(appLinkInput.Query))
            {
                Dictionary<string, string> allParams = UrlUtilities.ParseQueryString(appLinkInput.Query);

                // The prefix is matched case-insensitively and the switch lowercases keys, so
                // "UTM_Source=news" counts as a source. Other utm_ keys are stored but not sent.
                Dictionary<string, string> utmParams =  allParams.Where(x => x.Key.StartsWith("utm_", StringComparison.OrdinalIgnoreCase))
                    .ToDictionary(p => p.Key, p => p.Value);
                
                _utmTags = utmParams;
                _sessionTimestamp = DateTime.UtcNow.Ticks;
                foreach (KeyValuePair<string, string> keyValuePair in utmParams)
                {
                    switch (keyValuePair.Key.ToLowerInvariant())
                    {
                        case "utm_source":
                            parameters.Add(AnalyticsEvents.parameter_source, keyValuePair.Value);
                            break;
                        case "utm_medium":
                            parameters.Add(AnalyticsEvents.parameter_medium, keyValuePair.Value);
                            break;
                        case "utm_campaign":
                            parameters.Add(AnalyticsEvents.parameter_campaign, keyValuePair.Value);
                            break;
                        case "utm_content":
                            parameters.Add(AnalyticsEvents.parameter_content, keyValuePair.Value);
                            break;
                        case "utm_term":
                            parameters.Add(AnalyticsEvents.parameter_term, keyValuePair.Value);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Source, medium and campaign always get a value, with placeholders when missing.
            // Content and term are sent only when present. For example, "utm_source=news&ref=x"
            // sends source news plus the medium and campaign placeholders.
            if (!parameters.ContainsKey(AnalyticsEvents.parameter_source))
            {
                parameters.Add(AnalyticsEvents.parameter_source, AnalyticsEvents.value_no_source);
            }

            if (!parameters.ContainsKey(AnalyticsEvents.parameter_medium))
            {
                parameters.Add(AnalyticsEvents.parameter_medium, AnalyticsEvents.value_no_medium);
            }

            if (!parameters.ContainsKey(AnalyticsEvents.parameter_campaign))
            {
                parameters.Add(AnalyticsEvents.parameter_campaign, AnalyticsEvents.value_no_campaign);
            }

            // Both events get the same dictionary. SendEvent adds the screen name and timestamp on
            // the first call and overwrites them on the second.
            SendEvent(AnalyticsEvents.event_campaign_details, parameters);
            SendEvent(AnalyticsEvents.event_app_link_app_open, parameters);
        }

        public Dictionary<string, string> GetUtmTags()
        {
            var currentTimestamp = DateTime.UtcNow.Ticks;

            var timeDifference = currentTimestamp - _sessionTimestamp;

            // Tags older than five minutes are cleared in place. The live field is returned, not a
            // copy, so callers holding it see later clears.
            if (timeDifference > _sessionTimeout)
            {
                _utmTags.Clear();
            }

            return _utmTags;
        }

    }
}
