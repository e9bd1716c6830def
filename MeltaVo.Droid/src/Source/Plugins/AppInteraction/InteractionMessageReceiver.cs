/*
 * Shows a simple message box from a broadcast sent by AppInteraction: a view added to the
 * activity's decor view slides down over a half-transparent black overlay and slides back up when
 * closed. OnReceive only fills the view, copies the closed callback from MessageActionHolder and
 * builds the show-end action with the message's duration. The next global layout of the view
 * starts the animations. When the slide-in ends, taps and the close toggle are wired and an
 * optional timer starts. Every way of closing goes through HideMessage, and the closed callback
 * runs once when the slide-up ends.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.LocalBroadcastManager.Content;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction
{
    [BroadcastReceiver(Enabled = true)]
    public class InteractionMessageReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Intent action sent by ShowMessage and ShowMessageWithDuration; MessageKey names the
        /// bundle extra that holds the SimpleMessageInfo.
        /// </summary>
        public static readonly string BroadCastIdentifier = "MeltaVo.Droid.Source.Plugins.AppInteraction.InteractionMessage.Broadcast";
        public static readonly string MessageKey = "BroadcastedMessage";

        /// <summary>
        /// Null for the parameterless and JNI constructors, and then OnReceive returns at once.
        /// </summary>
        private readonly Activity mActivity;
        private LinearLayout mOverlayView;
        private MessageWidgetView mMessageView;

        /// <summary>
        /// Rebuilt by each OnReceive and used by the next show animation, so it carries the
        /// duration of the latest message.
        /// </summary>
        private AnimationAction showAnimEnded;
        /// <summary>
        /// Closed callback of the current message; cleared once it has run.
        /// </summary>
        private Action mOnClosed;

        private bool mOverlayAddedToDecor = false;
        private bool mOverlayShown = false;
        private bool mMessageAddedToDecor = false;
        private bool mMessageShown = false;
        private bool contentsChanged = false;
        /// <summary>
        /// Counts finished slide-ins; a hide timer acts only if no later slide-in has finished
        /// since the timer started.
        /// </summary>
        private int mShowGeneration = 0;

        public event EventHandler MessageShown;
        public event EventHandler MessageHidden;

        public InteractionMessageReceiver(IntPtr javaReference, JniHandleOwnership owner) : base(javaReference, owner)
        {
        }

        public InteractionMessageReceiver() { }

        public InteractionMessageReceiver(Activity activity)
        {
            this.mActivity = activity;

            // Overlay first, then message view, so the message ends up above the overlay.
            SetupOverlayView(activity);
            SetupMessageView(activity);
        }

        private void SetupOverlayView(Activity activity)
        {
            InitiateOverlayView(activity);
            var decorView = (ViewGroup)activity.Window.DecorView;
            AddOverlayToDecorIfNeeded(decorView, mOverlayView);
        }

        private void InitiateOverlayView(Activity activity)
        {
            this.mOverlayView = new LinearLayout(activity);

            var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            this.mOverlayView.LayoutParameters = layoutParams;

            this.mOverlayView.SetBackgroundColor(Color.Black);
            // Transparent and not clickable until its fade-in to 0.5 alpha ends.
            this.mOverlayView.Clickable = false;
            this.mOverlayView.Alpha = 0.0f;
        }

        private void AddOverlayToDecorIfNeeded(ViewGroup decorView, LinearLayout overlay)
        {
            if (!mOverlayAddedToDecor)
            {
                //index 0 so it's below the message box
                decorView.AddView(overlay, 0);
                // BringToFront moves it from index 0 to the end of the decor's children, above the
                // activity content.
                overlay.BringToFront();
                mOverlayAddedToDecor = true;
            }
        }

        private void SetupMessageView(Activity activity)
        {
            InitiateMessageView(activity);
            var decorView = (ViewGroup)activity.Window.DecorView;
            AddMessageToDecorIfNeeded(decorView, mMessageView);
        }

        private void InitiateMessageView(Activity activity)
        {
            this.mMessageView = new MessageWidgetView(activity);

            var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            this.mMessageView.LayoutParameters = layoutParams;

            // Invisible keeps the view laid out and measured while hidden, and the slide offsets
            // depend on that height.
            this.mMessageView.Visibility = ViewStates.Invisible;
            this.mMessageView.Clickable = false;
            // Every show animation starts from this layout listener, never from OnReceive.
            this.mMessageView.ViewTreeObserver.GlobalLayout += MessageViewMeasured;
        }

        private void AddMessageToDecorIfNeeded(ViewGroup decorView, MessageWidgetView message)
        {
            if (!mMessageAddedToDecor)
            {
                //index 0 so it's put below all others (the overlays)
                decorView.AddView(message, 0);
                message.BringToFront();
                mMessageAddedToDecor = true;
            }
        }

        private void MessageViewMeasured(object sender, EventArgs args)
        {
            // Layout passes with no new content are ignored, and the flag is cleared first so
            // later passes do not restart the animation.
            if(!contentsChanged)
            {
                return;
            }
            contentsChanged = false;
            // Example: a 200 px box starts at y = -200, just above the top edge, and slides to y =
            // 0.
            mMessageView.SetY(-mMessageView.MeasuredHeight);
            AnimateInOverlay();
            AnimationUtilities.DoTranslationAnimation(mMessageView, Translation.Vertical, 0.0f, false, showAnimEnded);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Receivers built without an activity ignore every broadcast.
            if (mActivity is null || mMessageView is null || intent is null)
            {
                return;
            }

            var bundle = intent.GetBundleExtra(MessageKey);
            var messageInfo = new MessageModel.SimpleMessageInfo(bundle);

            contentsChanged = true;

            mMessageView.Message = messageInfo.Message;
            mMessageView.Title = messageInfo.Title;
            mMessageView.HasCloseToggle = messageInfo.Closable;
            // The closed callback comes from the shared holder at receive time, not from the
            // broadcast.
            mOnClosed = MessageActionHolder.Instance.MessageClosedAction;
            this.mMessageView.Visibility = ViewStates.Visible;

            // Example: a duration of 3000 schedules the hide 3000 ms after the slide-in ends, not
            // after the broadcast; a message with no duration gives -1 and no timer.
            showAnimEnded = new AnimationAction(() => ShowAnimationEnded(messageInfo.HasDuration ? messageInfo.Duration : -1));
        }

        private void AnimateInOverlay()
        {
            var overlayAnimationAction = new AnimationAction(() =>
            {
                this.mOverlayView.Clickable = true;
                this.mOverlayView.Click -= MessageViewClicked;
                this.mOverlayView.Click += MessageViewClicked;
                this.mOverlayShown = true;
            });

            AnimationUtilities.DoAlphaAnimation(mOverlayView, 0.5f, overlayAnimationAction);
        }

        private void ShowAnimationEnded(int durationMillis)
        {
            // Example: message A with 3000 ms finishes its slide-in at generation 1; if B's
            // slide-in finishes before A's timer fires, the generation becomes 2 and A's timer
            // does nothing.
            var generation = ++mShowGeneration;
            if (durationMillis > 0)
            {
                //start a timer that starts the hide-animation
                var handler = new Android.OS.Handler();
                // The timer checks mMessageShown and the show generation when it fires, so a message
                // already closed by hand, or a newer message, is not hidden by it.
                handler.PostDelayed(() =>
                {
                    if (mMessageShown && generation == mShowGeneration)
                    {
                        HideMessage();
                    }
                }, durationMillis);
            }
            // Taps on the box and on the close toggle are wired only now, and each handler is
            // removed before it is added so repeated shows keep one handler each.
            this.mMessageShown = true;
            this.mMessageView.Click -= MessageViewClicked;
            this.mMessageView.Click += MessageViewClicked;

            this.mMessageView.CloseToggleClicked -= MessageCloseToggled;
            this.mMessageView.CloseToggleClicked += MessageCloseToggled;

            MessageShown?.Invoke(this, new EventArgs());
        }

        private void MessageCloseToggled(object sender, EventArgs e)
        {
            HideMessage();
        }

        /// <summary>
        /// The close toggle, taps on the box or overlay, the timer and ForceHideMessage all end
        /// here; the overlay fade starts at once and the closed callback waits for the slide-up to
        /// end.
        /// </summary>
        private void HideMessage()
        {
            var animationHiddenAction = new AnimationAction(HideAnimationEnded);

            HideAnimationStarted();
            // Slides back to -MeasuredHeight, above the top edge.
            AnimationUtilities.DoTranslationAnimation(mMessageView, Translation.Vertical, -mMessageView.MeasuredHeight, false, animationHiddenAction);
        }

        private void HideAnimationStarted()
        {
            // An overlay that is still fading in is not faded out here.
            if (this.mOverlayShown)
            {
                HideOverlay();
            }
        }

        private void HideAnimationEnded()
        {
            this.mMessageView.Click -= MessageViewClicked;
            this.mMessageView.Clickable = false;

            this.mMessageView.CloseToggleClicked -= MessageCloseToggled;

            this.mMessageShown = false;
            // Listeners of MessageHidden run before the closed callback.
            MessageHidden?.Invoke(this, new EventArgs());

            // Taken before it runs, so a second hide of the same message does not run it again.
            var onClosed = mOnClosed;
            mOnClosed = null;
            onClosed?.Invoke();
        }

        private void HideOverlay()
        {
            var animationHiddenAction = new AnimationAction(() =>
            {
                // Taps on the overlay stop only when its fade-out ends.
                this.mOverlayView.Click -= MessageViewClicked;
                this.mOverlayView.Clickable = false;

                this.mOverlayShown = false;
            });
            AnimationUtilities.DoDisappearAlphaAnimation(mOverlayView, animationHiddenAction);
        }

        private void MessageViewClicked(object sender, EventArgs args)
        {
            //if the user wants to close the message by clicking on the message or the overlay, tell him that
            HideMessage();
        }

        /// <summary>
        /// Hides the overlay and message from visibility. The view is not removed from the decorView.
        /// </summary>
        public void ForceHideMessage()
        {
            // Only a fully shown message is hidden; one that is still sliding in is left alone.
            if(mMessageShown)
            {
                HideMessage();
            }
        }

        /// <summary>
        /// Detaches the handlers only; both views stay in the decor view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.mMessageView is not null)
                {
                    this.mMessageView.ViewTreeObserver.GlobalLayout -= MessageViewMeasured;
                    this.mMessageView.Click -= MessageViewClicked;

                    this.mMessageView.CloseToggleClicked -= MessageCloseToggled;
                }
                if (this.mOverlayView is not null)
                {
                    this.mOverlayView.Click -= MessageViewClicked;
                }
            }
            base.Dispose(disposing);
        }
    }
}
