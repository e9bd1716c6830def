/*
 * Base class for wheel picker bindings. It exposes the bound target as a WheelView, so subclasses
 * can subscribe to wheel events without casting.
 */
using MvvmCross.Platforms.Android.Binding.Target;
using MeltaVo.Droid.Source.Controls.PickerWheel;

namespace MeltaVo.Droid.Source.Controls.Mvx.PickerWheel
{
	public abstract class MvxWheelPickerBinding : MvxAndroidTargetBinding
	{
		protected MvxWheelPickerBinding(WheelView wheel) : base(wheel)
		{
		}
		
		protected WheelView WheelView => (WheelView) Target;
	}
}
