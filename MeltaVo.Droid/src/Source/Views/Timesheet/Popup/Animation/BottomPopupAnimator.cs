/*
 * Slides a popup view vertically into or out of place inside a decor frame while fading a backdrop
 * view in or out. Show and Hide each ask the position calculator for the target Y, start the
 * backdrop fade, then start the popup translation with a completion callback. That callback clears
 * IsAnimating and raises FinishedShowing or FinishedHiding. IsAnimating is set true at the start
 * of either call and stays true until the popup translation, not the backdrop fade, reports
 * completion. The backdrop click handler is attached after the fade-in completes and detached
 * after the fade-out or on dispose.
 */
namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Animation
{
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using MeltaVo.Droid.Source.Plugins.AppInteraction;
    using MeltaVo.Droid.Source.Utilities;
    using MeltaVo.Droid.Source.Views.Timesheet.Popup.Calculation;
    using System;
    using View = Android.Views.View;

    public class BottomPopupAnimator : Java.Lang.Object
    {
        private const string PropertyTranslation = "translationY";
        private const string PropertyAlpha = "alpha";
        private const float BackFadeAlpha = 0.5f;
        private IPopupVerticalPositionCalculator positionCalculator;

        private FrameLayout decor;
        private View backFadeView;
        private View popupView;

        public event EventHandler FinishedShowing;

        public event EventHandler FinishedHiding;

        /// <summary>
        /// Used by the Android runtime to wrap an existing Java object; it leaves the calculator
        /// and views unset.
        /// </summary>
        public BottomPopupAnimator(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public BottomPopupAnimator(IPopupVerticalPositionCalculator positionCalculator, FrameLayout decorView, View backFadeView, View popupView)
        {
            this.positionCalculator = positionCalculator;
            decor = decorView;
            this.backFadeView = backFadeView;
            this.popupView = popupView;
            this.IsAnimating = false;
        }

        public bool IsAnimating { get; private set; }

        public void Show(bool animated = true)
        {
            IsAnimating = true;
            var popupY = this.positionCalculator.CalculateVerticalPositionWhenVisible(this.decor, this.popupView);
            this.AnimateInBackFade();

            var popupAnimationAction = new AnimationAction(this.OnShowAnimationFinished);
            // With animated false the popup translation gets a duration of 0, but the backdrop
            // fade in AnimateInBackFade still uses 300 ms.
            var animationDuration = animated ? 300 : 0;
            this.popupView.DoTranslationAnimation(Translation.Vertical, popupY, false, popupAnimationAction, animationDuration);
        }

        private void AnimateInBackFade()
        {
            this.backFadeView.Visibility = ViewStates.Visible;

            // Clickability and the click handler are set only in the fade-in completion, so the
            // backdrop takes no clicks while it is still fading in.
            var animationAction = new AnimationAction(() =>
            {
                this.backFadeView.Clickable = true;
                this.backFadeView.Click += this.BackFadeClicked;
            });
            this.backFadeView.DoAlphaAnimation(BackFadeAlpha, animationAction, 300);
        }

        private void OnShowAnimationFinished()
        {
            IsAnimating = false;
            this.Raise(FinishedShowing);
        }

        public void Hide(bool animated = true)
        {
            IsAnimating = true;
            var popupY = this.positionCalculator.CalculateVerticalPositionWhenHidden(this.decor, this.popupView);
            this.AnimateOutBackFade();
            var popupAnimationAction = new AnimationAction(this.OnHideAnimationFinished);
            var animationDuration = animated ? 300 : 0;
            this.popupView.DoTranslationAnimation(Translation.Vertical, popupY, false, popupAnimationAction, animationDuration);
        }

        private void AnimateOutBackFade()
        {
            // Visibility becomes Gone only after the fade-out completes, so the backdrop stays on
            // screen for the whole fade.
            var animationAction = new AnimationAction(() =>
            {
                this.backFadeView.Clickable = false;
                this.backFadeView.Click -= this.BackFadeClicked;
                this.backFadeView.Visibility = ViewStates.Gone;
            });
            this.backFadeView.DoDisappearAlphaAnimation(animationAction, 300);
        }

        private void OnHideAnimationFinished()
        {
            IsAnimating = false;
            this.Raise(FinishedHiding);
        }

        private void BackFadeClicked(object sender, EventArgs e)
        {
            if (this.IsAnimating)
            {
                return;
            }
        }

        private void Raise(EventHandler evt)
        {
            evt?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Detaching the handler here keeps the backdrop from holding a reference to this animator
        /// after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.backFadeView != null)
            {
                this.backFadeView.Click -= this.BackFadeClicked;
            }
            base.Dispose(disposing);
        }

    }
}
