/*
 * Stacks image-text buttons vertically and shows them as an overlay in the current activity that
 * slides up from the bottom and fades in. Show wraps this view in a new animation container and
 * places it with ShowInMainActivity at this view's Depth. It then waits for the first global
 * layout, attaching first if needed, and ViewMeasured starts the slide and fade. Hide runs the
 * reverse animations, and OnHideComplete detaches the container. _currentState and
 * _isShownUsingAnimation guard against Show being re-entered, and a paused activity triggers
 * Hide(false).
 */
using Android.Runtime;
using Android.Widget;
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Util;
using MileFen.Core.Enums;
using System.Collections.Generic;
using System.Linq;
using MileFen.Core.Definitions.Atoms.Buttons;
using MileFen.Core.Definitions.Molecules.Common;
using MileFen.Core.Definitions.Molecules.GrowingBottomSheets;
using MileFen.Core.Resources;
using MileFen.Core.Resources.Styles.GrowingBottomSheets;
using MileFen.Core.Resources.Utils;
using MileFen.Droid.Source.Animation;
using MileFen.Droid.Source.Atoms.Buttons.ImageTextButtons;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.GrowingBottomSheets.ImageTextButtonsGrowingBottomSheet
{
    public class BaseImageTextButtonsGrowingBottomSheet : Container, IGrowingBottomSheet, IDepthOverlay
    {
        /// <summary>
        /// Setting this rebuilds every child view. Assigning null stores null but leaves the
        /// current children in place, because SetButtons returns early.
        /// </summary>
        public List<IImageTextButton> Buttons {
            get => _buttons;
            set
            {
                _buttons = value;
                SetButtons(_buttons);
            }
        }
        
        /// <summary>
        /// Converts between the generic button list and IImageTextButton. OfType silently drops
        /// entries of the wrong type in both directions.
        /// </summary>
        List<MileFen.Core.Definitions.Molecules.Buttons.IButton> IGrowingBottomSheet.Buttons
        {
            get => _buttons?.OfType<MileFen.Core.Definitions.Molecules.Buttons.IButton>().ToList();
            set => Buttons = value?.OfType<IImageTextButton>().ToList();
        }

        void IGrowingBottomSheet.Show(Func<float, System.Threading.Tasks.Task> heightMeasured) => Show();

        /// <summary>
        /// Moves Hidden → Showing (Show) → Shown (OnShowComplete), then Hiding (Hide) → Hidden
        /// (OnHideComplete).
        /// </summary>
        private ShowingState _currentState = ShowingState.Hidden;
        private Container _animationContainer;
        private ViewGroup _contentView;
        private readonly Animator _animator = new(); 
        private Plugin.CurrentActivity.ICurrentActivity _currentActivity;

        /// <summary>
        /// Stays true from Show until a completed hide clears it. While it is true, Show does
        /// nothing unless a hide is in progress.
        /// </summary>
        private bool _isShownUsingAnimation;
        private readonly int _animationDurationInMilliseconds = GrowingBottomSheetStyles.GrowingBottomSheetDuration.MillisecondsForAnimation;
        private List<IImageTextButton> _buttons = new();

        protected BaseImageTextButtonsGrowingBottomSheet(Context context) : base(context)
        {
            Initialize();
        }

        protected BaseImageTextButtonsGrowingBottomSheet(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            Initialize();
        }

        protected BaseImageTextButtonsGrowingBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Initialize();
            ReadAttributes(context, attributes);
        }

        protected BaseImageTextButtonsGrowingBottomSheet(Context context, IAttributeSet attributes, int defStyle) : base(
            context, attributes, defStyle)
        {
            Initialize();
            ReadAttributes(context, attributes);
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();            
        }

        public int Depth => DepthResourceConstants.GrowingBottomSheet;

        private void Initialize()
        {
            ConstructBottomSheet();
        }

        private void ConstructBottomSheet()
        {
            ViewOrientation = ViewOrientation.Vertical;
            Padding = 0;
            Spacing = 0;
        }

        private void SetButtons(List<IImageTextButton> newImageTextButtons)
        {
            // Each entry must be an ImageTextButton view. Any other IImageTextButton makes the
            // as-cast return null, and setting LayoutParameters then throws.
            if (newImageTextButtons == null)
                return;

            RemoveAllViews();

            foreach (var button in newImageTextButtons)
            {
                var imageButton = button as ImageTextButton;
                // Each button fills the width. Weight 1 splits any spare height equally along this
                // vertical layout.
                var imageButtonParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) {Weight = 1};
                imageButton.LayoutParameters = imageButtonParams;
                AddView(imageButton);
            }
        }
        public void Show()
        {
            if (_isShownUsingAnimation)
            {
                // Calling Show during a hide cancels the hide and discards the old container so
                // that a fresh one is built below. Calling it while showing or shown returns.
                if (_currentState == ShowingState.Hiding)
                {
                    _animator?.StopAllAnimations();
                    _animationContainer.RemoveAllViews();
                    _animationContainer.RemoveViewFromParent();
                }
                else
                {
                    return;
                }
            }

            var mainActivity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;

            if (mainActivity == null)
                return;

            _currentActivity = Plugin.CurrentActivity.CrossCurrentActivity.Current;
            if(_currentActivity != null) 
            { 
                // Removing before adding keeps a single subscription across repeated Show calls.
                _currentActivity.ActivityStateChanged -= OnActivityStateChanged;
                _currentActivity.ActivityStateChanged += OnActivityStateChanged;
            }

            if (ViewTreeObserver.IsAlive)
            {
                // Drops any ViewMeasured handler still pending from an earlier Show.
                ViewTreeObserver.GlobalLayout -= ViewMeasured;
            }

            _currentState = ShowingState.Showing;
            _isShownUsingAnimation = true;
            _animationContainer = new Container(Context)
            {
                ViewOrientation = ViewOrientation.Horizontal,
                Spacing = 0,
                Padding = 0,
            };
            _animationContainer.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1);
            // Stays invisible until ViewMeasured has moved it off-screen, so it never appears at
            // its final position first.
            _animationContainer.Visibility = ViewStates.Invisible;
            _animationContainer.AddView(this);
            _animationContainer.Tag = new DepthTag("BottomSheet: _animationContainer", Depth);
            // The returned parent's MeasuredHeight is used as the off-screen offset for both the
            // show and hide animations.
            _contentView = _animationContainer.ShowInMainActivity(Depth);

            // GlobalLayout only fires for a view that is in a window, so an unattached view waits
            // for attachment first.
            if (IsAttachedToWindow)
            {
                ViewTreeObserver.GlobalLayout += ViewMeasured;
            }
            else
            {
                ViewAttachedToWindow += OnViewAttachedToWindow;
            }

        }
        public void Hide(bool animate = true)
        {
            if (!_isShownUsingAnimation)
                return;

            if (ViewTreeObserver.IsAlive)
            {
                ViewTreeObserver.GlobalLayout -= ViewMeasured;
            }    

            _currentState = ShowingState.Hiding;

            // animate false gives a zero duration, so the sheet disappears at once; this is the
            // path taken on activity pause.
            var duration = animate ? _animationDurationInMilliseconds : 0;

            _animator?.StopAllAnimations();
            // The fade lasts twice as long as the slide: with duration d, the sheet is off-screen
            // after d and fully transparent after 2d. Both animations call OnHideComplete, and its
            // state check turns the second call into a no-op teardown.
            _animator?.DoAnimation(_animationContainer, AnimationType.Alpha, 1, 0, duration * 2, 0, OnHideComplete);
            _animator?.DoAnimation(_animationContainer, AnimationType.TranslationY, _contentView.MeasuredHeight, duration, 0, OnHideComplete);
        }
        private void OnHideComplete()
        {
            // Only acts while still Hiding, so a completion that arrives after Show has restarted
            // leaves the new container alone.
            if (_currentState == ShowingState.Hiding)
            {
                _currentState = ShowingState.Hidden;
                _animationContainer.Visibility = ViewStates.Gone;
                _animationContainer.RemoveAllViews();
                _animationContainer.RemoveViewFromParent();
                _isShownUsingAnimation = false;
            }

            // Stops listening for activity events once hidden, so a later pause does not call Hide
            // again.
            if(_currentActivity != null)
            {
                _currentActivity.ActivityStateChanged -= OnActivityStateChanged;
                _currentActivity = null;
            }
        }
        private void OnShowComplete()
        {
            // Both show animations call this. The check makes the second call harmless and keeps a
            // Hide that started meanwhile in Hiding.
            if (_currentState == ShowingState.Showing)
            {
                _currentState = ShowingState.Shown;
            }
        }
        private void OnViewAttachedToWindow(object sender, ViewAttachedToWindowEventArgs e)
        {
            // One-shot handler: unsubscribing prevents a later reattach from adding a second
            // ViewMeasured.
            e.AttachedView.ViewAttachedToWindow -= OnViewAttachedToWindow;
            e.AttachedView.ViewTreeObserver.GlobalLayout += ViewMeasured;
        }

        private void OnActivityStateChanged(object sender, Plugin.CurrentActivity.ActivityEventArgs e)
        {
            // Hides immediately, without animation, when the activity pauses, so the overlay does
            // not outlive the visible screen.
            if(e.Event == Plugin.CurrentActivity.ActivityEvent.Paused)
{
                Hide(false);
            }
        }
        private void ViewMeasured(object sender, EventArgs e)
        {
            // One-shot, so later layout passes do not restart the entrance animation.
            if (sender is ViewTreeObserver viewTreeObserver && viewTreeObserver.IsAlive)
            {
                viewTreeObserver.GlobalLayout -= ViewMeasured;
            }

            if (_currentState == ShowingState.Showing)
            {
                _animator?.StopAllAnimations();
                // The sheet starts with its top at the content view's bottom edge and slides to
                // content height minus sheet height. For example, with a 2000 px content view and
                // a 400 px sheet, it moves from 2000 to 1600, flush with the bottom.
                _animationContainer.SetY(_contentView.MeasuredHeight);
                _animationContainer.Visibility = ViewStates.Visible;
                _animator?.DoAnimation(_animationContainer, AnimationType.Alpha, 0, 1, _animationDurationInMilliseconds, 0, OnShowComplete);
                _animator?.DoAnimation(_animationContainer, AnimationType.TranslationY, _contentView.MeasuredHeight - _animationContainer.MeasuredHeight, _animationDurationInMilliseconds, 0, OnShowComplete);
            }
        }
    }
}
