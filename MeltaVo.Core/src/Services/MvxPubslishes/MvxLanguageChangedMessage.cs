/*
 * Messenger message published with its sender and the newly chosen language; subscribers read the
 * language from NewLanguage.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Services.MvxPubslishes {
    public class MvxLanguageChangedMessage : MvxMessage {
        public MvxLanguageChangedMessage(object sender, LanguageType toLanguage)
            : base(sender) {
            NewLanguage = toLanguage;
        }

        public LanguageType NewLanguage { get; private set; }
    }
}
