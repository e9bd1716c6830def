/*
 * Messenger message carrying a divider-hidden flag. The flag is fixed at construction because its
 * setter is private.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Main.Messages
{
    public class MainViewModelChangeDividerVisibilityMessage : MvxMessage
    {
        public bool IsHidden { get; private set; }

        public MainViewModelChangeDividerVisibilityMessage(object sender, bool isHidden) : base(sender)
        {
            IsHidden = isHidden;
        }
    }
}
