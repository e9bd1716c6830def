/*
 * Holds the views of one payment week row and forwards the card widget's payslip click and
 * single-payment dropdown events to adapter callbacks. The payslip callback receives the Key
 * assigned during binding. The dropdown callback receives a PaymentWeekDropdownChangeInfo built
 * from the holder's current adapter position. Handlers attached in the constructor are removed in
 * Dispose.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Widgets;
using PaymentWeekCardWidget = MeltaVo.Droid.Source.Widgets.PaymentWeekCardWidget;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Adapters.Payments
{
    public class PaymentWeekViewHolder : RecyclerView.ViewHolder
    {
        Action<string> mPayslipButtonClickAction;
        Action<PaymentWeekDropdownChangeInfo> mPaymentStateChangeAction;

        public PaymentWeekViewHolder(View view, Action<string> onPayslipButtonClick, Action<PaymentWeekDropdownChangeInfo> mOnPaymentStateChange) : base(view)
        {
            mPayslipButtonClickAction = onPayslipButtonClick;
            mPaymentStateChangeAction = mOnPaymentStateChange;

            PaymentWeekCard = view.FindViewById<PaymentWeekCardWidgetView>(Resource.Id.paymentWeekCard);
            RefreshTimeLayout = view.FindViewById<LinearLayout>(Resource.Id.refreshTimeTextWrapper);
            RefreshTimeTextView = view.FindViewById<SmallTextView>(Resource.Id.refreshTimeText);

            PaymentWeekCard.OnPayslipButtonClicked += OnPayslipButtonClick;
            PaymentWeekCard.OnSinglePaymentStateChanged += OnSinglePaymentStateChanged;
        }

        void OnPayslipButtonClick(object sender, PaymentWeekCardWidget.PayslipButtonClickEventArgs args)
        {
            mPayslipButtonClickAction?.Invoke(Key);
        }

        void OnSinglePaymentStateChanged(object sender, PaymentWeekCardWidget.PaymentDropdownStateChangedEventArgs e)
        {
            // AdapterPosition is -1 when the holder has no current position, so such events are
            // dropped rather than being stored under an invalid position.
            if (mPaymentStateChangeAction != null && AdapterPosition != -1)
            {
                // Any dropdown state other than Expanded is reported as a collapse.
                var info = new PaymentWeekDropdownChangeInfo(AdapterPosition, e.PaymentIndex, e.State.Equals(Layouts.LinearDropdown.LinearDropdownState.Expanded));
                mPaymentStateChangeAction(info);
            }
        }

        /// <summary>
        /// Set by the adapter on each bind so clicks report the week currently shown.
        /// </summary>
        public string Key { get; set; }

        public PaymentWeekCardWidgetView PaymentWeekCard { get; private set; }

        public LinearLayout RefreshTimeLayout { get; private set; }

        public SmallTextView RefreshTimeTextView { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches from the card widget so it stops calling into a disposed holder.
                PaymentWeekCard.OnPayslipButtonClicked -= OnPayslipButtonClick;
                PaymentWeekCard.OnSinglePaymentStateChanged -= OnSinglePaymentStateChanged;
            }

            base.Dispose(disposing);
        }
    }
}
