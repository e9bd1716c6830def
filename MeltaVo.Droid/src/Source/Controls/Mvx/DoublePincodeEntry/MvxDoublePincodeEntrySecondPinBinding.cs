/*
 * MvvmCross two-way target binding for the second pin of a DoublePincodeEntryView. Completing the
 * second pin pushes that pin to the source. Values from the source are written into SecondPin. The
 * constructor subscribes to SecondPinCompleted, and Dispose removes the handler.
 */
using MvvmCross.Platforms.Android.Binding.Target;
using System;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.DoublePincodeEntry
{
    public class MvxDoublePincodeEntrySecondPinBinding : MvxAndroidTargetBinding
    {
        private string pincode;

        public MvxDoublePincodeEntrySecondPinBinding(DoublePincodeEntryView entry) : base(entry)
        {
            pincode = entry.FirstPin;
            View.SecondPinCompleted += SecondPinCompleted;
        }

        private void SecondPinCompleted(object sender, PincodeEntryView.PinChangedEventArgs args)
        {
            pincode = args.Pin;
            // Pushes the completed pin to the bound source property.
            FireValueChanged(args.Pin);
        }

        protected DoublePincodeEntryView View => (DoublePincodeEntryView) Target;

        public override Type TargetValueType => typeof(string);

        public override MvvmCross.Binding.MvxBindingMode DefaultMode => MvvmCross.Binding.MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            if (target is null)
            {
                return;
            }

            // The cast throws for a non-string value. A null value leaves SecondPin unchanged, so
            // the source cannot clear it.
            string pin = (string) value;
            var entry = (DoublePincodeEntryView) target;

            if (pin is not null)
            {
                entry.SecondPin = pin;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Detaching only on explicit disposal releases the view's reference to this
                // binding.
                View.SecondPinCompleted -= SecondPinCompleted;
            }

            base.Dispose(isDisposing);
        }
    }
}
