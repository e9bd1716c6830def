/*
 * Alert message that adds an icon name to the base fields. The Bundle constructor and FullBundle
 * use the same key, so a bundle written by FullBundle reads back the same icon name.
 */
using Android.OS;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction.MessageModel
{
    public class NotificationAlertInfo : MessageInfo
    {
        private const string iconNameKey = "iconName";
        public string IconName;

        public NotificationAlertInfo(Bundle bundle) : base(bundle)
        {
            IconName = bundle.ContainsKey(iconNameKey) ? bundle.GetString(iconNameKey) : string.Empty;
        }
        
        /// <summary>
        /// Alerts built here are never closable, since false is passed to the base.
        /// </summary>
        public NotificationAlertInfo(string iconName, string title, string message, string analyticsLabel = "") : base(title, message, 
            false)
        {
            IconName = iconName;
        }
        
        public override Bundle FullBundle
        {
            get
            {
                var bundle = base.FullBundle;
                bundle.PutString(iconNameKey, IconName);

                return bundle;
            }
        }
    }
}
