/*
 * MvvmCross messenger message carrying a ServiceStatus value. The value is fixed at construction
 * for subscribers to inspect.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Services.MvxPubslishes
{
    public class MvxServiceResponseStatusMessage : MvxMessage
    {
        public MvxServiceResponseStatusMessage(object sender, ServiceStatus status) : base(sender)
        {
            ServiceResponseStatus = status;
        }

        public ServiceStatus ServiceResponseStatus { get; private set; }
    }
}
