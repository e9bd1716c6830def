/*
 * Shows an internal message as a card with a title, a description, a close image button and two
 * actions. The detail button runs the first action command and the video button runs the second.
 * Views are located once in FindAllViews, click handlers are attached in the constructor and
 * removed on dispose, and each new message resets texts and visibilities from the base class
 * fields. Closing hides the message through its own command and then reports the id to an optional
 * callback.
 */
using System.Linq;
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Model.Messages.Internal;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class GoVideoViewHolder : InternalMessageViewHolder
    {
        private TextView titleText;
        private TextView descriptionText;
        private AppCompatButton videoButton;
        private AppCompatButton detailButton;
        private ImageButton closeButton;

        private Action<string> onHideMessage;

        public GoVideoViewHolder(View view, Action<string> onHideMessage) : base(view)
        {
            this.onHideMessage = onHideMessage;

            // This must run before the handlers are attached and the close button is tinted,
            // because both steps use the fields it sets.
            FindAllViews(view);

            closeButton.Click += OnHideButtonClicked;
            videoButton.Click += OnVideoButtonClicked;
            detailButton.Click += OnDetailButtonClicked;

            SetCloseButtonColor();
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            descriptionText.Text = body;
            detailButton.Text = actionTexts.FirstOrDefault();
            // Uses the second action text when there is one, otherwise an empty string. For
            // example, with texts [Details, Watch] the video button reads Watch.
            videoButton.Text = internalMessage.ActionTexts.Count > 1 ? internalMessage.ActionTexts[1] : string.Empty;

            closeButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            detailButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
            // The video button appears only when there are at least two action commands.
            videoButton.Visibility = internalMessage.ActionCommands.Count > 1 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void FindAllViews(View view)
        {
            titleText = view.FindViewById<TextView>(Resource.Id.tvGoVideoTitle);
            descriptionText = view.FindViewById<TextView>(Resource.Id.tvGoVideoDescription);
            videoButton = view.FindViewById<AppCompatButton>(Resource.Id.btnVideo);
            detailButton = view.FindViewById<AppCompatButton>(Resource.Id.btnDetail);
            closeButton = view.FindViewById<ImageButton>(Resource.Id.goVideoCloseImageButton);
        }

        private void OnDetailButtonClicked(object sender, EventArgs e)
        {
            internalMessage.ActionCommands.FirstOrDefault()?.Execute();
        }

        /// <summary>
        /// Ignores the tap when the message has no second command.
        /// </summary>
        private void OnVideoButtonClicked(object sender, EventArgs e) {
            if (internalMessage.ActionCommands.Count > 1)
            {
                internalMessage.ActionCommands[1].Execute();
            }
        }

        private void OnHideButtonClicked(object sender, EventArgs e)
        {
            internalMessage.HideCommand.Execute(internalMessage.MessageId);
            onHideMessage?.Invoke(internalMessage.MessageId);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                detailButton.Click -= OnDetailButtonClicked;
                videoButton.Click -= OnVideoButtonClicked;
                closeButton.Click -= OnHideButtonClicked;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Tints the close button's background white with SrcIn, which keeps its shape.
        /// </summary>
        private void SetCloseButtonColor()
        {
            closeButton.Background.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcIn);
        }
    }
}
