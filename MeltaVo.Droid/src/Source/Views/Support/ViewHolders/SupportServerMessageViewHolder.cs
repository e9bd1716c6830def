/*
 * Drives the animations of a support-chat message sent by the server, shown in a
 * ChatMessageWidgetView with a Lottie avatar, a looping typing-dots bubble and a text bubble. The
 * owner calls SetAnimationState with a SupportState, and each state toggles which bubble is
 * visible and starts the matching avatar, dots or text animation. Steps that need measured sizes
 * are deferred: flags set by the state handlers are read by a global-layout listener registered in
 * the constructor, which slides the avatar or starts the delayed appear animation once heights are
 * known. Measured heights and flags live in fields that persist across calls, so a recycled holder
 * keeps them between bindings.
 */
using System;

using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Com.Airbnb.Lottie;

using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Support.ViewHolders
{
    public class SupportServerMessageViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; private set; }
        public AppCompatTextView MessageText { get; private set; }
        public int Id { get; set; }

        SupportState mState;

        ChatMessageWidgetView chatMessageWidgetView;

        LottieAnimationView avatarView;
        LottieAnimationView dotsView;

        LinearLayout textWrapper;
        LinearLayout dotViewWrapper;

        /// <summary>
        /// Set when the appear animation had to wait for measurement; the layout listener clears it
        /// and runs the animation.
        /// </summary>
        bool startAppearAnimation;
        /// <summary>
        /// Asks the next layout pass to slide the avatar to the bubble bottom;
        /// reallyDontUseAnimation makes that move instant.
        /// </summary>
        bool startedUpdatingAnimation;
        /// <summary>
        /// Set by the disappear animation and passed to every HideImage call until the Hidden state
        /// clears it.
        /// </summary>
        bool justDisappeared;
        bool reallyDontUseAnimation;

        int chatBubbleAnimationOffset;
        /// <summary>
        /// Zero means not yet measured, which is how StartAppearingAnimation decides whether to
        /// defer to the layout listener.
        /// </summary>
        int dotViewWrapperHeight = 0;
        int dotViewWrapperParentHeight = 0;

        /// <summary>
        /// Slide duration for the avatar, taken from the last StartUpdatingAnimation call.
        /// </summary>
        long imageViewAnimationDuration = 0;

        /// <summary>
        /// Composition given to the dots view by SetAndResetDotView when the dots are not already
        /// playing.
        /// </summary>
        public LottieComposition TypingComposition { get; set; }

        public SupportServerMessageViewHolder(View view) : base(view)
        {
            chatMessageWidgetView = view.FindViewById<ChatMessageWidgetView>(Resource.Id.supportServerMessageWidget);

            ImageView = chatMessageWidgetView.ImageView;
            MessageText = chatMessageWidgetView.ChatMessageTextView;
            avatarView = ImageView as LottieAnimationView;
            // The avatar plays once per state change while the dots loop until they are hidden.
            avatarView.Loop(false);
            dotsView = chatMessageWidgetView.ChatBubbleLottieView;
            dotsView.Loop(true);

            textWrapper = chatMessageWidgetView.ChatBubbleTextViewWrapper;
            dotViewWrapper = chatMessageWidgetView.ChatBubbleLottieViewWrapper;

            // 80dp converted to pixels; the dots bubble starts this far below its resting place
            // before sliding up.
            chatBubbleAnimationOffset = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 80, view.Resources.DisplayMetrics);

            // Runs on every layout pass of the widget, so both branches guard on one-shot flags
            // and clear them first to avoid repeating the work.
            chatMessageWidgetView.ViewTreeObserver.GlobalLayout += (sender, e) =>
            {
                if (startedUpdatingAnimation)
                {
                    startedUpdatingAnimation = false;
                    HandleImageViewAnimation(reallyDontUseAnimation);
                }

                if (!startAppearAnimation)
                {
                    return;
                }
                startAppearAnimation = false;

                dotViewWrapperHeight = dotViewWrapper.MeasuredHeight;
                dotViewWrapperParentHeight = chatMessageWidgetView.ChatBubblesWrapperHeight;

                // A null composition leaves the avatar animation alone, and a zero duration makes
                // StartAppearingAnimation fall back to the avatar's own duration.
                StartAppearingAnimation(0, null, 0);
            };
        }

        /// <summary>
        /// Moves the avatar vertically to the bottom of the bubbles area: a 300px wrapper and a
        /// 90px avatar give a 210px translation, over imageViewAnimationDuration or instantly when
        /// noAnimation is true.
        /// </summary>
        void HandleImageViewAnimation(bool noAnimation = false)
        {
            var height = chatMessageWidgetView.ChatBubblesWrapperHeight;

            var transYValue = height - avatarView.MeasuredHeight;

            var duration = imageViewAnimationDuration;

            if (noAnimation)
            {
                duration = 0;
            }

            avatarView.DoTranslationAnimation(Translation.Vertical, transYValue, false, null, duration);
        }

        /// <summary>
        /// Entry point for each state change; clearing both flags and restoring full alpha first
        /// cancels any avatar slide or fade left pending by the previous state.
        /// </summary>
        public void SetAnimationState(SupportState state, float progress, LottieComposition composition, long duration = 0)
        {
            mState = state;
            startedUpdatingAnimation = false;
            reallyDontUseAnimation = false;
            textWrapper.Alpha = 1;
            dotViewWrapper.Alpha = 1;

            switch (mState)
            {
                case SupportState.Waiting:
                    chatMessageWidgetView.HideImage(false, justDisappeared);
                    StartAppearingAnimation(progress, composition, duration);
                    break;
                case SupportState.Appearing:
                    // do nothing
                    break;
                case SupportState.Updating:
                    chatMessageWidgetView.HideImage(false, justDisappeared);
                    StartUpdatingAnimation(duration);
                    break;
                // Shows the text bubble and plays the avatar's disappear composition from the
                // given progress.
                case SupportState.Disappearing:
                    chatMessageWidgetView.HideImage(false, justDisappeared);
                    textWrapper.Visibility = ViewStates.Visible;
                    dotViewWrapper.Visibility = ViewStates.Invisible;
                    StartDisappearingAnimation(progress, composition);
                    break;
                // Clears justDisappeared only after HideImage has received it, so the next
                // disappear starts fresh.
                case SupportState.Hidden:
                    textWrapper.Visibility = ViewStates.Visible;
                    dotViewWrapper.Visibility = ViewStates.Invisible;

                    chatMessageWidgetView.HideImage(true, justDisappeared);
                    justDisappeared = false;
                    ResetImageView();
                    break;
                // Shows the final avatar frame and flags an instant avatar slide for the next
                // layout pass.
                case SupportState.Normal:
                    chatMessageWidgetView.HideImage(false, justDisappeared);

                    textWrapper.Visibility = ViewStates.Visible;
                    dotViewWrapper.Visibility = ViewStates.Invisible;
                    avatarView.Composition = composition;
                    avatarView.Progress = 1;
                    startedUpdatingAnimation = true;
                    reallyDontUseAnimation = true;
                    ResetImageView();
                    break;
                case SupportState.Typing:
                    chatMessageWidgetView.HideImage(false, justDisappeared);

                    textWrapper.Visibility = ViewStates.Invisible;
                    dotViewWrapper.Visibility = ViewStates.Visible;
                    StartTypingAnimation();
                    break;
            }
        }

        /// <summary>
        /// Hides the text, shows the dots bubble fully transparent, then slides it up and fades it
        /// in.
        /// </summary>
        void StartAppearingAnimation(float progress, LottieComposition composition, long duration)
        {
            dotViewWrapper.Alpha = 0;
            textWrapper.Visibility = ViewStates.Invisible;
            dotViewWrapper.Visibility = ViewStates.Visible;

            SetAndResetDotView();

            if (composition != null)
            {
                StartAvatarAppearAnimation(progress, composition);
            }

            if (dotViewWrapperHeight == 0)
            {
                // If we dont have the measured height yet, start the animating logic on a globallayout callback instead
                startAppearAnimation = true;
            }
            else
            {
                // Example: a 300px parent and a 100px wrapper give a resting Y of 200; with a
                // 240px offset (80dp at density 3) the bubble starts at 440 and slides up to 200.
                var transYValue = dotViewWrapperParentHeight - dotViewWrapperHeight;

                dotViewWrapper.SetY(transYValue + chatBubbleAnimationOffset);
                if (duration == 0)
                {
                    duration = avatarView.Duration;
                }
                dotViewWrapper.DoTranslationAnimation(Translation.Vertical, transYValue, false, null, duration);

                // With a 1000ms duration the fade waits 550ms and runs 450ms, so it ends together
                // with the slide.
                var alphaDelay = (long)(duration * .55);
                var alphaDuration = (long)(duration * .45);
                dotViewWrapper.DoAppearAlphaAnimation(null, duration: alphaDuration, delay: alphaDelay);
            }
        }

        void StartDisappearingAnimation(float progress, LottieComposition composition)
        {
            avatarView.Composition = composition;
            avatarView.Progress = progress;
            avatarView.PlayAnimation();
            justDisappeared = true;
        }

        /// <summary>
        /// Cross-fades dots to text in two halves, e.g. 600ms gives a 300ms fade-out and then, from
        /// its completion callback, a 300ms fade-in; the avatar slide runs on the next layout pass
        /// over the full duration.
        /// </summary>
        void StartUpdatingAnimation(long duration)
        {
            startedUpdatingAnimation = true;
            reallyDontUseAnimation = false;
            imageViewAnimationDuration = duration;
            dotViewWrapper.Alpha = 1;
            textWrapper.Alpha = 0;
            textWrapper.Visibility = ViewStates.Invisible;
            dotViewWrapper.Visibility = ViewStates.Visible;

            var textviewAppearAnim = new AnimationAction(() =>
            {
                dotViewWrapper.Visibility = ViewStates.Invisible;
                textWrapper.Visibility = ViewStates.Visible;
                textWrapper.DoAppearAlphaAnimation(null, duration / 2);
            });
            dotViewWrapper.DoDisappearAlphaAnimation(textviewAppearAnim, duration / 2);
        }

        /// <summary>
        /// Restarts the looping dots from the first frame if they were already playing.
        /// </summary>
        void StartTypingAnimation()
        {
            if (dotsView.IsAnimating)
            {
                dotsView.PauseAnimation();
                dotsView.Progress = 0;
            }
            dotsView.PlayAnimation();
        }

        void ResetImageView()
        {
            ImageView.ScaleX = 1;
            ImageView.ScaleY = 1;
        }

        void StartAvatarAppearAnimation(float progress, LottieComposition composition)
        {
            avatarView.SetY(0);
            avatarView.Composition = composition;
            avatarView.Progress = progress;
            avatarView.PlayAnimation();
        }

        /// <summary>
        /// Rewinds running dots, otherwise installs TypingComposition; playback is not started
        /// here.
        /// </summary>
        void SetAndResetDotView()
        {
            if (dotsView.IsAnimating)
            {
                dotsView.PauseAnimation();
                dotsView.Progress = 0;
            }
            else
            {
                dotsView.Composition = TypingComposition;
            }
        }
    }
}
