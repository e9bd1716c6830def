/*
 * Binds an internal message to a card with a title, a body, a hide button and a navigate button,
 * found by their sinterklaas layout ids. Each new message copies its text from base class fields
 * and shows each button only when that option exists. Navigate runs the first action command if
 * there is one. Hide runs the message's hide command and then gives the id to the optional
 * callback.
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
    public class SinterklaasViewHolder : InternalMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatButton hideButton;
        private AppCompatButton navigateButton;

        private Action<string> onHideMessage;

        public SinterklaasViewHolder(View view, Action<string> onHideMessage) : base(view)
        {
            this.onHideMessage = onHideMessage;

            titleText = view.FindViewById<TitleTextView>(Resource.Id.sinterklaasTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.sinterklaasBody);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.sinterklaasHideButton);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.sinterklaasNavigateButton);

            // The hide button starts removed from the layout until a message is bound and
            // SetInternalStateForNewMessage decides its visibility.
            hideButton.Visibility = ViewStates.Gone;

            navigateButton.Click += OnNavigateButtonClick;
            hideButton.Click += OnHideButtonClicked;
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            messageText.Text = body;
            hideButton.Text = hideText;
            navigateButton.Text = actionTexts.FirstOrDefault();

            hideButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The null-conditional call makes a tap do nothing when the message has no action
        /// commands.
        /// </summary>
        private void OnNavigateButtonClick(object sender, EventArgs e) => internalMessage.ActionCommands.FirstOrDefault()?.Execute();

        private void OnHideButtonClicked(object sender, EventArgs e)
        {
            internalMessage.HideCommand.Execute(internalMessage.MessageId);
            onHideMessage?.Invoke(internalMessage.MessageId);
        }

        /// <summary>
        /// Handlers are removed only on managed disposal.
        /// </summary>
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
