/*
 * MvvmCross messenger message that carries one go-timer legacy message identifier string, fixed at
 * construction, along with the sender given to the base MvxMessage.
 */
namespace MeltaVo.Core.Code.Home.Messages
{
    using MvvmCross.Plugin.Messenger;

    public class HomeSubViewModelStartGoTimerMessage : MvxMessage
    {
        public string GoTimerLegacyMessageIdentifier { get; private set; }

        public HomeSubViewModelStartGoTimerMessage(object sender, string goTimerLegacyMessageIdentifier) : base(sender)
        {
            GoTimerLegacyMessageIdentifier = goTimerLegacyMessageIdentifier;
        }
    }
}
