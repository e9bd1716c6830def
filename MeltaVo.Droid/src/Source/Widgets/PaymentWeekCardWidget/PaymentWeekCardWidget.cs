/*
 * Event argument types for the payment week card carry the newly selected payment week, the week
 * whose payslip button was clicked, and a dropdown's index together with its new
 * LinearDropdownState. Each value is set once in the constructor and cannot be changed by callers
 * afterwards, because every setter is private.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Model;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Widgets.PaymentWeekCardWidget
{
    public class PaymentWeekChangedEventArgs : EventArgs
    {
        public PaymentWeekChangedEventArgs(PaymentWeek week)
        {
            NewPaymentWeek = week;
        }

        public PaymentWeek NewPaymentWeek { get; private set; }
    }

    public class PayslipButtonClickEventArgs : EventArgs
    {
        public PayslipButtonClickEventArgs(PaymentWeek week)
        {
            PaymentWeek = week;
        }

        public PaymentWeek PaymentWeek { get; private set; }
    }

    public class PaymentDropdownStateChangedEventArgs : EventArgs
    {
        public PaymentDropdownStateChangedEventArgs(int index, LinearDropdownState newState)
        {
            PaymentIndex = index;
            State = newState;
        }

        public int PaymentIndex { get; private set; }
        public LinearDropdownState State { get; private set; }
    }
}
