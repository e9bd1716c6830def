/*
 * Detects the soft keyboard by watching a different view, the activity root. On each of that
 * view's global layouts it compares the root's height with the window's visible display frame. The
 * root is either passed to the constructor or looked up by the rgn_rootView id after this layout's
 * first global layout, and only then is the listener on it attached. A difference above 100 pixels
 * counts as shown and passes that difference on. Anything else counts as hidden, so hidden is
 * reported again on every root layout while no keyboard is open.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection.DetectingExceptions;

namespace MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection
{
    public class FullscreenSoftkeyboardDetectingLinearLayout : BaseSoftKeyboardDetectingLinearLayout
    {
        /// <summary>
        /// Minimum gap in pixels between the root height and the visible frame height for the
        /// keyboard to count as shown.
        /// </summary>
        private const int SoftKeyboardVisibilityTreshHold = 100;

        private View mActivityRootView;
        private bool mActivityRootViewResolved = false;
        private bool mActivityRootLayoutListenerInitialized = false;
        /// <summary>
        /// Stays -1 when no id is configured, and ResolveActivityRootView then skips the lookup.
        /// </summary>
        private int mActivityRootViewId = -1;

        public FullscreenSoftkeyboardDetectingLinearLayout(IntPtr javaReference, JniHandleOwnership owner) : base(javaReference, owner) { }

        /// <summary>
        /// Views made this way subscribe to GlobalLayout and listen to the given root view after
        /// the first layout.
        /// </summary>
        public FullscreenSoftkeyboardDetectingLinearLayout(Context context, View activityRootView) : base(context)
        {
            mActivityRootView = activityRootView;

            ViewTreeObserver.GlobalLayout += OnLayoutPerformed;
        }

        public FullscreenSoftkeyboardDetectingLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            LoadAttributes(context, attrs, 0);

            ViewTreeObserver.GlobalLayout += OnLayoutPerformed;
        }

        public FullscreenSoftkeyboardDetectingLinearLayout(Context context, IAttributeSet attrs, int styleDef) : base(context, attrs, styleDef)
        {
            LoadAttributes(context, attrs, styleDef);

            ViewTreeObserver.GlobalLayout += OnLayoutPerformed;
        }

        /// <summary>
        /// The same defStyle value serves as both the default style attribute and the default style
        /// resource. rgn_appHeaderHeight overrides the 75-pixel default HeaderViewHeight.
        /// </summary>
        private void LoadAttributes(Context context, IAttributeSet attrs, int defStyle)
        {
            TypedArray typedArray = context.ObtainStyledAttributes(attrs,
                    Resource.Styleable.FullScreenSoftKeyboardDetectingLinearLayout, defStyle,
                    defStyle);
            mActivityRootViewId = typedArray.GetResourceId(Resource.Styleable.FullScreenSoftKeyboardDetectingLinearLayout_rgn_rootView, -1);

            HeaderViewHeight = typedArray.GetDimensionPixelSize(Resource.Styleable.FullScreenSoftKeyboardDetectingLinearLayout_rgn_appHeaderHeight, DefaultAppHeaderHeight);

            typedArray.Recycle();
        }

        /// <summary>
        /// Each step runs once. The resolved flag is set before the lookup, so the second block
        /// runs in the same call, and later layouts do nothing here.
        /// </summary>
        private void OnLayoutPerformed(object sender, EventArgs e)
        {
            if (!mActivityRootViewResolved)
            {
                mActivityRootViewResolved = true;
                ResolveActivityRootView();
            }

            if (mActivityRootViewResolved && !mActivityRootLayoutListenerInitialized)
            {
                mActivityRootLayoutListenerInitialized = true;
                InitializeActivityRootLayoutListener();
            }
        }

        /// <summary>
        /// Trying to resolve the Activity root view by looking up the configured id in the View.RootView.
        /// </summary>
        private void ResolveActivityRootView()
        {
            // A view passed to the constructor is kept when no id is set or the id is not found.
            if (mActivityRootViewId > 0 && RootView != null)
            {
                View activityRoot = RootView.FindViewById(mActivityRootViewId);
                if (activityRoot != null)
                {
                    mActivityRootView = activityRoot;
                }
            }
        }

        private void InitializeActivityRootLayoutListener()
        {
            // Thrown from inside the GlobalLayout handler when neither a constructor view nor a
            // view with the configured id exists.
            if (mActivityRootView == null)
            {
                throw new FullScreenActivityRootViewNotFoundException($"Failed to find the Activity's rootview for id {mActivityRootViewId}!. Please check if the rootActivityView was correct");
            }

            mActivityRootView.ViewTreeObserver.GlobalLayout += OnActivityRootViewLayoutPerformed;
        }

        private void OnActivityRootViewLayoutPerformed(object sender, EventArgs e)
        {
            var rect = new Rect();
            mActivityRootView.GetWindowVisibleDisplayFrame(rect);

            // Example: root height 1920 and visible frame top 72, bottom 1100 give a visible
            // height of 1028. The diff of 892 is above 100, so the keyboard is reported as shown
            // with 892.
            int diff = mActivityRootView.Height - (rect.Bottom - rect.Top);

            if (diff > SoftKeyboardVisibilityTreshHold)
            {
                HandleSoftKeyboardShown(diff);
            }
            else
            {
                HandleSoftKeyboardHidden();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mActivityRootView != null)
                {
                    mActivityRootView.ViewTreeObserver.GlobalLayout -= OnActivityRootViewLayoutPerformed;
                }

                ViewTreeObserver.GlobalLayout -= OnLayoutPerformed;
            }

            base.Dispose(disposing);
        }
    }
}
