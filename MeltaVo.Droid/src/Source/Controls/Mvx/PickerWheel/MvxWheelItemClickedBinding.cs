/*
 * Turns a wheel's ItemClicked event into a run of a bound IMvxAsyncCommand. The command arrives
 * one way from the source through SetValueImpl and is kept in a field that the click handler
 * reads.
 */
using System;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Commands;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Controls.Mvx.PickerWheel
{
	public class MvxWheelItemClickedBinding : MvxWheelPickerBinding
	{
		private IMvxAsyncCommand mItemClickCommand;
		
		public MvxWheelItemClickedBinding(MeltaVo.Droid.Source.Controls.PickerWheel.WheelView wheel) : base(wheel)
		{
		   WheelView.ItemClicked += OnWheelItemClick;
		}
		
		/// <summary>
		/// The clicked item in WheelItemEventArgs is not forwarded, and the command always receives
		/// null.
		/// </summary>
		private void OnWheelItemClick(object sender, WheelItemEventArgs e)
		{
			if (mItemClickCommand == null)
			{
				return;
			}

			if (!mItemClickCommand.CanExecute(null))
			{
				return;
			}
			
			// This can be awaited
			// ReSharper disable once UnusedVariable
			var task = mItemClickCommand.ExecuteAsync(null);
		}

		public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
		
		public override Type TargetValueType => typeof(IMvxAsyncCommand);

		/// <summary>
		/// Any value that is not an IMvxAsyncCommand, including a plain command, becomes null, and
		/// clicks are then ignored.
		/// </summary>
		protected override void SetValueImpl(object target, object value)
		{
			mItemClickCommand = value as IMvxAsyncCommand;
		}
		
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && WheelView != null)
			{
				WheelView.ItemClicked -= OnWheelItemClick;
			}

			base.Dispose(isDisposing);
		}
	}
}
