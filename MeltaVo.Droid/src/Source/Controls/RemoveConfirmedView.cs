using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Droid.Source.Controls.RemoveConfirmed;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views;
using MeltaVo.Droid;
using RemoveConfirmedViewStyleable = MeltaVo.Droid.Resource.Styleable;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Native Android implementation of the button to remove a item which requires confirmation.
    /// </summary>
    public class RemoveConfirmedView : LinearLayout
    {
        /// <summary>
        /// The inflated template must contain toggle_layout, confirm_layout and
        /// confirm_text_layout, because Init looks up all three by these ids.
        /// </summary>
        private const int TemplateResourceId = Resource.Layout.view_remove_confirmed_control;
        /// <summary>
        /// Delay in milliseconds before the toggle reacts, so the press ripple is visible before
        /// the toggle layout fades away.
        /// </summary>
        private const int RippleDelay = 100;

        private LinearLayout mToggleLayout;
        private LinearLayout mConfirmLayout;
        private AppCompatTextView mConfirmTextView;

        private Handler mHandler;
        private RemoveConfirmState mState;

        private bool mResetOnConfirmRemoval = false;
        private bool mIsAnimating = false;
        private string mConfirmText = string.Empty;
        private bool mInitiated = false;
        private bool mAnimateStateChanges = true;
        /// <summary>
        /// -1 means the system animation time has not been read yet; SystemShortAnimationTime loads
        /// and caches it on first use.
        /// </summary>
        private int mShortAnimationTime = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="intpr">The java reference pointer</param>
        /// <param name="handle">the Java.Interop handler</param>
        public RemoveConfirmedView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        public RemoveConfirmedView(Context context) : base(context)
        {
            // This constructor reads no XML attributes, so ConfirmText stays empty and
            // ResetOnConfirmRemoval stays false.
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        /// <param name="attrs"></param>
        public RemoveConfirmedView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Init must run first: the ConfirmText setter writes to mConfirmTextView, which only
            // exists after Init.
            Init();

            LoadInitializationAttributes(context, attrs);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The current android context</param>
        /// <param name="attrs"></param>
        /// <param name="defStyle"></param>
        public RemoveConfirmedView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();

            LoadInitializationAttributes(context, attrs);
        }

        /// <summary>
        /// Loads the initialization attributes ( ConfirmText and ResetOnConfirmRemoval)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attributes"></param>
        private void LoadInitializationAttributes(Context context, IAttributeSet attributes)
        {
            var a = context.ObtainStyledAttributes(attributes, Resource.Styleable.RemoveConfirmedView);
            // mInitiated is already true after Init, so this assignment raises
            // OnConfirmTextChanged, even though no handler can be subscribed yet during
            // construction.
            ConfirmText = a.GetString(RemoveConfirmedViewStyleable.RemoveConfirmedView_confirmText);
            ResetOnConfirmRemoval = a.GetBoolean(RemoveConfirmedViewStyleable.RemoveConfirmedView_resetOnRemovalConfirmed, false);

            // The typed array goes back to the pool here and must not be read afterwards.
            a.Recycle();
        }

        private void Init()
        {
            Orientation = Orientation.Vertical;

            var inflater = LayoutInflater.From(Context);
            // With attachToRoot true, the template children are added under this view and the
            // returned view is this view.
            var view = inflater.Inflate(TemplateResourceId, this, true);

            mToggleLayout = view.FindViewById<LinearLayout>(Resource.Id.toggle_layout);
            mConfirmLayout = view.FindViewById<LinearLayout>(Resource.Id.confirm_layout);
            mConfirmTextView = view.FindViewById<AppCompatTextView>(Resource.Id.confirm_text_layout);

            // The handler is bound to the looper of the constructing thread, so delayed posts run
            // on that thread.
            mHandler = new Handler();

            mToggleLayout.Click += OnToggleLayoutClicked;
            mConfirmLayout.Click += OnConfirmLayoutClicked;

            // Initialize the default state
            InitState();
        }       

        /// <summary>
        /// Initializes the state for this Control.
        /// </summary>
        private void InitState()
        {
            // The default state is applied without animation, so the first frame shows only the
            // toggle layout.
            mState = RemoveConfirmState.Default;
            ApplyState(mState, false);
            // From here on, every ConfirmText change raises OnConfirmTextChanged.
            mInitiated = true;
        }

        /// <summary>
        /// When the remove toggle button is clicked, show the confirm state and udpate the state modal
        /// </summary>
        /// <param name="sender">Object where event is triggered from</param>
        /// <param name="e">Event variable</param>
        private void OnToggleLayoutClicked(object sender, EventArgs e)
        {
            // Safeguard for clicking the layout again when the state already switched.
            if (RemovalState == RemoveConfirmState.Confirming)
                return;

            // With a ripple background the switch waits RippleDelay (100 ms); otherwise it is
            // posted with no delay.
            mHandler.PostDelayed(() =>
            {
                if (mIsAnimating)
                    return;

                ApplyState(RemoveConfirmState.Confirming);
    
                // With animation on, RemovalState is still Default when this event fires. It only
                // becomes Confirming after both fades have finished.
                RaiseRemoveToggleClicked();                
            }, HasRippleBackground(mToggleLayout) ? RippleDelay : 0);
        }

        /// <summary>
        /// When the confirm button is clicked, execute confirm state logic
        /// </summary>
        /// <param name="sender">Object where event is triggered from</param>
        /// <param name="e">Event variable</param>
        private void OnConfirmLayoutClicked(object sender, EventArgs e)
        {
            // Taps are ignored while mState is Default. This includes the cross-fade towards
            // Confirming, because mState changes only when that fade completes.
            if (RemovalState == RemoveConfirmState.Default)
                return;

            DoConfirm();
        }

        /// <summary>
        /// Execute confirm state
        /// </summary>
        private void DoConfirm()
        {
            // The event fires before any reset, so handlers still see the Confirming state.
            RaiseRemovalConfirmed();

            if (ResetOnConfirmRemoval)
                ApplyState(RemoveConfirmState.Default);
        }

        /// <summary>
        /// Handles the toggle of the remove state ( if it should animated or not)
        /// </summary>
        /// <param name="state"></param>
        /// <param name="animated"></param>
        private void ApplyState(RemoveConfirmState state, bool animated = true)
        {
            // A request that arrives while mIsAnimating is set is dropped, not queued.
            if (mIsAnimating)
                return;

            if(!animated)
            {
                // The non-animated path updates mState immediately; the animated paths update it
                // only in OnToggleFadedOut or OnConfirmFadedOut.
                mToggleLayout.Visibility = state == RemoveConfirmState.Confirming ? ViewStates.Gone : ViewStates.Visible;
                mConfirmLayout.Visibility = state == RemoveConfirmState.Confirming ? ViewStates.Visible : ViewStates.Gone;
                mState = state;
            }
            else
            {
                mIsAnimating = true;

                if(state == RemoveConfirmState.Confirming)
                {
                    CrossFadeToConfirmState();
                }
                else
                {
                    CrossFadeToDefaultState();
                }
            }
        }

        /// <summary>
        /// Returns the system short animation time
        /// </summary>
        protected int SystemShortAnimationTime {
            get
            {
                // The value is read from resources only once. OnRestoreInstanceState can also
                // overwrite it.
                if (mShortAnimationTime == -1)
                {
                    mShortAnimationTime = Context.Resources.GetInteger(Android.Resource.Integer.ConfigShortAnimTime); //Use this system value to get the animation times
                }

                return mShortAnimationTime;
            }
        }

        /// <summary>
        /// Cross fading animation to the confirm state
        /// </summary>
        private void CrossFadeToConfirmState()
        {
            // Order: fade out the toggle, then fade in the confirm layout, then hide the toggle
            // and set the state to Confirming.
            Action actionAfter = () =>
            FadeIn(mConfirmLayout, OnToggleFadedOut);

            FadeOut(mToggleLayout, actionAfter);
        }

        /// <summary>
        /// Cross fading animation to the default state
        /// </summary>
        private void CrossFadeToDefaultState()
        {
            Action actionAfter = () =>
            FadeIn(mToggleLayout, OnConfirmFadedOut);

            FadeOut(mConfirmLayout, actionAfter);
        }

        /// <summary>
        /// Fades in the given view
        /// </summary>
        /// <param name="view">The view to animate</param>
        /// <param name="actionAfter">Action to do after the fade in</param>
        private void FadeIn(View view, Action actionAfter)
        {
            // Alpha is zeroed before the view becomes visible, so it never shows for one frame at
            // full opacity.
            view.Alpha = 0;
            view.Visibility = ViewStates.Visible;

            var afterAction = new AnimationAction(() =>
            {
                if (actionAfter != null)
                    actionAfter();
            });

            // When AnimateStateChanges is false the duration is 0, so the completion callbacks
            // still run along the same path.
            AnimationUtilities.DoAppearAlphaAnimation(view, afterAction, AnimateStateChanges ? SystemShortAnimationTime : 0);
        }

        /// <summary>
        /// Fades out the given view
        /// </summary>
        /// <param name="view">The view to animate</param>
        /// <param name="actionAfter">Action to do after the fade out</param>
        private void FadeOut(View view, Action actionAfter)
        {
            var afterAction = new AnimationAction(() =>
            {
                if (actionAfter != null)
                    actionAfter();
            });

            AnimationUtilities.DoDisappearAlphaAnimation(view, afterAction, AnimateStateChanges ? SystemShortAnimationTime : 0);
        }

        private void OnToggleFadedOut()
        {
            mToggleLayout.Visibility = ViewStates.Gone;
            mState = RemoveConfirmState.Confirming;
            mIsAnimating = false;
        }

        private void OnConfirmFadedOut()
        {
            mConfirmLayout.Visibility = ViewStates.Gone;
            mState = RemoveConfirmState.Default;
            mIsAnimating = false;
        }

        /// <summary>
        /// Check if the view has a ripple background
        /// </summary>
        /// <param name="view">The view to check</param>
        /// <returns></returns>
        private bool HasRippleBackground(View view)
        {
            if(view.Background != null)
            {
                // Only a RippleDrawable counts; any other background type returns false.
                var background = view.Background as Android.Graphics.Drawables.RippleDrawable;

                return background != null;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets whether to animate state changes
        /// </summary>
        public bool AnimateStateChanges
        {
            get { return mAnimateStateChanges; }
            set { mAnimateStateChanges = value; }
        }

        /// <summary>
        /// The current removal state
        /// </summary>
        public RemoveConfirmState RemovalState
        {
            get { return mState; }
            set
            {
                // The value is stored at once; the visible layouts then follow the rules in
                // ApplyState.
                mState = value;

                ApplyState(value);
            }
        }

        /// <summary>
        /// Gets or sets if changing the removal state to confirmed needs to change back to the default state
        /// </summary>
        public bool ResetOnConfirmRemoval
        {
            get { return mResetOnConfirmRemoval; }
            set { mResetOnConfirmRemoval = value; }
        }

        /// <summary>
        /// The message to corresponds to the confirm state
        /// </summary>
        public string ConfirmText
        {
            get { return mConfirmText; }
            set
            {
                mConfirmText = value;
                // A missing confirmText attribute gives null, which is passed straight to the text
                // view.
                mConfirmTextView.Text = value;

                if (mInitiated)
                    RaiseConfirmTextChanged(value);
            }
        }

        /// <summary>
        /// Occurs when the remove toggle button is clicked.
        /// Can be a thing like enabling a visible confirm-removal-button in the template/side.
        /// </summary>
        public event EventHandler OnRemoveTriggerClicked;
        
        /// <summary>
        /// Occurs when the remove confirmation has been physically confirmed.
        /// Can be a thing like starting an WebService call.
        /// </summary>
        public event EventHandler OnRemovalConfirmed;
        
        /// <summary>
        /// Occurs when the ConfirmText has been changed
        /// </summary>
        public event EventHandler<ConfirmTextChangedEventArgs> OnConfirmTextChanged;

        /// <summary>
        /// Resets the control to its initial state
        /// </summary>
        /// <param name="animated"></param>
        public void Reset(bool animated = false)
        {
            // AnimateStateChanges is overridden only for this one state change and then restored;
            // the default of false swaps the layouts instantly.
            bool previousValue = AnimateStateChanges;

            AnimateStateChanges = animated;
            RemovalState = RemoveConfirmState.Default;

            AnimateStateChanges = previousValue;
        }

        /// <summary>
        /// Raises the removal confirmed event.
        /// </summary>
        private void RaiseRemovalConfirmed()
        {
            OnRemovalConfirmed?.Invoke(this, new EventArgs());
        }
        
        /// <summary>
        /// Raises the confirm text changed event.
        /// </summary>
        /// <param name="newConfirmText"></param>
        private void RaiseConfirmTextChanged(string newConfirmText)
        {
            OnConfirmTextChanged?.Invoke(this, new ConfirmTextChangedEventArgs(newConfirmText));
        }

        /// <summary>
        /// Raises the removal toggle click event.
        /// </summary>
        private void RaiseRemoveToggleClicked()
        {
            OnRemoveTriggerClicked?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Saves the instance state for the view
        /// </summary>
        /// <returns></returns>
        protected override IParcelable OnSaveInstanceState()
        {
            IParcelable parcelable = base.OnSaveInstanceState();

            // The base state is wrapped so that OnRestoreInstanceState can hand SuperState back to
            // the base class.
            var saveState = new RemoveConfirmControlInstanceState(parcelable);
            saveState.RemovalState = RemovalState;
            // The cached animation time is saved too, and restoring it avoids another resource
            // lookup.
            saveState.ShortAnimationDuration = this.SystemShortAnimationTime;

            return saveState;
        }

        /// <summary>
        /// Restores the instance state
        /// </summary>
        /// <param name="state"></param>
        protected override void OnRestoreInstanceState(IParcelable state)
        {
            // The direct cast throws if the parcelable is of another type; the null check below
            // only handles null.
            RemoveConfirmControlInstanceState savedState = (RemoveConfirmControlInstanceState)state;

            if (savedState != null)
            {
                base.OnRestoreInstanceState(savedState.SuperState);

                mShortAnimationTime = savedState.ShortAnimationDuration;

                // This goes through the setter, so restoring Confirming cross-fades when
                // AnimateStateChanges is true.
                RemovalState = savedState.RemovalState;
            }
        }

        /// <summary>
        /// Removes the event subscriptions
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Click handlers are detached only when disposing from managed code.
            if(disposing)
            {
                // Remove event handlers to avoid memory leaks
                mToggleLayout.Click -= OnToggleLayoutClicked;
                mConfirmLayout.Click -= OnConfirmLayoutClicked;
            }

            base.Dispose(disposing);
        }
    }
}
