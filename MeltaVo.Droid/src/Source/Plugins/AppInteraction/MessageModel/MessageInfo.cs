/*
 * Abstract base for messages passed around as an Android Bundle. The Bundle constructor reads
 * title, message and closable flag, and FullBundle writes them under the same keys. Subclasses
 * extend this by overriding FullBundle and adding their own keys to the bundle returned by the
 * base.
 */
using Android.OS;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction.MessageModel
{
    public abstract class MessageInfo
    {
        private const string titleKey = "title";
        private const string messageKey = "message";
        private const string closableKey = "closable";

        protected MessageInfo(Bundle fromBundle)
        {
            Title = fromBundle.ContainsKey(titleKey) ? fromBundle.GetString(titleKey) : string.Empty;
            Message = fromBundle.ContainsKey(messageKey) ? fromBundle.GetString(messageKey) : string.Empty;
            // Closable is false both when the key is absent and when it is stored as false.
            Closable = fromBundle.ContainsKey(closableKey) && fromBundle.GetBoolean(closableKey);
        }

        protected MessageInfo(string title, string message, bool closable = false)
        {
            Message = message;
            Title = title;
            Closable = closable;
        }

        public string Message { get; set; }
        public string Title { get; set; }
        public bool Closable { get; set; }

        public virtual Bundle FullBundle
        {
            get
            {
                var bundle = new Bundle();
                bundle.PutString(titleKey, Title);
                bundle.PutString(messageKey, Message);
                bundle.PutBoolean(closableKey, Closable);

                return bundle;
            }
        }
    }
}
