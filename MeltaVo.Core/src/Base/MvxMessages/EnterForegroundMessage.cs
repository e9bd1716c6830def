using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Base.MvxMessages
{
    /// <summary>
    /// Used to be able to react on foreground to run a certain function.
    /// </summary>
    public class EnterForegroundMessage : MvxMessage
    {
        /// <summary>
        /// Published when the app returns to the foreground, so subscribers can resume or refresh
        /// work.
        /// </summary>
        public EnterForegroundMessage(object sender) : base(sender)
        {
        }
    }
}
