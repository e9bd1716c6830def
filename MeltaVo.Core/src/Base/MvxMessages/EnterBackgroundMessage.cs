using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Base.MvxMessages
{
    /// <summary>
    /// Used to be able to react on background to run a certain function.
    /// </summary>
    public class EnterBackgroundMessage : MvxMessage
    {
        /// <summary>
        /// Published when the app goes to the background, so subscribers can pause work such as
        /// sync loops.
        /// </summary>
        public EnterBackgroundMessage(object sender) : base(sender)
        {
        }
    }
}
