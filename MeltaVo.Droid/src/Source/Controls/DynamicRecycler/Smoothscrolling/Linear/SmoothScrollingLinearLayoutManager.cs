/*
 * LinearLayoutManager that builds a new ConfigurableLinearSmoothScroller for each smooth scroll,
 * using its own speed and snap type. IndexOutOfBoundsException during layout is logged rather than
 * rethrown. Any exception from starting a smooth scroll is also logged rather than rethrown. Every
 * public constructor stores the Context used to build scrollers and sets a speed of 50 and
 * snap-to-top.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Utils;
using System;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.Smoothscrolling.Linear
{
    public class SmoothScrollingLinearLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// Only the public constructors set this and call InitDefaults. After the runtime peer
        /// constructor, Context is null and SmoothScrollSpeed stays 0.
        /// </summary>
        protected Context Context { get; private set; }

        protected const float DefaultSmoothScrollSpeed = 50f;
        protected const SmoothScrollSnapType DefaultSnapType = SmoothScrollSnapType.SnapToTop;

        public SmoothScrollingLinearLayoutManager(IntPtr javaReference, JniHandleOwnership owner) : base(javaReference, owner)
        {
        }

        public SmoothScrollingLinearLayoutManager(Context context) : base(context)
        {
            Context = context;
            InitDefaults();
        }

        public SmoothScrollingLinearLayoutManager(Context context, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {
            Context = context;
            InitDefaults();
        }

        public SmoothScrollingLinearLayoutManager(Context context, IAttributeSet attrs, int defStyle, int defStyleRes) : base(context, attrs, defStyle, defStyleRes)
        {
            Context = context;
            InitDefaults();
        }

        private void InitDefaults()
        {
            SmoothScrollSpeed = DefaultSmoothScrollSpeed;
            SnapType = DefaultSnapType;
        }

        public float SmoothScrollSpeed { get; set; }

        public SmoothScrollSnapType SnapType { get; set; }




        public override void OnLayoutChildren(RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            try
            {
                // A Java IndexOutOfBoundsException from the base layout is logged and not
                // rethrown, so this layout pass ends without an error reaching the caller.
                base.OnLayoutChildren(recycler, state);
            }
            catch (Java.Lang.IndexOutOfBoundsException ex)
            {
                LogTrace.TaggedTrace("SmoothScrollingLinearLayoutManager","OnLayoutChildren error", ex);
            }
               
            
        }

        public override void SmoothScrollToPosition(RecyclerView recyclerView, RecyclerView.State state, int position)
        {
            // A new scroller is built on each call, so it picks up the current SnapType and
            // SmoothScrollSpeed.
            var smoothScroller = new ConfigurableLinearSmoothScroller(Context, this, SnapType, SmoothScrollSpeed);

            // This only updates the property; the scroller's per-pixel rate was already fixed in
            // its constructor from the same value.
            smoothScroller.SmoothScrollSpeed = SmoothScrollSpeed;
            smoothScroller.TargetPosition = position;            

            try
            {
                // Any exception here is logged and swallowed, so the caller gets no signal that
                // the scroll did not start.
                StartSmoothScroll(smoothScroller);
            
            }
            catch (Exception exc)
            {
                LogTrace.TaggedTrace("SmoothScrollingLinearLayoutManager", "StartSmoothScroll error", exc);
            }

           
        }
    }
}
