/*
 * Event data for one scroll step: the active position, the fractional offset from it and the same
 * offset in pixels, all fixed at construction.
 */
using System;

namespace MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget
{
	public class PagerScrolledEventArgs 
		: EventArgs
	{

		public PagerScrolledEventArgs (int position, float positionOffset, int positionOffsetPixels) : base()
		{
			ActivePosition = position;
			PositionOffset = positionOffset;
			PositionOffsetPixels = positionOffsetPixels;
		}

		public int ActivePosition { get; private set; }
		public float PositionOffset{ get; private set; }
		public int PositionOffsetPixels{ get; private set; }

	}
}
