/*
 * Shows an internal message on a card with a title, a body, a hide button and a navigate button,
 * found by their christmas layout ids. Each time a new message is bound, the texts are copied from
 * base class fields and each button is either shown or removed from the layout, depending on
 * whether the message offers that option. Navigate runs the first action command if there is one.
 * Hide runs the message's hide command and then passes the id to the creator's callback.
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
    public class ChristmasViewHolder : InternalMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatButton hideButton;
        private AppCompatButton navigateButton;

        private Action<string> onHideMessage;

        public ChristmasViewHolder(View view, Action<string> onHideMessage) : base(view)
        {
            this.onHideMessage = onHideMessage;

            titleText = view.FindViewById<TitleTextView>(Resource.Id.christmasTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.christmasBody);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.christmasHideButton);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.christmasNavigateButton);

            navigateButton.Click += OnNavigateButtonClick;
            hideButton.Click += OnHideButtonClicked;
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            messageText.Text = body;
            hideButton.Text = hideText;
            navigateButton.Text = actionTexts.FirstOrDefault();

            // Gone is used rather than Invisible, so an absent button takes up no space in the
            // card.
            hideButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnNavigateButtonClick(object sender, EventArgs e) => internalMessage.ActionCommands.FirstOrDefault()?.Execute();

        /// <summary>
        /// Runs the hide command first and then the optional callback, both with the same message
        /// id.
        /// </summary>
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
