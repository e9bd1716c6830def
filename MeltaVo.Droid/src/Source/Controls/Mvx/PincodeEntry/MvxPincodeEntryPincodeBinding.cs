/*
 * Two-way binding of PincodeEntryView.Pin. PinChanged pushes each new PIN to the source through
 * FireValueChanged, and SetValueImpl writes source values back into the view.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.PincodeEntry
{
	public class MvxPincodeEntryPincodeBinding : MvxPincodeEntryBinding
	{
		private string mPincode;
		
		public MvxPincodeEntryPincodeBinding(PincodeEntryView entry) : base(entry)
		{
			mPincode = entry.Pin;
			View.PinChanged += PinChanged;
		}
		
		private void PinChanged(object sender, PincodeEntryView.PinChangedEventArgs args)
		{
			mPincode = args.Pin;
			FireValueChanged(args.Pin);
		}

		public override Type TargetValueType => typeof(string);
		
		public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

		/// <summary>
		/// A null target or null value leaves the view unchanged, and anything other than a string
		/// throws InvalidCastException.
		/// </summary>
		protected override void SetValueImpl(object target, object value)	
		{
			if (target == null)
			{
				return;
			}

			var textValue = (string)value;
			var pinEntryView = (PincodeEntryView)target;
			
			if (textValue != null)
			{
				pinEntryView.Pin = textValue;
			}
		}

		/// <summary>
		/// Unsubscribing on dispose stops the view from calling into this binding once it is torn
		/// down.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				View.PinChanged -= PinChanged;
			}

			base.Dispose(isDisposing);
		}
	}
}
