/*
 * Internal message that holds an expiry moment; GoUtils recomputes its countdown title from
 * ExpireDate on every read, and the title is never cached.
 */
namespace MeltaVo.Core.Model.Messages.Internal
{
    using MeltaVo.Core.Utils;
    using System;

    public class InternalMessageGoWait : InternalMessage
    {
        public DateTime ExpireDate { get; set; }

        public string CountdownTitle
        {
            get
            {
                return GoUtils.GetGoRegistrationTimerText(ExpireDate);
            }
        }
    }
}
