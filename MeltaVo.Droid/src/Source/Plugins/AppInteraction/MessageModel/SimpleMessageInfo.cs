/*
 * Message with an optional display duration, stored in the bundle as a flag plus an integer next
 * to the base fields.
 */
using Android.OS;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction.MessageModel
{
    public class SimpleMessageInfo : MessageInfo
    {
        private const string hasDurationKey = "hasDuration";
        private const string durationKey = "duration";
        
        public SimpleMessageInfo(Bundle bundle) : base(bundle)
        {
            HasDuration = bundle.ContainsKey(hasDurationKey) && bundle.GetBoolean(hasDurationKey);
            
            // A bundle without these keys gives HasDuration false and Duration -1.
            Duration = bundle.ContainsKey(durationKey) ? bundle.GetInt(durationKey) : -1;
        }
        
        public SimpleMessageInfo(string title, string message, bool closable = true, int duration = -1) : base(title, message, closable)
        {
            // The argument constructor always sets HasDuration true, even when duration keeps its
            // default of -1.
            HasDuration = true;
            Duration = duration;
        }

        public bool HasDuration { get; set; }
        public int Duration { get; set; }

        public override Bundle FullBundle
        {
            get
            {
                var bundle = base.FullBundle;
                bundle.PutBoolean(hasDurationKey, HasDuration);
                bundle.PutInt(durationKey, Duration);

                return bundle;
            }
        }
    }
}
