/*
 * Sends named analytics events with parameters and sets Firebase user-scope dimensions from string
 * pairs.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services
{
    public interface IGoogleAnalyticsService
    {
        void Send(string eventName, Dictionary<string, object> parameters);

        void SetFirebaseUserScopeDimensions(Dictionary<string, string> dimensions);
    }
}
