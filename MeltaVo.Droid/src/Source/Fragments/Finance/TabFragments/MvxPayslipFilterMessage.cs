/*
 * MvvmCross messenger message that carries a PaymentWeek, fixed at construction, to subscribers of
 * this message type.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments
{
    public class MvxPayslipFilterMessage : MvxMessage
    {
        public MvxPayslipFilterMessage(object sender, PaymentWeek paymentWeek) : base(sender)
        {
            PaymentWeek = paymentWeek;
        }

        public PaymentWeek PaymentWeek { get; private set; }
    }
}
