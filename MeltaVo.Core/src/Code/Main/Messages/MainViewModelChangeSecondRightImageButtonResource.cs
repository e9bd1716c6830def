/*
 * Messenger message carrying a resource name for the second right image button. The name is set
 * once in the constructor.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Main.Messages
{
    public class MainViewModelChangeSecondRightImageButtonResource : MvxMessage
    {
        public string Resource { get; private set; }

        public MainViewModelChangeSecondRightImageButtonResource(object sender, string resource) : base(sender)
        {
            Resource = resource;
        }
    }
}
