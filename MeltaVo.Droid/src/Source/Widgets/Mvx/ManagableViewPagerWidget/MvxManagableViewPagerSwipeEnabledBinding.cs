/*
 * Binds ManagableViewPager.SwipeEnabled in both directions. Booleans from the view model set the
 * pager, and the pager's SwipeEnabledStateChanged event reports its current value back. The
 * constructor subscribes to that event, and Dispose unsubscribes.
 */
using System;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;

namespace MeltaVo.Droid.Source.Widgets.Mvx.ManagableViewPagerWidget
{
	public class MvxManagableViewPagerSwipeEnabledBinding : MvxAndroidTargetBinding
	{
		public MvxManagableViewPagerSwipeEnabledBinding(ManagableViewPager widget) : base(widget)
		{
			mEnabled = View.SwipeEnabled;
			View.SwipeEnabledStateChanged += OnSwipeableChanged;
		}

		private void OnSwipeableChanged(object sender, EventArgs e)
		{
			mEnabled = View.SwipeEnabled;
			// The event arguments carry no value, so the current state is read from the pager.
			FireValueChanged(View.SwipeEnabled);
		}

		protected ManagableViewPager View => (ManagableViewPager) Target;

		#region Bound property - SwipeEnabled

		public override MvvmCross.Binding.MvxBindingMode DefaultMode => MvvmCross.Binding.MvxBindingMode.TwoWay;

		bool mEnabled;

		public override Type TargetValueType => typeof(ManagableViewPager);

		protected override void SetValueImpl(object target, object value)
		{
			var widget = target as ManagableViewPager;
			// Null is ignored. A non-null value that is not a bool fails at the unboxing cast with
			// InvalidCastException.
			if (value != null && widget != null)
			{
				widget.SwipeEnabled = (bool)value;
			}
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				View.SwipeEnabledStateChanged -= OnSwipeableChanged;
			}

			base.Dispose(isDisposing);
		}
		#endregion
	}
}
