/*
 * Executes a bound async command when a PincodeEntryView raises PinCompleted, reaching the view
 * through the shared pincode entry base. The binding is one way: the command flows from the source
 * and nothing is sent back.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Commands;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.PincodeEntry
{
	public class MvxPincodeCompletedEventBinding : MvxPincodeEntryBinding
	{
		private IMvxAsyncCommand mCompletedCommand;

		public MvxPincodeCompletedEventBinding(PincodeEntryView entry) : base(entry)
		{
			View.PinCompleted += OnPinCompleted;
		}

		/// <summary>
		/// The handler takes plain EventArgs, so no PIN reaches the command, which is given null.
		/// </summary>
		private void OnPinCompleted(object sender, EventArgs e)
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

		public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
		public override Type TargetValueType => typeof(IMvxAsyncCommand);

		protected override void SetValueImpl(object target, object value)
		{
			mCompletedCommand = value as IMvxAsyncCommand;
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && View != null)
			{
				View.PinCompleted -= OnPinCompleted;
			}

			base.Dispose(isDisposing);
		}
	}
}
