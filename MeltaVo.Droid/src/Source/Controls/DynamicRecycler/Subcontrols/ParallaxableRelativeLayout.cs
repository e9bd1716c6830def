/*
 * Header layout that clips the drawing of its children when its DynamicRecyclerView uses parallax
 * headers. The bottom of the clip is moved by an offset set through SetClipY. SetClipY also
 * triggers a redraw.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.Subcontrols
{
	public class ParallaxableRelativeLayout : RelativeLayout
	{
		private DynamicRecyclerView mRecycler;

		private int mOffset;
		public ParallaxableRelativeLayout(System.IntPtr intpr, JniHandleOwnership handle):base(intpr, handle)
		{
		}

		public ParallaxableRelativeLayout(Context context, DynamicRecyclerView recycler) : base(context)
		{
			mRecycler = recycler;
		}

		protected override void DispatchDraw(Canvas canvas)
		{
			// Clip view depending on recyclerView Location.
			if (mRecycler.UsesParallaxHeaders)
			{
                // A negative offset raises the bottom of the clip and hides the lower part of the
                // header; 0 clips to the layout's own bottom edge.
                var rect = new RectF(Left, Top, Right, (Bottom + mOffset));
                canvas.ClipRect(rect);
			}

			base.DispatchDraw(canvas);
		}

		public void SetClipY(int offset)
		{
			mOffset = offset;
			Invalidate();
		}
	}
}
