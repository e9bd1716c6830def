/*
 * Moves a view vertically so that its top sits a fixed gap above either another view's top or a
 * given screen Y. Each Set call stores the target, raises layoutChanged and subscribes its handler
 * to the root view's GlobalLayout only once. The handler clears the flag and applies SetY, so
 * later layout passes leave the view alone until the next Set call. The gap is 10 dp plus the
 * caller's extraPadding. Both handlers share the flag and extraPadding. Dispose unhooks both
 * handlers.
 */
using System;
using Android.Util;
using Android.Views;

namespace MeltaVo.Droid.Source.Helpers
{
	public class PositionHelper : IDisposable
	{
		private bool layoutChanged;
		private bool onTopOfOtherViewSubscribed;
		private bool onPositionSubscribed;
		
		private View view;
		private View basedOnView;
		private View rootView;
		
		private int normalPadding;
		private int extraPadding;
		private int position;

		public PositionHelper(View view, View rootView)
		{
			this.view = view;
			this.rootView = rootView;

			normalPadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, rootView.Resources.DisplayMetrics);
		}

		public void SetViewOnTopOfOtherView(View basedOnView, int extraPadding = 0)
		{
			this.basedOnView = basedOnView;
			this.extraPadding = extraPadding;
			layoutChanged = true;

			if (!onTopOfOtherViewSubscribed)
			{
				rootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutWithView;
				onTopOfOtherViewSubscribed = true;
			}
		}

		public void SetViewBasedOnPosition(int position, int extraPadding = 0)
		{
			this.position = position;
			this.extraPadding = extraPadding;
			layoutChanged = true;

			if (!onPositionSubscribed)
			{
				rootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutWithPosition;
				onPositionSubscribed = true;
			}
		}

		private void OnGlobalLayoutWithView(object sender, EventArgs e)
		{
			if (layoutChanged)
			{
				layoutChanged = false;

				int[] currentViewLocation = new int[2];
				int[] basedOnViewLocation = new int[2];

				view.GetLocationOnScreen(currentViewLocation);
				basedOnView.GetLocationOnScreen(basedOnViewLocation);

				int currentY = (int)view.GetY();
				int currentViewLocationY = currentViewLocation[1];
				// Screen Y minus translated Y gives the screen Y of the view's zero position. For
				// example, a screen Y of 500 and a GetY of 300 give 200. A target at screen 900
				// then becomes 700, and with 20 px normal padding and 5 px extra padding it ends
				// at 675.
				int realCurrentY = currentViewLocationY - currentY;

				int basedOnViewLocationY = basedOnViewLocation[1];
				basedOnViewLocationY -= realCurrentY;

				basedOnViewLocationY -= normalPadding;
				basedOnViewLocationY -= extraPadding;

				view.SetY(basedOnViewLocationY);
			}
		}

		private void OnGlobalLayoutWithPosition(object sender, EventArgs e)
		{
			if (layoutChanged)
			{
				layoutChanged = false;

				int[] currentViewLocation = new int[2];

				view.GetLocationOnScreen(currentViewLocation);

				int currentY = (int)view.GetY();
				int currentViewLocationY = currentViewLocation[1];
				int realCurrentY = currentViewLocationY - currentY;

				// The position is treated as a screen Y and converted to the view's coordinates
				// the same way.
				int viewLocationY = position;
				viewLocationY -= realCurrentY;

				viewLocationY -= normalPadding;
				viewLocationY -= extraPadding;

				view.SetY(viewLocationY);
			}
		}

		public void Dispose()
		{
			rootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutWithPosition;
			rootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutWithView;
		}
	}
}
