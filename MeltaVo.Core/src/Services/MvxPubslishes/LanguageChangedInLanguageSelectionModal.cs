/*
 * MvvmCross messenger message carrying nothing but its sender; subscribers react to its type
 * alone.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Services.MvxPubslishes
{
    public class LanguageChangedInLanguageSelectionModal : MvxMessage
    {
        public LanguageChangedInLanguageSelectionModal(object sender)
            : base(sender)
        {
        }
    }
}
