using MeltaVo.Core.Services;
using OnboardingAnalyticsEvents = MeltaVo.Core.Code.Onboarding.AnalyticsEvents;
using CommonAnalyticsEvents = MeltaVo.Core.Code.Common.AnalyticsEvents;

namespace MeltaVo.Core.Utils
{
    public static class AnalyticsUtils
    {
        /// <summary>
        /// Sends the onboarding-step event: the step number (e.g. "2.4"), the flow it belongs to,
        /// the screen and, when given, what the user chose.
        /// </summary>
        public static void SendOnboardingStep(string stepName, string stepNumber, string stepFlowName, string userInput = null)
        {
            var parameters = new Dictionary<string, object>
            {
                { OnboardingAnalyticsEvents.parameter_step_name, stepName },
                { OnboardingAnalyticsEvents.parameter_step_number, stepNumber },
                { OnboardingAnalyticsEvents.parameter_step_flow_name, stepFlowName }
            };
            if (!string.IsNullOrEmpty(userInput))
            {
                parameters[OnboardingAnalyticsEvents.parameter_step_user_input] = userInput;
            }

            DependencyUtils.Resolve<IAnalyticsService>()?.SendEvent(OnboardingAnalyticsEvents.event_onboarding_step, parameters);
        }

        /// <summary>
        /// Id of a purchase (application) event: the item id followed by the send time in Unix
        /// seconds, e.g. "12345_1700000000".
        /// </summary>
        public static Task<string> GetTransactionId(string itemId)
        {
            return Task.FromResult($"{itemId}_{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}");
        }

        /// <summary>
        /// The timestamp parameter every event carries: Unix time in milliseconds.
        /// </summary>
        public static KeyValuePair<string, object> GetEpochTimeStamp()
        {
            return new KeyValuePair<string, object>(CommonAnalyticsEvents.parameter_timestamp, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }

        /// <summary>
        /// Ecommerce parameters of an analytics event (items, value, transaction id ...).
        /// </summary>
        public class eCommerce
        {
            public Dictionary<string, object> Parameters { get; }

            public eCommerce(Dictionary<string, object> parameters)
            {
                Parameters = parameters ?? new Dictionary<string, object>();
            }

            public static implicit operator eCommerce(Dictionary<string, object> parameters)
            {
                return parameters == null ? null : new eCommerce(parameters);
            }

            public static implicit operator Dictionary<string, object>(eCommerce ecommerce)
            {
                return ecommerce?.Parameters;
            }
        }
    }
}
