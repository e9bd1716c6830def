/*
 * Shows an internal message on a card with a title, a body, hide and navigate buttons, and a
 * countdown line that is visible only for messages of the go-wait subclass. A System.Timers timer
 * that ticks once per second refreshes the countdown text from the message. The timer is started
 * and stopped through StartTimer and StopTimer, which the host can wire to fragment pause and
 * resume events. Those calls act only when the bound message's type is GoWait. Each tick moves the
 * text update onto the UI thread through the stored activity.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using MeltaVo.Core;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using Timer = System.Timers.Timer;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class GoRegistrationFlowViewHolder : InternalMessageViewHolder
    {
        /// <summary>
        /// Interval timer created once in the constructor with a 1000 ms period. Its Elapsed
        /// handler is added by StartTimer and removed by StopTimer.
        /// </summary>
        private Timer _timerGoWait;

        private Activity _activity;
        private TitleTextView titleText;
        private TitleTextView countdownTitle;
        private AppCompatTextView messageText;
        private AppCompatButton hideButton;
        private AppCompatButton navigateButton;
        private ImageView backgroundImage;
        private FrameLayout goRegistrationFlowCard;

        private Action<string> onHideMessage;

        public GoRegistrationFlowViewHolder(Activity activity, View view, Action<string> onHideMessage) : base(view)
        {
            this.onHideMessage = onHideMessage;
            _activity = activity;
            backgroundImage = view.FindViewById<ImageView>(Resource.Id.goRegistrationFlowBackground);
            titleText = view.FindViewById<TitleTextView>(Resource.Id.goRegistrationFlowTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.goRegistrationFlowBody);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.goRegistrationFlowNavigateButton);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.goRegistrationFlowHideButton);
            countdownTitle = view.FindViewById<TitleTextView>(Resource.Id.goWaitCountdownValue);
            goRegistrationFlowCard = view.FindViewById<FrameLayout>(Resource.Id.goRegistrationFlowCard);
            navigateButton.Click += OnNavigateButtonClick;
            hideButton.Click += OnHideButtonClicked;

            backgroundImage.SetBackground(ContextCompat.GetDrawable(activity, Resource.Drawable.top_header_go_job));

            // Mutate gives this view its own drawable state, so the white tint does not change
            // other users of the same resource. SrcIn keeps the image's shape but fills it with
            // white, and the view is then drawn at half opacity.
            backgroundImage.Background.Mutate().SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcIn);
            backgroundImage.Alpha = 0.5f;

            _timerGoWait = new Timer(1000);
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            messageText.Text = body;
            hideButton.Text = hideText;
            navigateButton.Text = actionTexts.FirstOrDefault();

            hideButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;

            // For a go-wait message, the countdown title is read directly from it. Any other
            // internal message removes the countdown line from the layout.
            if (internalMessage is InternalMessageGoWait internalMessageGoWait)
            {
                countdownTitle.Text = internalMessageGoWait.CountdownTitle;
                countdownTitle.Visibility = ViewStates.Visible;
            } 
            else
            {
                countdownTitle.Visibility = ViewStates.Gone;
            }
        }

        private void OnNavigateButtonClick(object sender, EventArgs e) => internalMessage.ActionCommands.FirstOrDefault()?.Execute();

        private void OnHideButtonClicked(object sender, EventArgs e)
        {
            internalMessage.HideCommand.Execute(internalMessage.MessageId);
            onHideMessage?.Invoke(internalMessage.MessageId);
        }

        /// <summary>
        /// Timer events arrive on a thread-pool thread, so the view update is posted to the UI
        /// thread. Each tick reads the countdown again and does nothing if the bound message is no
        /// longer a go-wait one.
        /// </summary>
        private void TimerUpdateView(object sender, System.Timers.ElapsedEventArgs e)
        {
            _activity?.RunOnUiThread(() =>
            {
                if (countdownTitle != null)
                {
                    if (internalMessage is InternalMessageGoWait internalMessageGoWait)
                    {
                        countdownTitle.Text = internalMessageGoWait.CountdownTitle;
                    }
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                navigateButton.Click -= OnNavigateButtonClick;
                hideButton.Click -= OnHideButtonClicked;
                _timerGoWait?.Stop();
            }

            base.Dispose(disposing);
        }

        public void StartTimer()
        {
            // Only GoWait messages start the timer; for any other type the call does nothing.
            if (internalMessage.MessageType == InternalMessageType.GoWait)
            {
                _timerGoWait.Elapsed += TimerUpdateView;
                _timerGoWait?.Start();
            }
        }

        public void StopTimer()
        {
            if (internalMessage.MessageType == InternalMessageType.GoWait)
            {
                _timerGoWait.Elapsed -= TimerUpdateView;
                _timerGoWait?.Stop();
            }
        }

        /// <summary>
        /// These match the EventHandler signature, so they can be subscribed directly to pause and
        /// resume events.
        /// </summary>
        public void OnFragmentPause(object sender, EventArgs e) => StopTimer();

        public void OnFragmentResume(object sender, EventArgs e) => StartTimer();
    }
}
