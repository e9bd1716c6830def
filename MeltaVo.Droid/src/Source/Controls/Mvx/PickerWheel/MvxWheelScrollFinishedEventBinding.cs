/*
 * Executes a bound async command when a WheelView raises ScrollFinished. The constructor
 * subscribes to the event, SetValueImpl stores whatever command the source binds, and Dispose
 * unsubscribes.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Commands;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.PickerWheel
{
	public class MvxWheelScrollFinishedEventBinding : MvxWheelPickerBinding
	{
		private IMvxAsyncCommand mScrollFinishedCommand;

		public MvxWheelScrollFinishedEventBinding(MeltaVo.Droid.Source.Controls.PickerWheel.WheelView wheel) : base(
			wheel)
		{
			WheelView.ScrollFinished += OnWheelScrollFinished;
		}

		/// <summary>
		/// If no command is bound yet or CanExecute is false, the end of the scroll is ignored. The
		/// started task is not awaited, so the wheel's event dispatch is not held up.
		/// </summary>
		private void OnWheelScrollFinished(object sender, WheelEventArgs e)
		{
			if (mScrollFinishedCommand == null)
			{
				return;
			}

			if (!mScrollFinishedCommand.CanExecute(null))
			{
				return;
			}

			// This can be awaited
			// ReSharper disable once UnusedVariable
			var task = mScrollFinishedCommand.ExecuteAsync(null);
		}

		/// <summary>
		/// OneWay: the command flows only from the source to this binding, and this class never
		/// calls FireValueChanged.
		/// </summary>
		public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

		public override Type TargetValueType => typeof(IMvxAsyncCommand);

		protected override void SetValueImpl(object target, object value)
		{
			mScrollFinishedCommand = value as IMvxAsyncCommand;
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && WheelView != null)
			{
				WheelView.ScrollFinished -= OnWheelScrollFinished;
			}

			base.Dispose(isDisposing);
		}
	}
}
