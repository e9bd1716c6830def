/*
 * Collapsible LinearLayout that measures its children at full height but reports a smaller
 * collapsed height, and moves between the two using expand and collapse animation objects whose
 * start and end events set State. The steps run in a fixed order. OnMeasure records the full
 * content height. The first OnLayout then builds both animations from that height and the
 * collapsed height. Only after that do Toggle, Expand and Collapse have animations to run. A
 * clickable trigger view, looked up by id in the root view after the first global layout, toggles
 * the layout on each click, and mShouldBeCollapsed holds the requested target state.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using MeltaVo.Droid.Source.Layouts.LinearDropdown.Exceptions;

namespace MeltaVo.Droid.Source.Layouts
{
    public class LinearDropdownLayout : LinearLayout
    {
        /// <summary>
        /// Runtime-handle constructor: it skips the attribute-reading constructor, so fields keep
        /// their initializer values, nothing subscribes to GlobalLayout and State assignments raise
        /// no event.
        /// </summary>
        public LinearDropdownLayout(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Duration handed to the animations instead of AnimationSpeed when a caller asks for no
        /// animation.
        /// </summary>
        private const int MinimumAnimationDuration = 10;

        /// <summary>
        /// Full content height from the last full measure of the children; both animations are
        /// built from it and ExpandedHeight returns it.
        /// </summary>
        private int mOriginalHeight = 0;
        private bool mCollapseInitially = false;

        /// <summary>
        /// Together with mRestoredState, this carries a restored saved state into ShouldBeCollapsed
        /// until the first layout applies it.
        /// </summary>
        private bool mExpandFromInstanceState = false;
        private bool mRestoredState = false;

        /// <summary>
        /// Height reported while collapsed, read from the maximumHeight attribute (default 0).
        /// </summary>
        private int mCollapsedHeight = 0;

        /// <summary>
        /// False until the first SetupAnimationsAndState; until then ShouldBeCollapsed uses the
        /// attribute or restored state instead of mShouldBeCollapsed.
        /// </summary>
        private bool mInitialStateApplied = false;
        /// <summary>
        /// False until the first OnLayout, or again after ReInitializeIfNecessary; selects which
        /// branch OnMeasure takes.
        /// </summary>
        private bool mMeasuredOriginal = false;

        /// <summary>
        /// True between an animation's start and end events; trigger clicks and animation rebuilds
        /// are skipped meanwhile.
        /// </summary>
        private bool mIsAnimating = false;

        /// <summary>
        /// Set after the trigger lookup has run, even if no view was found, so GlobalLayout
        /// searches only once.
        /// </summary>
        private bool mTriggerLoaded = false;
        private Android.Views.View mTriggeringView;

        private bool mIsInitialized = false;

        private LinearDropdownState mState;
        private int mTriggerViewId;

        /// <summary>
        /// Reset to true after every layout so that the first measure of each pass always measures
        /// the children in full.
        /// </summary>
        private bool mFirstMeasure = true;

        /// <summary>
        /// False after construction; the first ReInitializeIfNecessary call only sets it, and every
        /// later call performs the reset.
        /// </summary>
        private bool mIsBeingRecycled = false;

        /// <summary>
        /// One delegate instance is kept so that the same instance can be removed from a previous
        /// trigger.
        /// </summary>
        private EventHandler mTriggerClickedHandler;

        private ExpandAnimation mExpandAnimation;
        private CollapseAnimation mCollapseAnimation;

        /// <summary>
        /// Target state requested by Toggle, Expand, Collapse or a restored state;
        /// ShouldBeCollapsed returns it once the initial state has been applied.
        /// </summary>
        private bool mShouldBeCollapsed;

        private bool mAnimationsInitialized = false;

        public LinearDropdownLayout(Context context) : this(context, null) { }

        public LinearDropdownLayout(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.linearDropDownLayoutStyle) { }

        public LinearDropdownLayout(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            // Falls back to the linearDropDownLayoutStyle theme attribute and the
            // Widget_LinearDropdown style; the array is recycled before any value is used.
            TypedArray typedArray = context.ObtainStyledAttributes(attrs,
                    Resource.Styleable.LinearDropdownLayout, defStyle,
                    Resource.Style.Widget_LinearDropdown);

            int animationSpeed = typedArray.GetInt(Resource.Styleable.LinearDropdownLayout_linearDropdown_animationSpeed, 200);
            mTriggerViewId = typedArray.GetResourceId(Resource.Styleable.LinearDropdownLayout_linearDropdown_triggerId, -1);
            int initialState = typedArray.GetInt(Resource.Styleable.LinearDropdownLayout_linearDropdown_initialState, 0);
            var maxHeight = typedArray.GetDimensionPixelSize(Resource.Styleable.LinearDropdownLayout_linearDropdown_maximumHeight, 0);
            typedArray.Recycle();

            // initialState 0 means collapsed; any other value starts expanded.
            mCollapseInitially = initialState == 0;
            mShouldBeCollapsed = mCollapseInitially;

            AnimationSpeed = animationSpeed;
            mCollapsedHeight = maxHeight;

            mState = mCollapseInitially
                    ? LinearDropdownState.Collapsed
                    : LinearDropdownState.Expanded;

            // The trigger may be a view outside this layout, so the lookup waits for a global
            // layout instead of running here.
            ViewTreeObserver.GlobalLayout += LayoutPerfomed;

            // From here on, every assignment to State raises DropdownStateChanged.
            mIsInitialized = true;

            mIsBeingRecycled = false;
        }

        private void LayoutPerfomed(object sender, EventArgs e)
        {
            SetupTrigger();
        }

        private void SetupTrigger()
        {
            if (!mTriggerLoaded)
            {
                LoadTrigger(mTriggerViewId);
                mTriggerLoaded = true;
            }
        }

        /// <summary>
        /// Rebuilds both animations from the current mOriginalHeight and is skipped while an
        /// animation runs. InitializeAnimations assigns State through the setter and raises
        /// DropdownStateChanged, while the collapsed correction below writes mState directly and
        /// raises no second event. mExpandFromInstanceState is cleared in every case, so a restored
        /// value is used only once.
        /// </summary>
        private void SetupAnimationsAndState()
        {
            if (!mIsAnimating)
            {
                ClearAnimations();
                InitializeAnimations();

                if (ShouldBeCollapsed())
                {
                    mState = LinearDropdownState.Collapsed;
                }

                mInitialStateApplied = true;
            }

            mExpandFromInstanceState = false;
        }

        /// <summary>
        /// Before the initial state is applied, a restored state wins over the initialState
        /// attribute: restored expanded gives false, restored collapsed gives true. Afterwards the
        /// runtime request in mShouldBeCollapsed decides.
        /// </summary>
        private bool ShouldBeCollapsed()
        {
            if (!mInitialStateApplied)
            {
                if (mRestoredState)
                {
                    return !mExpandFromInstanceState;
                }
                else
                {
                    return mCollapseInitially;
                }
            }
            else
            {
                return mShouldBeCollapsed;
            }
        }

        /// <summary>
        /// Changing this only matters to ShouldBeCollapsed before the first layout and to the next
        /// ReInitializeIfNecessary; it neither moves State nor starts an animation.
        /// </summary>
        public bool CollapseInitially
        {
            get { return mCollapseInitially; }
            set { mCollapseInitially = value; }
        }

        /// <summary>
        /// GetResourceId defaults to -1, so a missing attribute skips the lookup. The search covers
        /// the whole root view, not only this layout's children, and assigning Trigger throws if
        /// the found view is not clickable.
        /// </summary>
        private void LoadTrigger(int viewId)
        {
            if (viewId > 0 && RootView != null)
            {
                Android.Views.View trigger = RootView.FindViewById(viewId);
                if (trigger != null)
                {
                    Trigger = trigger;
                }
            }
        }

        /// <summary>
        /// Both animations receive the same pair of heights, so they have to be rebuilt whenever
        /// mOriginalHeight changes. mAnimationsInitialized lets a trigger click switch OnMeasure to
        /// its post-layout branch.
        /// </summary>
        private void InitializeAnimations()
        {
            mCollapseAnimation = new CollapseAnimation(this, mCollapsedHeight, mOriginalHeight);
            mCollapseAnimation.AnimationStart += CollapseStarted;
            mCollapseAnimation.AnimationEnd += CollapsFinished;

            mExpandAnimation = new ExpandAnimation(this, mCollapsedHeight, mOriginalHeight);
            mExpandAnimation.AnimationStart += ExpandStarted;
            mExpandAnimation.AnimationEnd += ExpandFinished;

            mAnimationsInitialized = true;

            if (mShouldBeCollapsed)
            {
                State = LinearDropdownState.Collapsed;
            }
            else
            {
                State = LinearDropdownState.Expanded;
            }
        }

        /// <summary>
        /// Handlers are detached before the animations are dropped, so an old animation's events no
        /// longer change State; ClearAnimation also removes any animation currently set on the
        /// view.
        /// </summary>
        private void ClearAnimations()
        {
            if (mCollapseAnimation != null)
            {
                mCollapseAnimation.AnimationStart -= CollapseStarted;
                mCollapseAnimation.AnimationEnd -= CollapsFinished;
                mCollapseAnimation = null;
            }

            if (mExpandAnimation != null)
            {
                mExpandAnimation.AnimationStart -= ExpandStarted;
                mExpandAnimation.AnimationEnd -= ExpandFinished;
                mExpandAnimation = null;
            }

            mAnimationsInitialized = false;

            ClearAnimation();
        }

        // Properties
        public LinearDropdownState State
        {
            get { return mState; }
            // Private, so State changes only through setup and the animation events; each
            // assignment after construction raises DropdownStateChanged, even when the value stays
            // the same.
            private set
            {
                mState = value;
                if (mIsInitialized)
                {
                    RaiseStateChanged();
                }
            }
        }

        /// <summary>
        /// Duration used for animated toggles; 200 unless the animationSpeed attribute sets it.
        /// </summary>
        public int AnimationSpeed { get; set; }

        public bool HasTrigger
        {
            get
            {
                return mTriggeringView != null;
            }
        }

        public Android.Views.View Trigger
        {
            get
            {
                return mTriggeringView;
            }

            // Throws UnclickableTriggerException for a view that is not clickable; otherwise it
            // moves the click handler from the previous trigger to the new one before storing it.
            set
            {
                if (!value.Clickable)
                {
                    throw new UnclickableTriggerException(value);
                }

                EnsureToggleOnTriggerClick(mTriggeringView, value);
                mTriggeringView = value;
            }
        }

        public int ExpandedHeight
        {
            get
            {
                return mOriginalHeight;
            }
        }

        private void EnsureToggleOnTriggerClick(Android.Views.View oldTrigger, Android.Views.View newTrigger)
        {
            // Removing the handler from the old view first means only the current trigger toggles
            // the layout.
            if (mTriggerClickedHandler != null && oldTrigger != null)
            {
                oldTrigger.Click -= mTriggerClickedHandler;
                mTriggerClickedHandler = null;
            }

            if (newTrigger != null)
            {
                if (mTriggerClickedHandler == null)
                {
                    mTriggerClickedHandler = OnTriggerClicked;
                }

                newTrigger.Click += mTriggerClickedHandler;
            }
        }

        /// <summary>
        /// Once animations exist, this marks the original height as measured, so OnMeasure then
        /// measures normally and clamps to the collapsed height. Clicks during an animation are
        /// ignored.
        /// </summary>
        private void OnTriggerClicked(object sender, EventArgs e)
        {
            if (mAnimationsInitialized)
            {
                mMeasuredOriginal = true;
            }

            if (!mIsAnimating)
            {
                Toggle();
            }
        }

        /// <summary>
        /// Collapsed expands; every other state, including Expanding and Collapsing, collapses.
        /// With shouldAnimate false the duration is MinimumAnimationDuration (10) instead of
        /// AnimationSpeed.
        /// </summary>
        public void Toggle(bool shouldAnimate = true)
        {
            switch (State)
            {
                case LinearDropdownState.Collapsed:
                    mShouldBeCollapsed = false;
                    Expand(shouldAnimate ? AnimationSpeed : MinimumAnimationDuration);
                    break;
                default:
                    mShouldBeCollapsed = true;
                    Collapse(shouldAnimate ? AnimationSpeed : MinimumAnimationDuration);
                    break;
            }
        }

        /// <summary>
        /// The request is recorded even when the layout is not collapsed, so later measures keep
        /// the full height; the animation itself runs only from Collapsed.
        /// </summary>
        public void Expand(bool shouldAnimate = true)
        {
            mShouldBeCollapsed = false;
            if (State.Equals(LinearDropdownState.Collapsed))
            {
                Expand(shouldAnimate ? AnimationSpeed : MinimumAnimationDuration);
            }
        }

        /// <summary>
        /// Mirror of Expand: the request is stored first, and the collapse animation runs only from
        /// Expanded.
        /// </summary>
        public void Collapse(bool shouldAnimate = true)
        {
            mShouldBeCollapsed = true;
            if (State.Equals(LinearDropdownState.Expanded))
            {
                Collapse(shouldAnimate ? AnimationSpeed : MinimumAnimationDuration);
            }
        }

        /// <summary>
        /// Before the first layout the animations are null and nothing runs; the stored
        /// mShouldBeCollapsed is used when InitializeAnimations builds them.
        /// </summary>
        private void Expand(int duration)
        {
            if (mExpandAnimation != null)
            {
                mExpandAnimation.Duration = duration;
                mExpandAnimation.Execute();
            }
        }

        private void Collapse(int duration)
        {
            if (mCollapseAnimation != null)
            {
                mCollapseAnimation.Duration = duration;
                mCollapseAnimation.Execute();
            }
        }

        // Animation events
        private void CollapseStarted(object sender, EventArgs e)
        {
            // These four handlers are the only places where State becomes Collapsing or Expanding,
            // and where mIsAnimating changes outside ReInitializeIfNecessary.
            State = LinearDropdownState.Collapsing;
            mIsAnimating = true;
        }

        private void CollapsFinished(object sender, EventArgs e)
        {
            State = LinearDropdownState.Collapsed;
            mIsAnimating = false;

            // After collapsing, the height goes back to wrap_content. OnMeasure still reports the
            // collapsed height, because ShouldBeCollapsed is true and no animation is running.
            LayoutParameters.Height = LayoutParams.WrapContent;
            RaiseCollapsed();
        }

        private void ExpandStarted(object sender, EventArgs e)
        {
            State = LinearDropdownState.Expanding;
            mIsAnimating = true;
        }

        private void ExpandFinished(object sender, EventArgs e)
        {
            State = LinearDropdownState.Expanded;
            mIsAnimating = false;

            RaiseExpanded();
        }

        // Events
        public event EventHandler Expanded;

        /// <summary>
        /// Raised after the expand animation ends, following the DropdownStateChanged call for
        /// Expanded.
        /// </summary>
        private void RaiseExpanded()
        {
            if (Expanded != null)
            {
                Expanded(this, new EventArgs());
            }
        }

        public event EventHandler Collapsed;

        private void RaiseCollapsed()
        {
            if (Collapsed != null)
            {
                Collapsed(this, new EventArgs());
            }
        }

        public event EventHandler<DropdownStateChangedEventArgs> DropdownStateChanged;

        /// <summary>
        /// Passes the state current at raise time, so listeners also see Expanding and Collapsing.
        /// </summary>
        private void RaiseStateChanged()
        {
            if (DropdownStateChanged != null)
            {
                DropdownStateChanged(this, new DropdownStateChangedEventArgs(this, State));
            }
        }



        /// <summary>
        /// The first call only sets mIsBeingRecycled. Every later call clears the measuring,
        /// trigger and animation flags, recomputes the target state from restored or initial
        /// settings, sets the height to wrap_content and requests a layout. OnMeasure and OnLayout
        /// then record the height again and rebuild the animations.
        /// </summary>
        public void ReInitializeIfNecessary()
        {
            if (mIsBeingRecycled)
            {
                LayoutParameters.Height = LayoutParams.WrapContent;
                // mInitialStateApplied stays true, so this is the value ShouldBeCollapsed returns
                // from now on.
                mShouldBeCollapsed = mRestoredState ? !mExpandFromInstanceState : mCollapseInitially;
                mTriggerLoaded = false;
                mMeasuredOriginal = false;
                mIsAnimating = false;
                mExpandFromInstanceState = false;
                mFirstMeasure = true;

                SetupTrigger();
                RequestLayout();
            }
            else
            {
                mIsBeingRecycled = true;
            }
        }

        /// <summary>
        /// Before the first layout, a collapsed layout measures its children to learn the full
        /// height but reports mCollapsedHeight; after it, children are measured normally and the
        /// height is clamped when collapsed and idle. Example: collapsed height 0, parent spec
        /// AtMost 1000, children need 400. The first measure stores 400 and reports 0; a second
        /// measure in the same pass with AtMost 300 is below 400, so it reports 0 without measuring
        /// the children again.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (!mMeasuredOriginal)
            {
                if (ShouldBeCollapsed())
                {
                    MeasureSpecMode specMode = MeasureSpec.GetMode(heightMeasureSpec);
                    int specSize = MeasureSpec.GetSize(heightMeasureSpec);

                    // First measures and Unspecified specs always fall through to the full
                    // measurement.
                    if (!mFirstMeasure && specSize < mOriginalHeight && specMode != MeasureSpecMode.Unspecified)
                    {
                        SetMeasuredDimension(MeasuredWidth, mCollapsedHeight);
                    }
                    else
                    {
                        mFirstMeasure = false;

                        // Get the full height as the wrap_content value.
                        // Needed for animation reasons.
                        base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                        // A measured height of 0 keeps the previously stored mOriginalHeight.
                        mOriginalHeight = MeasuredHeight == 0 ? mOriginalHeight : MeasuredHeight;

                        SetMeasuredDimension(MeasuredWidth, mCollapsedHeight);
                    }
                }
                else
                {
                    // Measure normally if expanded
                    base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                    // Expanded: the full height is both reported and stored.
                    mOriginalHeight = MeasuredHeight;
                }
            }
            else
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

                // While an animation runs, the normal measurement is left unchanged.
                if (ShouldBeCollapsed() && !mIsAnimating)
                {
                    SetMeasuredDimension(MeasuredWidth, mCollapsedHeight);
                }
            }
        }

        /// <summary>
        /// The first layout after construction or reinitialization builds the animations, after the
        /// preceding measure has set mOriginalHeight; mFirstMeasure is then reset for the next
        /// pass.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            if (!mMeasuredOriginal)
            {
                mMeasuredOriginal = true;
                SetupAnimationsAndState();
            }

            mFirstMeasure = true;
        }

        /// <summary>
        /// IsCollapsed is true only for exactly Collapsed, so a layout saved mid-animation is
        /// stored as not collapsed; mOriginalHeight is saved as well.
        /// </summary>
        protected override IParcelable OnSaveInstanceState()
        {
            IParcelable superState = base.OnSaveInstanceState();
            var savedState = new LinearDropdownLayoutSavedState(superState)
            {
                IsCollapsed = State == LinearDropdownState.Collapsed,
                OriginalHeight = mOriginalHeight
            };

            return savedState;
        }

        /// <summary>
        /// Any parcelable of another type makes the cast throw, and a null state leaves everything
        /// unchanged without calling base. The restored values take effect through
        /// ShouldBeCollapsed and mShouldBeCollapsed at the next layout.
        /// </summary>
        protected override void OnRestoreInstanceState(IParcelable state)
        {
            LinearDropdownLayoutSavedState savedState = (LinearDropdownLayoutSavedState)state;

            if (savedState != null)
            {
                base.OnRestoreInstanceState(savedState.SuperState);
                mExpandFromInstanceState = !savedState.IsCollapsed;
                mShouldBeCollapsed = savedState.IsCollapsed;
                mRestoredState = true;
            }
        }

        /// <summary>
        /// On explicit disposal, detaches the GlobalLayout and animation handlers this class
        /// attached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewTreeObserver.GlobalLayout -= LayoutPerfomed;

                if (mCollapseAnimation != null)
                {
                    mCollapseAnimation.AnimationStart -= CollapseStarted;
                    mCollapseAnimation.AnimationEnd -= CollapsFinished;
                }

                if (mExpandAnimation != null)
                {
                    mExpandAnimation.AnimationStart -= ExpandStarted;
                    mExpandAnimation.AnimationEnd -= ExpandFinished;
                }
            }

            base.Dispose(disposing);
        }
    }
}
