/*
 * Shows an in-app banner at the top of an activity's window when a notification alert broadcast
 * arrives. The activity constructor creates the banner invisible inside the window's decor view.
 * OnReceive fills in its text, icon and click action, and the next layout pass slides it down. A
 * tap with a click action, an upward swipe, ForceHideMessage or a four-second timer slides it back
 * up. The mMessageShown flag and the current mHideTimer are shared across these paths, so only the
 * latest show can time out.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Plugins.AppInteraction.MessageModel;
using MeltaVo.Droid.Source.Utilities;
using Object = Java.Lang.Object;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Plugins.AppInteraction
{
    [BroadcastReceiver(Enabled = true)]
    public class NotificationAlertReceiver : BroadcastReceiver
    {
        public static readonly string BroadCastIdentifier = $"{nameof(MeltaVo)}.{nameof(Droid)}.{nameof(Source)}.{nameof(Plugins)}.{nameof(AppInteraction)}.NotificationAlert.Broadcast";
        public static readonly string MessageKey = $"NotificationAlert";
        /// <summary>
        /// Null when the receiver is created through the parameterless or JNI constructors, which
        /// makes OnReceive do nothing.
        /// </summary>
        private readonly Android.App.Activity mActivity;
        private NotificationAlertWidgetView mMessageView;
        private Android.Views.ViewGroup mDecorView;
        private Action mClickAction;
        private GestureDetector mSwipeDetector;
        private Timer mHideTimer;
        private bool mMessageAddedToDecor = false;
        private bool mMessageShown = false;
        /// <summary>
        /// Set by OnReceive and cleared by the first layout pass afterwards, so the slide-in starts
        /// once per received alert rather than on every layout.
        /// </summary>
        private bool contentsChanged = false;

        public event EventHandler MessageShown;
        public event EventHandler MessageHidden;

        public NotificationAlertReceiver(IntPtr javaReference, JniHandleOwnership owner) : base(javaReference, owner) { }

        public NotificationAlertReceiver() { }

        public NotificationAlertReceiver(Activity activity)
        {
            mActivity = activity;
            mDecorView = (Android.Views.ViewGroup)activity.Window.DecorView;

            SetupMessageView(activity);
        }

        private void SetupMessageView(Activity activity)
        {
            InitiateMessageView(activity);
            AddMessageToDecorIfNeeded(mDecorView, mMessageView);
        }

        private void InitiateMessageView(Activity activity)
        {
            mMessageView = new NotificationAlertWidgetView(activity);
            var layoutParams = new ViewGroup.LayoutParams(-1, -2);
            mMessageView.LayoutParameters = layoutParams;
            mMessageView.Visibility = ViewStates.Invisible;
            mMessageView.Clickable = false;
            mMessageView.ViewTreeObserver.GlobalLayout += MessageViewMeasured;
            mMessageView.MessageElevation = activity.Resources.GetDimensionPixelSize(MeltaVo.Droid.Resource.Dimension.message_elevation);
            mMessageView.PreLollipopElevation = true;
        }
        
        private void AddMessageToDecorIfNeeded(Android.Views.ViewGroup decorView, NotificationAlertWidgetView message)
        {
            if (!mMessageAddedToDecor)
            {
                // Index 0 places the banner first in the decor view's drawing order, behind
                // existing children, so BringToFront moves it on top.
                decorView.AddView(message, 0);
                message.BringToFront();
                mMessageAddedToDecor = true;
            }
        }
        
        private void MessageViewMeasured(object sender, EventArgs e)
        {
            if (contentsChanged)
            {
                contentsChanged = false;
                // The view is first moved up by its own measured height so it starts fully above
                // the window, then animated vertically toward 0.
                mMessageView.SetY(-mMessageView.MeasuredHeight);
            
                // A duration of -1 skips the delayed hide in ShowAnimationEnded, leaving the
                // four-second timer as the automatic dismissal.
                AnimationAction action = () => ShowAnimationEnded(-1);
                AnimationUtilities.DoTranslationAnimation(mMessageView, Translation.Vertical, 0, false, action);
            }
        }
        
        public override void OnReceive(Context context, Intent intent)
        {
            if (mActivity != null && mMessageView != null && intent != null)
            {
                // Keys missing from the bundle become empty strings in NotificationAlertInfo.
                var bundle = intent.GetBundleExtra(MessageKey);
                var messageInfo = new NotificationAlertInfo(bundle);

                // Lets the next global layout, handled in MessageViewMeasured, run the slide-in
                // for this alert.
                contentsChanged = true;
                mMessageView.Message = messageInfo.Message;
                mMessageView.Title = messageInfo.Title;
                // The click action comes from a shared holder rather than the bundle; without one
                // the content is not clickable and taps do nothing.
                mClickAction = MessageActionHolder.Instance.NotificationAction;
                mMessageView.ContentViewClickable = mClickAction != null;
                mMessageView.IconName = messageInfo.IconName;
                
                mMessageView.Visibility = ViewStates.Visible;
                mDecorView.BringToFront();
                mMessageView.BringToFront();
            }
        }
        
        private void ShowAnimationEnded(int durationMillis)
        {
            // Only positive durations schedule a delayed hide, which runs only if the banner is
            // still shown by then.
            if (durationMillis > 0)
            {
                var handler = new Android.OS.Handler();
                handler.PostDelayed(() =>
                {
                    if (mMessageShown)
                    {
                        HideMessage();
                    }
                }, durationMillis);
            }

            mMessageShown = true;
            // Handlers are removed before being added so a repeated show does not attach them
            // twice.
            mMessageView.ContentClick -= MessageViewClicked;
            mMessageView.Touch -= MessageViewTouched;
            mMessageView.ContentClick += MessageViewClicked;
            mMessageView.Touch += MessageViewTouched;
            mSwipeDetector = new GestureDetector(mActivity, new UpSwipeGestureListener(MessageViewUpSwiped));
            mMessageView.Clickable = true;
            
            // Stopping the previous timer and replacing mHideTimer means an older timer that still
            // fires fails the identity check in OnTimerElapsed.
            mHideTimer?.Stop();
            var timedHide = new Timer(4000);
            mHideTimer = timedHide;
            timedHide.Elapsed += OnTimerElapsed;
            timedHide.Start();

            MessageShown?.Invoke(this, new EventArgs());
            mMessageView.StartDotAnimation();
        }
        
        private void MessageViewTouched(object sender, View.TouchEventArgs e)
        {
            e.Handled = mSwipeDetector.OnTouchEvent(e.Event);
        }

        private void MessageViewUpSwiped()
        {
            if (mMessageShown)
            {
                HideMessage();
            }
        }

        private void MessageViewClicked(object sender, EventArgs e)
        {
            if (mClickAction != null)
            {
                mClickAction();
                // The banner hides only after the action has run, and only when an action exists.
                ForceHideMessage();
            }
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers raises Elapsed on a thread-pool thread, so the timer stops itself and
            // the hide is posted to the UI thread.
            Timer timer = sender as Timer;
            timer.Stop();
            
            mActivity.RunOnUiThread(() =>
            {
                // Only the most recent timer may hide the banner, and only while it is still
                // shown.
                if (mMessageShown && timer == mHideTimer)
                {
                    HideMessage();
                }
            });
        }
        
        private void MessageCloseToggled(object sender, EventArgs e)
        {
            HideMessage();
        }
        
        public void ForceHideMessage()
        {
            if (mMessageShown)
            {
                HideMessage();
            }
        }
        
        /// <summary>
        /// Slides the view up by its measured height; state is reset and MessageHidden raised only
        /// when the animation reports its end, after which extraOnHidden runs.
        /// </summary>
        private void HideMessage(Action extraOnHidden = null)
        {
            AnimationAction action = () =>
            {
               HideAnimationEnded();
               if (extraOnHidden != null)
               {
                   extraOnHidden();
               }
               
            };
           
            // Clicks are disabled at once so the banner cannot be tapped while sliding away.
            mMessageView.Clickable = false;
            AnimationUtilities.DoTranslationAnimation(mMessageView, Translation.Vertical, -mMessageView.MeasuredHeight, false, action);
        }

        private void HideAnimationEnded()
        {
            mMessageView.ContentClick -= MessageViewClicked;
            mMessageView.Touch -= MessageViewTouched;
            mMessageView.Clickable = false;
            mMessageShown = false;
            MessageHidden?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Detaches this receiver's handlers from the banner view so the view no longer calls into
        /// a disposed receiver.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mMessageView != null)
                {
                    mMessageView.ViewTreeObserver.GlobalLayout -= MessageViewMeasured;
                    mMessageView.ContentClick -= MessageViewClicked;
                    mMessageView.Touch -= MessageViewTouched;
                }
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Runs the given action for a fling that is mostly vertical and moves upward.
    /// </summary>
    public class UpSwipeGestureListener : GestureDetector.SimpleOnGestureListener
    {
        private Action mSwipeAction;

        public UpSwipeGestureListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public UpSwipeGestureListener(Action onSwipe)
        {
            mSwipeAction = onSwipe;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            float diffX = e2.GetX() - e1.GetX();
            // Screen Y grows downward, so a fling from y=300 to y=100 with x changing by 40 gives
            // diffY -200 and counts as upward.
            float diffY = e2.GetY() - e1.GetY();

            if (Math.Abs(diffX) < Math.Abs(diffY) && diffY < 0)
            {
                // Upward
                if (mSwipeAction != null)
                {
                    mSwipeAction();
                }

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
