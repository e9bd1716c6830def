/*
 * Custom MvvmCross target bindings connect a payment week card widget to a view model. The
 * abstract base passes the widget in as the binding target and exposes it typed through View. One
 * binding carries the card's PaymentWeek both ways: values from the view model are pushed into the
 * widget, and the widget's OnPaymentWeekChanged event sends the new week back through
 * FireValueChanged. The other binding takes a command one way from the view model and runs it with
 * the clicked week when the widget raises OnPayslipButtonClicked. Each binding subscribes to its
 * widget event in the constructor and unsubscribes in Dispose.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;
using MeltaVo.Core.Model;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets.PaymentWeekCardWidget;

namespace MeltaVo.Droid.Source.Widgets.Mvx.PaymentWeekCardWidget
{
    public abstract class MvxPaymentWeekCardBinding : MvxAndroidTargetBinding
    {
        protected MvxPaymentWeekCardBinding(PaymentWeekCardWidgetView widget) : base(widget)
        {
        }

        protected PaymentWeekCardWidgetView View
        {
            get { return (PaymentWeekCardWidgetView)Target; }
        }
    }

    public class MvxPaymentWeekCardPaymentBinding : MvxPaymentWeekCardBinding
    {
        private PaymentWeek mCurrentWeek;

        public MvxPaymentWeekCardPaymentBinding(PaymentWeekCardWidgetView widget) : base(widget)
        {
            mCurrentWeek = widget.PaymentWeek;
            View.OnPaymentWeekChanged += OnPaymentWeekChanged;
        }

        private void OnPaymentWeekChanged(Object sender,
            PaymentWeekChangedEventArgs args)
        {
            mCurrentWeek = args.NewPaymentWeek;
            FireValueChanged(args.NewPaymentWeek);
        }

        public override Type TargetValueType => typeof(PaymentWeek);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(Object target, Object value)
        {
            // A null target, or a null week in the check below, leaves the widget unchanged, so
            // clearing the view-model property does not clear the card.
            if (target == null)
            {
                return;
            }

            PaymentWeek paymentWeekValue = (PaymentWeek)value;
            PaymentWeekCardWidgetView widgetView = (PaymentWeekCardWidgetView)target;

            if (paymentWeekValue != null && widgetView != null)
            {
                mCurrentWeek = paymentWeekValue;
                widgetView.PaymentWeek = paymentWeekValue;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Removing the handler on disposal stops the widget from calling into this binding
                // after it is gone.
                View.OnPaymentWeekChanged -= OnPaymentWeekChanged;
            }

            base.Dispose(isDisposing);
        }
    }

    public class MvxPaymentWeekCardPayslipClickBinding : MvxPaymentWeekCardBinding
    {
        private MvvmCross.Commands.IMvxCommand mCommand;

        public MvxPaymentWeekCardPayslipClickBinding(PaymentWeekCardWidgetView widget) : base(widget)
        {
            View.OnPayslipButtonClicked += OnPayslipButtonClick;
        }

        private void OnPayslipButtonClick(Object sender, PayslipButtonClickEventArgs e)
        {
            // Clicks are ignored until a command has been bound, and whenever CanExecute rejects
            // the clicked week.
            if (mCommand == null)
            {
                return;
            }

            if (!mCommand.CanExecute(e.PaymentWeek))
            {
                return;
            }

            mCommand.Execute(e.PaymentWeek);
        }

        public override Type TargetValueType => typeof(MvvmCross.Commands.IMvxCommand);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValueImpl(Object target, Object value)
        {
            // Any value that is not an IMvxCommand sets the command to null, which disables click
            // handling.
            mCommand = value as MvvmCross.Commands.IMvxCommand;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                View.OnPayslipButtonClicked -= OnPayslipButtonClick;
            }
            base.Dispose(isDisposing);
        }
    }
}
