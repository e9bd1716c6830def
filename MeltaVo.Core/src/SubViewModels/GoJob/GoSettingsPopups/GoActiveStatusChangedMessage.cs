/*
 * Messenger message carrying a changed Go status. The sender is passed to the MvxMessage base, and
 * the status can only be set through the constructor.
 */
using MeltaVo.Core.Model.Entities;
using MvvmCross.Plugin.Messenger;
using GoStatus = MeltaVo.Core.Code.Go.Common.GoStatus;

namespace MeltaVo.Core.SubViewModels.GoJob.GoSettingsPopups
{
    public class GoActiveStatusChangedMessage : MvxMessage
    {
        public GoStatus UpdatedGoStatus { get; private set; }

        public GoActiveStatusChangedMessage(object sender, GoStatus updatedGoStatus) : base(sender)
        {
            UpdatedGoStatus = updatedGoStatus;
        }
    }
}
