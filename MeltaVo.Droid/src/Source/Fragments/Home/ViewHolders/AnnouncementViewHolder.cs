/*
 * Binds an internal message to an announcement card with a title, a body and up to two buttons.
 * One button runs the message's first action command and the other hides the message. The base
 * class supplies the message and the display fields derived from it. This class copies those
 * fields into the views each time a new message is bound, and sends clicks back to commands on
 * that message. The hide path also reports the message id to a callback supplied by the creator.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Droid.Source.Controls;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class AnnouncementViewHolder : InternalMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatButton hideButton;
        private AppCompatButton navigateButton;

        /// <summary>
        /// Optional callback that receives the id of a message after its hide command has run; when
        /// it is null the call is skipped.
        /// </summary>
        private Action<string> onHideMessage;

        public AnnouncementViewHolder(View view, Action<string> onHideMessage) : base(view)
        {
            this.onHideMessage = onHideMessage;

            titleText = view.FindViewById<TitleTextView>(Resource.Id.announcementTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.announcementBody);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.announcementHideButton);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.announcementNavigateButton);

            navigateButton.Click += OnNavigateButtonClick;
            hideButton.Click += OnHideButtonClicked;
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            messageText.Text = body;
            hideButton.Text = hideText;
            // FirstOrDefault yields null when there are no action texts, which leaves the button
            // blank.
            navigateButton.Text = actionTexts.FirstOrDefault();

            hideButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnNavigateButtonClick(object sender, EventArgs e) => internalMessage.ActionCommands.FirstOrDefault()?.Execute();

        private void OnHideButtonClicked(object sender, EventArgs e)
        {
            internalMessage.HideCommand.Execute(internalMessage.MessageId);
            onHideMessage?.Invoke(internalMessage.MessageId);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                navigateButton.Click -= OnNavigateButtonClick;
                hideButton.Click -= OnHideButtonClicked;
            }

            base.Dispose(disposing);
        }
    }
}
