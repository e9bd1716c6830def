/*
 * Holds a push notification's text and title plus two action strings, all as settable properties
 * with a parameterless constructor.
 */
namespace MeltaVo.Core.Plugins.Security
{
    public class PushNotificationLaunchInfo
    {
        public PushNotificationLaunchInfo()
        {
        }

        public string PushnotificationText { get; set; }
        public string PushnotificationTitle { get; set; }
        public string ActionId { get; set; }
        public string ActionRef { get; set; }
    }
}
