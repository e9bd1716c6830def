/*
 * Carries a message with up to two optional button labels, built from arguments or from a Bundle.
 * It writes the labels into the bundle produced by the base class, so a round trip through
 * FullBundle restores them.
 */
using Android.OS;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction.MessageModel
{
    public class ActionMessageInfo : MessageInfo
    {
        private const string positiveKey = "positive";
        private const string negativeKey = "negative";

        public ActionMessageInfo(Bundle bundle) : base(bundle)
        {
            // A missing key yields an empty string, which the Has properties below treat as no
            // option.
            PositiveOption = bundle.ContainsKey(positiveKey) ? bundle.GetString(positiveKey) : string.Empty;
            NegativeOption = bundle.ContainsKey(negativeKey) ? bundle.GetString(negativeKey) : string.Empty;
        }

        public ActionMessageInfo(string title, string message, bool closable = false, string positiveButton = "", string negativeButton = "") : base(title,
            message, closable)
        {
            PositiveOption = positiveButton;
            NegativeOption = negativeButton;
        }

        public string PositiveOption { get; set; }

        public bool HasPositiveOption => !string.IsNullOrEmpty(PositiveOption);

        public string NegativeOption { get; set; }

        public bool HasNegativeOption => !string.IsNullOrEmpty(NegativeOption);

        /// <summary>
        /// True when either label is non-empty; for example "OK" and "" gives true, with only
        /// HasPositiveOption set.
        /// </summary>
        public bool HasActions => HasPositiveOption || HasNegativeOption;

        public override Bundle FullBundle
        {
            get
            {
                var bundle = base.FullBundle;
                bundle.PutString(positiveKey, PositiveOption);
                bundle.PutString(negativeKey, NegativeOption);

                return bundle;
            }
        }
    }
}
