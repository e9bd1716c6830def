/*
 * Two-way MvvmCross binding for the first PIN of a DoublePincodeEntryView. The view's
 * FirstPinCompleted event sends the finished PIN to the source through FireValueChanged, and
 * SetValueImpl writes source values into FirstPin.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.DoublePincodeEntry
{
	public class MvxDoublePincodeEntryFirstPinBinding : MvxAndroidTargetBinding
	{
		private string pincode;

		public MvxDoublePincodeEntryFirstPinBinding(DoublePincodeEntryView entry) : base(entry)
		{
			pincode = entry.FirstPin;

			View.FirstPinCompleted += FirstPinCompleted;
		}

		/// <summary>
		/// The source learns of FirstPin only when this event fires, not on other changes to the
		/// property.
		/// </summary>
		private void FirstPinCompleted(object sender, PincodeEntryView.PinChangedEventArgs args)
		{
			pincode = args.Pin;
			FireValueChanged(args.Pin);
		}

		protected DoublePincodeEntryView View => (DoublePincodeEntryView) Target;
		public override Type TargetValueType => typeof(string);

		public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

		/// <summary>
		/// A null target or null value leaves FirstPin unchanged, and any non-string value throws
		/// on the cast.
		/// </summary>
		protected override void SetValueImpl(object target, object value)
		{
			if (target == null)
			{
				return;
			}

			var textValue = (string)value;
			var pinEntryView = (DoublePincodeEntryView) target;

			if (textValue != null)
			{
				pinEntryView.FirstPin = textValue;
			}
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				View.FirstPinCompleted -= FirstPinCompleted;
			}

			base.Dispose(isDisposing);
		}
	}
}
