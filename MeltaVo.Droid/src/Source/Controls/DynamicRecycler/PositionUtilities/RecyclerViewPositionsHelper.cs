/*
 * Finds the first and last visible, or completely visible, adapter positions by scanning the
 * attached children of the layout manager. Each public finder passes a scan direction and
 * visibility mode to FindOneVisibleChild. That method builds an OrientationHelper for the current
 * scroll axis and compares each child's decorated edges with the padded bounds of the list. The
 * first child that matches is mapped back to its adapter position, or RecyclerView.NoPosition is
 * returned when none matches. ItemCount returns 0 when no layout manager is set.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.PositionUtilities
{
    /**
     * Helper for RecyclerView. This helper tries to improve the retrieval speed of the first visible positions in the recyclerview.
     */
    public class RecyclerViewPositionsHelper
    {
        private readonly RecyclerView mRecyclerView;
        /// <summary>
        /// Re-read from the recycler on every access, so a later SetLayoutManager call takes effect
        /// immediately.
        /// </summary>
        private RecyclerView.LayoutManager mLayoutManager { get => mRecyclerView?.GetLayoutManager(); }

        private RecyclerViewPositionsHelper(RecyclerView recycler)
        {
            mRecyclerView = recycler;

        }

        /// <summary>
        /// A null recycler is rejected with ArgumentException, and the constructor is private, so
        /// every instance holds a non-null recycler.
        /// </summary>
        public static RecyclerViewPositionsHelper CreateHelper(RecyclerView recycler)
        {
            if (recycler == null)
            {
                throw new System.ArgumentException("Failed to create a new instance of the RecyclerViewPositionsHelper: recycler was null!");
            }
            return new RecyclerViewPositionsHelper(recycler);
        }


        public int ItemCount
        {
            get
            { 
                // Counts all adapter items known to the layout manager, not only the attached
                // children.
                return mLayoutManager == null ? 0 : mLayoutManager.ItemCount;
            }
        }


        public int FindFirstVisibleItemPosition()
        {
            // Scans forward from child 0; with completelyVisible false, the first child
            // overlapping the padded area is returned.
            View child = FindOneVisibleChild(0, mLayoutManager.ChildCount, false, true);
            return child == null ? RecyclerView.NoPosition : mRecyclerView.GetChildAdapterPosition(child);

        }

        public int FindFirstCompletelyVisiblieItemPosition()
        {
            // Returns the first child lying fully inside the padded bounds, with no partial
            // fallback.
            View child = FindOneVisibleChild(0, mLayoutManager.ChildCount, true, false);
            return child == null ? RecyclerView.NoPosition : mRecyclerView.GetChildAdapterPosition(child);
        }

        public int FindLastVisibleItemPosition()
        {
            // Scans backwards from the last attached child; toIndex -1 is exclusive, so the loop
            // stops after index 0.
            View child = FindOneVisibleChild(mLayoutManager.ChildCount - 1, -1, false, true);
            return (child == null ? RecyclerView.NoPosition : mRecyclerView.GetChildAdapterPosition(child));
        }

        public int FindLastCompletelyVisibleItemPosition()
        {
            View child = FindOneVisibleChild(mLayoutManager.ChildCount - 1, -1, true, false);
            return (child == null ? RecyclerView.NoPosition : mRecyclerView.GetChildAdapterPosition(child));
        }

        private View FindOneVisibleChild(int fromIndex, int toIndex, bool completelyVisible, bool acceptPartiallyVisible)
        {
            OrientationHelper helper = CreateOrientationHelper();
            int start = helper.StartAfterPadding;
            int end = helper.EndAfterPadding;
            // Scans forward when toIndex is above fromIndex, otherwise backward; toIndex itself is
            // never visited.
            int next = toIndex > fromIndex ? 1 : -1;
            View partiallyVisible = null; 

            // go through each child in our layout. And use it's positioning with our recyclerview to check if it's visivle and if it's partially or completely visible...
            for (int i = fromIndex; i != toIndex; i += next)
            {
                View child = mLayoutManager.GetChildAt(i);
                int childStart = helper.GetDecoratedStart(child);
                int childEnd = helper.GetDecoratedEnd(child);

                // Uses strict comparisons, so a child that ends exactly at start is not visible.
                // Example with start 0 and end 1000: a child spanning 950 to 1100 overlaps the
                // area but is not complete.
                if (childStart < end && childEnd > start)
                {
                    if (completelyVisible)
                    {
                        if (childStart >= start && childEnd <= end)
                        {
                            return child;
                        } else if (acceptPartiallyVisible && partiallyVisible == null)
                        {
                            // Keeps only the first partially visible child in scan order, and
                            // returns it when no child is fully visible.
                            partiallyVisible = child;
                        }
                    } else
                    {
                        return child;
                    }
                }
            }

            return partiallyVisible;
        }

        private OrientationHelper CreateOrientationHelper()
        {
            OrientationHelper helper;
            // Uses a vertical helper for vertically scrolling layouts, and a horizontal one
            // otherwise, including layouts that scroll in neither direction.
            if (mLayoutManager.CanScrollVertically())
            {
                helper = OrientationHelper.CreateVerticalHelper(mLayoutManager);
            } else
            {
                helper = OrientationHelper.CreateHorizontalHelper(mLayoutManager);
            }

            return helper;
        }
    }
}
