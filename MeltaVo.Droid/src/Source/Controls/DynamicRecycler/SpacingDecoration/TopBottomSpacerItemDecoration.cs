/*
 * Item decoration that adds extra top spacing above the adapter's first item and extra bottom
 * spacing below its last.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.SpacingDecoration
{
    public class TopBottomSpacerItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly int mTopSpacing = 0;
        private readonly int mBottomSpacing = 0;


        public TopBottomSpacerItemDecoration(int topSpacing, int bottomSpacing)
        {
            mTopSpacing = topSpacing;
            mBottomSpacing = bottomSpacing;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);
          
            int itemCount = parent.GetAdapter().ItemCount;
            // A view being removed can report NoPosition (-1), so it gets neither spacing. A
            // single-item list gets both spacings.
            int viewPosition = parent.GetChildAdapterPosition(view);

            if (viewPosition == 0)
            {
                // Adds to the value the base left in outRect instead of overwriting it.
                outRect.Top = outRect.Top + mTopSpacing;
            }

            if (viewPosition == itemCount - 1)
            {
                outRect.Bottom = outRect.Bottom + mBottomSpacing;
            }
        }
    }
}
