/*
 * List group that uses a PaymentWeek as its header and that week's Payments as its items, with an
 * optional tap callback.
 */
using System;

namespace MeltaVo.Core.Model.ListModels.Payments
{
    public class PaymentWeekListGroup : AbstractListGroup<PaymentWeek, Payment>
    {
        public PaymentWeekListGroup(PaymentWeek week) : this(week, null)
        {
        }

        /// <summary>
        /// week.Payments is read before the base constructor runs, so a null week throws
        /// NullReferenceException.
        /// </summary>
        public PaymentWeekListGroup(PaymentWeek week, Action<Payment> onTap = null) : base(week, week.Payments, onTap)
        {
        }
    }
}
