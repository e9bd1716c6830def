/*
 * Forwards RecyclerView scroll callbacks to a .NET Action, passing the recycler and its deltas in
 * a new RecyclerScrollInfo on each call.
 */
using System;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ScollListeners
{
    public class SimpleRecyclerScrollListener : RecyclerView.OnScrollListener
    {
        private Action<RecyclerScrollInfo> mScrollAction;

        /// <summary>
        /// This runtime peer constructor sets no action, so scrolls are ignored on such instances.
        /// </summary>
        public SimpleRecyclerScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SimpleRecyclerScrollListener(Action<RecyclerScrollInfo> onScroll)
        {
           mScrollAction = onScroll;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            // A null action is allowed; the base handler has already run.
            if (mScrollAction != null)
            {
                mScrollAction.Invoke(new RecyclerScrollInfo(recyclerView, dx, dy));
            }
        }
    }
}
