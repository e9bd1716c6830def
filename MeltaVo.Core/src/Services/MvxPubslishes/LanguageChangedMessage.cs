/*
 * MvvmCross messenger message carrying the new language. NewLanguage is set only by the
 * constructor.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Services.MvxPubslishes
{
    public class LanguageChangedMessage : MvxMessage
    {
        public LanguageChangedMessage(object sender, LanguageType toLanguage) : base(sender)
        {
            NewLanguage = toLanguage;
        }

        public LanguageType NewLanguage { get; private set;}
    }
}
