/*
 * Shows one internal message as a card with a title, a body, a hide button and a single navigate
 * button, using message fields held by the InternalMessageViewHolder base. Navigate runs the
 * message's first action command. Hide runs the message's hide command with its id, then reports
 * the same id to the owner's callback. Click handlers are attached in the constructor and removed
 * in Dispose.
 */
using System;
using AndroidX.AppCompat.Widget;
using Android.Views;
using MeltaVo.Core.Model;
using MeltaVo.Droid.Source.Controls;
using System.Linq;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class WhatsNewViewHolder : InternalMessageViewHolder
    {
        TitleTextView titleText;
        AppCompatTextView messageText;
        AppCompatButton hideButton;
        AppCompatButton navigateButton;

        Action<string> onHideMessage;

        public WhatsNewViewHolder(View view, Action<string> onHideMessage) : base(view)
        {
            this.onHideMessage = onHideMessage;

            titleText = view.FindViewById<TitleTextView>(Resource.Id.whatsNewTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.whatsNewText);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.whatsNewHideButton);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.whatsNewNavigateButton);

            navigateButton.Click += OnNavigateButtonClick;
            hideButton.Click += OnHideButtonClicked;
        }

        /// <summary>
        /// Copies the base's current message fields onto the views; only the first action text is
        /// shown, and each button is hidden when its option is absent.
        /// </summary>
        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = this.title;
            messageText.Text = this.body;
            hideButton.Text = this.hideText;
            navigateButton.Text = this.actionTexts.FirstOrDefault();

            hideButton.Visibility = this.hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            navigateButton.Visibility = this.hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        void OnNavigateButtonClick(object sender, EventArgs e)
        {
            // If the message has no action commands, this click does nothing.
            var firstCommand = this.internalMessage.ActionCommands.FirstOrDefault();

            firstCommand?.Execute();
        }

        void OnHideButtonClicked(object sender, EventArgs e)
        {
            this.internalMessage.HideCommand.Execute(this.internalMessage.MessageId);

            // Runs after the hide command, so the owner is told only once the message's own hide
            // command has executed.
            this.onHideMessage?.Invoke(this.internalMessage.MessageId);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.navigateButton.Click -= OnNavigateButtonClick;
                this.hideButton.Click -= OnHideButtonClicked;
            }

            base.Dispose(disposing);
        }
    }
}
