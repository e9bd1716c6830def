/*
 * Reports through one synchronous call whether push notifications are enabled.
 */
namespace MeltaVo.Core.Plugins.PushNotifications
{
    public interface IPushNotificationChecker
    {
        bool IsPushNotificationEnabled();
    }
}
