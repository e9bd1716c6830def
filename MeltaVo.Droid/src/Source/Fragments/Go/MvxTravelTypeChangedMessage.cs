/*
 * Messenger message carrying only its sender, with no extra payload.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Droid.Source.Fragments.Go
{
    public class MvxTravelTypeChangedMessage : MvxMessage
    {
        public MvxTravelTypeChangedMessage(object sender) : base(sender)
        {
        }
    }
}
