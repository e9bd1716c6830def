/*
 * Mutable holder for a launching push notification's text, title, action id and action reference,
 * all null until set.
 */
namespace MeltaVo.Core.Code.Common.Services.Navigation.PushNotifications
{
    public class PushNotificationLaunchInfo
    {
        public string PushnotificationText { get; set; }
        public string PushnotificationTitle { get; set; }
        public string ActionId { get; set; }
        public string ActionRef { get; set; }

        public PushNotificationLaunchInfo()
        {

        }
    }
}
