/*
 * Two-way MvvmCross binding for the Pin of a NewPincodeEntryView. Each PinChanged event pushes the
 * new PIN to the source, and values set from the source are written back into the view's Pin.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.NewPincodeEntry
{
	public class MvxNewPincodeEntryBinding : MvxAndroidTargetBinding
	{
		private string pincode;
		
		public MvxNewPincodeEntryBinding(NewPincodeEntryView entry) : base(entry)
		{
			pincode = entry.Pin;

			View.PinChanged += PinChanged;
		}
		
		private void PinChanged(object sender, PincodeEntryView.PinChangedEventArgs args)
		{
			pincode = args.Pin;
			FireValueChanged(args.Pin);
		}
		
		protected NewPincodeEntryView View => (NewPincodeEntryView) Target;
		public override Type TargetValueType => typeof(string);

		public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

		/// <summary>
		/// A null target or null value is ignored, and a non-string value throws on the cast.
		/// </summary>
		protected override void SetValueImpl(object target, object value)
		{
			if (target == null)
			{
				return;
			}

			var textValue = (string)value;
			var pinEntryView = (NewPincodeEntryView)target;
			
			if (textValue != null)
			{
				pinEntryView.Pin = textValue;
			}
		}
		
		/// <summary>
		/// Detaching the handler stops the view from keeping this binding alive and from calling
		/// into it after disposal.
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
