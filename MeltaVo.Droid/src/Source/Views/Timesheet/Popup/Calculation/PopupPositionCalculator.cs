/*
 * Computes vertical popup offsets from the decor view's height and the popup's measured height. A
 * separate max-height calculator always returns a fixed -1. The popup must be measured first,
 * since MeasuredHeight reads 0 before a measure pass.
 */
using Android.Views;
using System;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Calculation
{
	public class PopupPositionCalculator : Java.Lang.Object, IPopupVerticalPositionCalculator
	{
		public PopupPositionCalculator() : base()
		{ }

		public PopupPositionCalculator(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{ }

		int IPopupVerticalPositionCalculator.CalculateVerticalPositionWhenHidden(View decorView, View popupView)
		{
			// This puts the popup a full popup height below the decor view's bottom edge. For
			// example, decor 1920 and popup 600 give 2520.
			return decorView.Height + popupView.MeasuredHeight;
		}

		int IPopupVerticalPositionCalculator.CalculateVerticalPositionWhenVisible(View decorView, View popupView)
		{
			// With the same numbers, 1920 - 600 = 1320, so a popup of that height ends flush with
			// the decor view's bottom.
			return decorView.Height - popupView.MeasuredHeight;
		}
	}

	public class UndefinedPopupHeightCalculator : IMaxPopupHeightCalculator
	{
		int IMaxPopupHeightCalculator.CalculateMaximumHeight()
		{
			return -1;
		}
	}
}
