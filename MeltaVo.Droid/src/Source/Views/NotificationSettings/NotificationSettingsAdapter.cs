/*
 * Adds no behaviour of its own. It is the shared settings adapter under a notification-specific
 * type name.
 */
using Android.Content;
using MeltaVo.Droid.Source.Base.AppSettings;

namespace MeltaVo.Droid.Source.Views.NotificationSettings
{
    public class NotificationSettingsAdapter : AppSettingsAdapter
    {
        public NotificationSettingsAdapter(Context context) : base(context)
        {
        }
    }
}
