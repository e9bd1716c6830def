/*
 * Runs a bound async command when a NewPincodeEntryView raises PinCompleted. The source supplies
 * the command through SetValueImpl, and the handler checks that it exists and can execute before
 * starting it.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.NewPincodeEntry
{
	public class MvxNewPincodeEntryCompletedBinding : MvxAndroidTargetBinding
	{
		private IMvxAsyncCommand mCompletedCommand;
		
		public MvxNewPincodeEntryCompletedBinding(NewPincodeEntryView entry) : base(entry)
		{
			View.PinCompleted += PinCompleted;
		}
		
		/// <summary>
		/// The PIN in the event args is not passed on: CanExecute and ExecuteAsync both get null,
		/// and the returned task is dropped so the handler returns at once.
		/// </summary>
		private void PinCompleted(object sender, PincodeEntryView.PinChangedEventArgs args)
		{
		   if (mCompletedCommand == null)
			{
				return;
			}

			if (!mCompletedCommand.CanExecute(null))
			{
				return;
			}
			
			// This can be awaited
			// ReSharper disable once UnusedVariable
			var task = mCompletedCommand.ExecuteAsync(null);
		}
		
		protected NewPincodeEntryView View => (NewPincodeEntryView) Target;
		
		public override Type TargetValueType => typeof(IMvxAsyncCommand);

		public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;
	
		protected override void SetValueImpl(object target, object value)
		{
			mCompletedCommand = value as IMvxAsyncCommand;
		}
		
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && View != null)
			{
				View.PinCompleted -= PinCompleted;
			}

			base.Dispose(isDisposing);
		}
	}
}
