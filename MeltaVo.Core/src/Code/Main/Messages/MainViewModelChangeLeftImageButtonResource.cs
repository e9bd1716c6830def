/*
 * Messenger message carrying a resource name for the left image button. The name is fixed at
 * construction.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Main.Messages
{
    public class MainViewModelChangeLeftImageButtonResource : MvxMessage
    {
        public string Resource { get; private set; }

        public MainViewModelChangeLeftImageButtonResource(object sender, string resource) : base(sender)
        {
            Resource = resource;
        }
    }
}
