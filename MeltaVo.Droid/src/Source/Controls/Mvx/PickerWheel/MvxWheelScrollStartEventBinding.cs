/*
 * Handles the start of a wheel scroll the same way the scroll-finished binding handles the end.
 * ScrollStarted triggers the command last set by SetValueImpl, if there is one and it can execute.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Commands;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.PickerWheel
{
	public class MvxWheelScrollStartEventBinding : MvxWheelPickerBinding
	{
		private IMvxAsyncCommand mScrollStartedCommand;
		
		public MvxWheelScrollStartEventBinding(MeltaVo.Droid.Source.Controls.PickerWheel.WheelView wheel) : base(wheel)
		{
			WheelView.ScrollStarted += OnWheelScrollStarted;
		}

		/// <summary>
		/// CanExecute and ExecuteAsync both receive null, and the WheelEventArgs are not used.
		/// </summary>
		private void OnWheelScrollStarted(object sender, WheelEventArgs e)
		{
			if (mScrollStartedCommand == null)
			{
				return;
			}

			if (!mScrollStartedCommand.CanExecute(null))
			{
				return;
			}
			
			// This can be awaited
			// ReSharper disable once UnusedVariable
			var task = mScrollStartedCommand.ExecuteAsync(null);
		}

		public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
		
		public override Type TargetValueType => typeof(IMvxAsyncCommand);

		/// <summary>
		/// Rebinding replaces the stored command. A null or non-async command value disables the
		/// handler until a new command arrives.
		/// </summary>
		protected override void SetValueImpl(object target, object value)
		{
			mScrollStartedCommand = value as IMvxAsyncCommand;
		}
		
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && WheelView != null)
			{
				WheelView.ScrollStarted -= OnWheelScrollStarted;
			}

			base.Dispose(isDisposing);
		}
	}
}
