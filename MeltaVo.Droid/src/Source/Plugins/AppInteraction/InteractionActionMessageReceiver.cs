/*
 * Shows an action box as a view added to the activity's decor view; it slides down from above the
 * screen over a half-transparent black overlay and runs the action-box callbacks from
 * MessageActionHolder. An instance built with an activity adds both views once, left invisible.
 * Each received broadcast refills the text and buttons and sets contentsChanged. The next global
 * layout of the message view then places it above the top edge by its measured height and animates
 * it to 0 while the overlay fades in. Once the slide-in ends, taps and the close toggle are wired;
 * the positive, negative or ignore callback is read from the holder at tap time and runs after the
 * slide-up ends.
 */
using System;
using System.Threading.Tasks;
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
    public class InteractionActionMessageReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Intent action sent by AppInteraction.ShowActionBox; MessageKey names the bundle extra
        /// that holds the ActionMessageInfo.
        /// </summary>
        public static readonly string BroadCastIdentifier = "MeltaVo.Droid.Source.Plugins.AppInteraction.InteractionActionMessage.Broadcast";
        public static readonly string MessageKey = "BroadcastedActionMessage";

        /// <summary>
        /// Null for the parameterless and JNI constructors, and in that case OnReceive does
        /// nothing.
        /// </summary>
        private readonly Activity mActivity;
        private LinearLayout mOverlayView;
        private ActionMessageWidgetView mMessageView;

        private ViewGroup mDecorView;

        /// <summary>
        /// Replaced by each OnReceive with the content of the latest broadcast.
        /// </summary>
        private MessageModel.ActionMessageInfo messageInfo;

        /// <summary>
        /// Each guard flag is set once per instance; the Add helpers are reached only from the
        /// constructor.
        /// </summary>
        private bool mOverlayAddedToDecor = false;
        /// <summary>
        /// True only between the end of the overlay fade-in and the end of its fade-out;
        /// HideAnimationStarted fades the overlay only while it is true.
        /// </summary>
        private bool mOverlayShown = false;
        private bool mMessageAddedToDecor = false;
        /// <summary>
        /// Set when the slide-in ends and cleared when the slide-up ends; ForceHideMessage does
        /// nothing unless it is true.
        /// </summary>
        private bool mMessageShown = false;
        /// <summary>
        /// Set by OnReceive and cleared by MessageViewMeasured, so layout passes that bring no new
        /// content do not restart the show animation.
        /// </summary>
        private bool contentsChanged = false;

        public event EventHandler MessageShown;
        public event EventHandler MessageHidden;

        public InteractionActionMessageReceiver(IntPtr javaReference, JniHandleOwnership owner) : base(javaReference, owner)
        {
        }

        public InteractionActionMessageReceiver() { }

        /// <summary>
        /// Builds the overlay before the message view, so the message ends up drawn above it.
        /// </summary>
        public InteractionActionMessageReceiver(Activity activity)
        {
            this.mActivity = activity;
            
            SetupOverlayView(activity);
            SetupMessageView(activity);
        }

        private void SetupOverlayView(Activity activity)
        {
            InitiateOverlayView(activity);
            // The decor view is kept for the BringToFront calls in OnReceive and AnimateInOverlay.
            var decorView = (ViewGroup)activity.Window.DecorView;
            mDecorView = decorView;
            AddOverlayToDecorIfNeeded(decorView, mOverlayView);
        }

        private void InitiateOverlayView(Activity activity)
        {
            this.mOverlayView = new LinearLayout(activity);

            var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            this.mOverlayView.LayoutParameters = layoutParams;

            this.mOverlayView.SetBackgroundColor(Color.Black);
            // Starts fully transparent and not clickable; it takes taps only after fading in to
            // 0.5.
            this.mOverlayView.Clickable = false;
            this.mOverlayView.Alpha = 0.0f;
        }

        private void AddOverlayToDecorIfNeeded(ViewGroup decorView, LinearLayout overlay)
        {
            if(!mOverlayAddedToDecor)
            {
                //index 0 so it's below the message box
                decorView.AddView(overlay, 0);
                // BringToFront moves the overlay from index 0 to the end of the decor's children,
                // above the activity content.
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
            this.mMessageView = new ActionMessageWidgetView(activity);

            var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            this.mMessageView.LayoutParameters = layoutParams;

            // Invisible rather than gone, so the view is still laid out and measured before it is
            // shown.
            this.mMessageView.Visibility = ViewStates.Invisible;
            this.mMessageView.Clickable = false;
            // This layout listener starts every show animation; OnReceive itself never animates.
            this.mMessageView.ViewTreeObserver.GlobalLayout += MessageViewMeasured;
        }

        private void AddMessageToDecorIfNeeded(ViewGroup decorView, MessageWidgetView message)
        {
            if (!mMessageAddedToDecor)
            {
                //index 0 so it's put below all others (the overlays)
                decorView.AddView(message, 0);
                // Added after the overlay and then brought to front, so it sits above it.
                message.BringToFront();
                mMessageAddedToDecor = true;
            }
        }

        private void MessageViewMeasured(object sender, EventArgs args)
        {
            // Any layout pass with no new content is ignored, and the flag is cleared before
            // animating so later passes do not restart the slide.
            if (!contentsChanged)
            {
                return;
            }
            contentsChanged = false;
            // Example: a box measured at 300 px starts at y = -300, fully above the top edge, and
            // slides to y = 0.
            mMessageView.SetY(-mMessageView.MeasuredHeight);

            // A duration of -1 starts no hide timer, so an action box stays until a button, the
            // close toggle, the box or the overlay is tapped.
            var showAnimEnded = new AnimationAction(() => ShowAnimationEnded(-1));
            AnimateInOverlay();
            AnimationUtilities.DoTranslationAnimation(mMessageView, Translation.Vertical, 0.0f, false, showAnimEnded);
        }
       
        public override void OnReceive(Context context, Intent intent)
        {
            // Receivers built without an activity ignore every broadcast.
            if(mActivity is null || mMessageView is null || intent is null)
            {
                return;
            }

            var bundle = intent.GetBundleExtra(MessageKey);
            messageInfo = new MessageModel.ActionMessageInfo(bundle);

            contentsChanged = true;
            mMessageView.Message = messageInfo.Message;
            mMessageView.Title = messageInfo.Title;
            mMessageView.HasCloseToggle = messageInfo.Closable;

            // Buttons from a previous box are removed before the new ones are set.
            mMessageView.RemoveAllOptions();

            if (messageInfo.HasNegativeOption)
            {
                // The callback is read from the holder at tap time, so it is whatever the latest
                // ShowActionBox stored, and it runs after the slide-up ends.
                Action onClickedNegative = () =>
                {
                    var negativeAction = MessageActionHolder.Instance.NegativeAction;
                    HideMessage(extraOnHidden: negativeAction);
                };
                mMessageView.SetNegativeOption(messageInfo.NegativeOption, onClickedNegative);
            }
            // The positive button works the same way with PositiveAction.
            if (messageInfo.HasPositiveOption)
            {
                Action onClickedPositive = () =>
                {
                    var positiveAction = MessageActionHolder.Instance.PositiveAction;
                    HideMessage(extraOnHidden: positiveAction);
                };
                mMessageView.SetPositiveOption(messageInfo.PositiveOption, onClickedPositive);
            }

            // The show animation starts from the next global layout of the message view, not here.
            this.mMessageView.Visibility = ViewStates.Visible;

            // The message is brought to front last, so it is drawn above the overlay.
            mDecorView?.BringToFront();
            mOverlayView?.BringToFront();
            mMessageView?.BringToFront();
        }

        private void AnimateInOverlay()
        {
            var overlayAnimationAction = new AnimationAction(() =>
            {
                // The overlay takes taps only after its fade-in ends; removing the handler before
                // adding it keeps one handler attached across repeated shows.
                this.mOverlayView.Clickable = true;
                this.mOverlayView.Click -= MessageViewClicked;
                this.mOverlayView.Click += MessageViewClicked;
                this.mOverlayShown = true;
            });

            mDecorView?.BringToFront();
            mOverlayView?.BringToFront();
            mMessageView?.BringToFront();
            AnimationUtilities.DoAlphaAnimation(mOverlayView, 0.5f, overlayAnimationAction);
        }

        /// <summary>
        /// This class calls it only with -1, so the timer branch is never taken here.
        /// </summary>
        private void ShowAnimationEnded(int durationMillis)
        {
            if (durationMillis > 0)
            {
                //start a timer that starts the hide-animation
                var handler = new Android.OS.Handler();
                handler.PostDelayed(() =>
                {
                    if (mMessageShown)
                    {
                        HideMessage();
                    }
                }, durationMillis);
            }
            // From here on the box and its close toggle respond to taps, and each handler is
            // removed before it is added so repeated shows attach it once.
            this.mMessageShown = true;
            this.mMessageView.Click -= MessageViewClicked;
            this.mMessageView.Click += MessageViewClicked;

            this.mMessageView.CloseToggleClicked -= MessageCloseToggled;
            this.mMessageView.CloseToggleClicked += MessageCloseToggled;

            MessageShown?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The close toggle hides the box without running any holder callback.
        /// </summary>
        private void MessageCloseToggled(object sender, EventArgs e)
        {
            HideMessage();
        }

        /// <summary>
        /// Starts the overlay fade-out and the slide-up together; extraOnHidden runs only after the
        /// slide-up ends.
        /// </summary>
        private void HideMessage(Func<Task> extraOnHidden = null)
        {
            var animationStartAction = new AnimationAction(HideAnimationStarted);
            var animationHiddenAction = new AnimationAction(() =>
            {
                HideAnimationEnded();

                //the action on clicking the positive action may be asynchronous
                //which makes sure we only call it after the message has been hidden
                if (extraOnHidden is not null)
                {
                    extraOnHidden();
                }
            });
            // Called directly rather than as an animation start callback, so the overlay begins
            // fading out at once.
            animationStartAction();
            // Slides the box back to -MeasuredHeight, for example to y = -300 for a 300 px box,
            // above the top edge.
            AnimationUtilities.DoTranslationAnimation(mMessageView, Translation.Vertical, -mMessageView.MeasuredHeight, false, animationHiddenAction);
        }

        private void HideAnimationStarted()
        {
            // An overlay that is still fading in, with mOverlayShown false, is not faded out here.
            if (this.mOverlayShown)
            {
                HideOverlay();
            }
        }

        private void HideAnimationEnded()
        {
            // Only the message view is made unclickable here; the overlay is handled by the end
            // callback in HideOverlay.
            this.mMessageView.Click -= MessageViewClicked;
            this.mMessageView.Clickable = false;

            this.mMessageView.CloseToggleClicked -= MessageCloseToggled;

            this.mMessageShown = false;
            MessageHidden?.Invoke(this, new EventArgs());
        }

        private void HideOverlay()
        {
            var animationHiddenAction = new AnimationAction(() =>
            {
                this.mOverlayView.Click -= MessageViewClicked;
                this.mOverlayView.Clickable = false;

                this.mOverlayShown = false;
            });
            AnimationUtilities.DoDisappearAlphaAnimation(mOverlayView, animationHiddenAction);
        }

        /// <summary>
        /// A tap on either the box or the overlay counts as ignoring it and runs IgnoreAction, if
        /// set, after the box is hidden.
        /// </summary>
        private void MessageViewClicked(object sender, EventArgs args)
        {
            //if the user wants to close the message by clicking on the message or the overlay, tell him that
            var ignoreAction = MessageActionHolder.Instance.IgnoreAction;
            HideMessage(extraOnHidden: ignoreAction);
        }

        /// <summary>
        /// Hides the overlay and message from visibility. The view is not removed from the decorView.
        /// </summary>
        public void ForceHideMessage()
        {
            // Does nothing while the slide-in is still running or after the box has been hidden.
            if (mMessageShown)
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
