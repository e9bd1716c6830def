/*
 * Blocks interaction with the current screen while Active by covering it with a clickable,
 * focusable full-screen overlay that shows a looping animation. Initialize builds the overlay and
 * applies the default style values. Turning Active on hides the soft keyboard when asked, places
 * the overlay in the main activity at LoaderDepth, takes focus and starts the animation. Turning
 * it off stops the animation and removes the overlay, and Dispose removes an overlay that is still
 * shown.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.AnimationView;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.Loaders;
using MileFen.Droid.Source.Atoms.AnimationViews;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Molecules.Loaders
{
    /// <summary>
    /// A full-screen overlay with a spinner animation that blocks the screen while Active: it is
    /// added on top of the current activity's content when activated and removed when not.
    /// </summary>
    public class BlockingLoader : FrameLayout, IBlockingLoader
    {
        /// <summary>
        /// Depth used both in the view's DepthTag and when the overlay is placed in the main
        /// activity.
        /// </summary>
        public const int LoaderDepth = 100;

        private bool _active;
        private Color _overlayColor;
        private AnimationView _animationView;

        public BlockingLoader(Context context) : base(context) { Initialize(); }
        protected BlockingLoader(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { Initialize(); }
        public BlockingLoader(Context context, IAttributeSet attributes) : base(context, attributes) { Initialize(); }

        public IAnimationView AnimationView => _animationView;

        public bool Active
        {
            get => _active;
            set
            {
                // Setting the same value again does nothing, so Show and Hide run only on a real
                // change and the overlay is not added twice from here.
                if (_active == value) return;
                _active = value;
                if (value) Show(); else Hide();
            }
        }

        public Color OverlayColor
        {
            get => _overlayColor;
            set
            {
                _overlayColor = value;
                SetBackgroundColor(value.ToAndroidColor());
            }
        }

        public string AnimationResource { get => _animationView.AnimationResource; set => _animationView.AnimationResource = value; }
        public float AnimationSpeed { get => _animationView.Speed; set => _animationView.Speed = value; }
        public int AnimationWidth { get; set; }
        public int AnimationHeight { get; set; }
        public long ShowAnimationDuration { get; set; }
        public long HideAnimationDuration { get; set; }
        public bool HideKeyBoardOnShow { get; set; } = true;

        private void Initialize()
        {
            // Clickable and focusable so touches and focus stop at the overlay instead of reaching
            // the views underneath.
            Clickable = true;
            Focusable = true;
            FocusableInTouchMode = true;
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            Tag = new DepthTag("BlockingLoader", LoaderDepth);
            _animationView = new AnimationView(Context) { Loop = true };
            AnimationWidth = BlockingLoaderStyles.BlockingLoaderStyle.AnimationWidth;
            AnimationHeight = BlockingLoaderStyles.BlockingLoaderStyle.AnimationHeight;
            // AnimationWidth and AnimationHeight are read as dp only here, so changing them later
            // does not resize the animation view.
            _animationView.LayoutParameters = new FrameLayout.LayoutParams((int)Context.DpToPixels(AnimationWidth), (int)Context.DpToPixels(AnimationHeight), GravityFlags.Center);
            AddView(_animationView);
            AnimationResource = BlockingLoaderStyles.BlockingLoaderStyle.AnimationResource;
            AnimationSpeed = BlockingLoaderStyles.BlockingLoaderStyle.AnimationSpeed;
            OverlayColor = BlockingLoaderStyles.BlockingLoaderStyle.OverlayColor;
            ShowAnimationDuration = BlockingLoaderStyles.BlockingLoaderStyle.ShowAnimationDuration;
        }

        private void Show()
        {
            // The keyboard is hidden and the focused view cleared before the overlay requests
            // focus for itself.
            if (HideKeyBoardOnShow)
            {
                var activity = OverlayExtensions.CurrentActivity;
                var focused = activity?.CurrentFocus;
                if (focused != null)
                {
                    (activity.GetSystemService(Context.InputMethodService) as InputMethodManager)?.HideSoftInputFromWindow(focused.WindowToken, HideSoftInputFlags.None);
                    focused.ClearFocus();
                }
            }
            this.ShowInMainActivity(LoaderDepth);
            RequestFocus();
            _animationView.State = AnimationViewState.Start;
        }

        private void Hide()
        {
            _animationView.State = AnimationViewState.Stop;
            this.RemoveFromMainActivity();
        }

        protected override void Dispose(bool disposing)
        {
            // Only a loader that is still shown needs removing. _active is cleared first so the
            // loader's state matches the removed overlay.
            if (disposing && _active)
            {
                _active = false;
                Hide();
            }
            base.Dispose(disposing);
        }
    }
}
