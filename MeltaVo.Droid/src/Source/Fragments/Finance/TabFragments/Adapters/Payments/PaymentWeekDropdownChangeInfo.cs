/*
 * Carries one payment dropdown change from a payment week row to the adapter: the row's adapter
 * position, the payment's index within that week, and whether it expanded, with IsCollapse as its
 * negation.
 */
namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.Payments
{
    public class PaymentWeekDropdownChangeInfo
    {
        public PaymentWeekDropdownChangeInfo(int adapterPosition, int paymentIndexInWeek, bool isExpandChange)
        {
            Position = adapterPosition;
            PaymentIndex = paymentIndexInWeek;
            IsExpand = isExpandChange;
        }

        public int Position { get; private set; }

        public int PaymentIndex { get; private set; }

        public bool IsExpand { get; private set; }

        public bool IsCollapse => !IsExpand;
    }
}
