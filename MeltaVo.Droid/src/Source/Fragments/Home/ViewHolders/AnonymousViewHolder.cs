/*
 * Binds an internal message to a card with a title, a body and up to two action buttons, each
 * wired to the action command at the same index in the message. Binding a new message resets the
 * texts and visibilities from the base class fields. The secondary button appears only when the
 * message holds more than one action command. Click handlers are attached once in the constructor
 * and detached on dispose.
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
    public class AnonymousViewHolder : InternalMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatButton navigateButton;
        private AppCompatButton secondaryNavigateButton;

        private ImageView backgroundImage;

        public AnonymousViewHolder(View view) : base(view)
        {
            backgroundImage = view.FindViewById<ImageView>(Resource.Id.anonymousBackground);
            titleText = view.FindViewById<TitleTextView>(Resource.Id.anonymousTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.anonymousBody);
            secondaryNavigateButton = view.FindViewById<AppCompatButton>(Resource.Id.anonymousSecondaryActionButton);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.anonymousActionButton);

            navigateButton.Click += OnNavigateButtonClick;
            secondaryNavigateButton.Click += OnSecondaryButtonClicked;
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            messageText.Text = body;
            navigateButton.Text = actionTexts.FirstOrDefault();
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
            // The number of commands, not the number of texts, decides whether the second button
            // shows. With two commands, the second button's text is read from index 1 of the
            // action texts.
            if (internalMessage.ActionCommands.Count > 1)
            {
                secondaryNavigateButton.Text = actionTexts[1];
                secondaryNavigateButton.Visibility = ViewStates.Visible;
            }
            else
            {
                secondaryNavigateButton.Visibility = ViewStates.Gone;
            }
        }

        private void OnNavigateButtonClick(object sender, EventArgs e) => internalMessage.ActionCommands.FirstOrDefault()?.Execute();
        /// <summary>
        /// The count is checked again at click time, so a tap does nothing when the bound message
        /// has fewer than two commands.
        /// </summary>
        private void OnSecondaryButtonClicked(object sender, EventArgs e)
        {
            if(internalMessage.ActionCommands.Count > 1)
            {
                internalMessage.ActionCommands[1].Execute();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                navigateButton.Click -= OnNavigateButtonClick;
                secondaryNavigateButton.Click -= OnSecondaryButtonClicked;
            }

            base.Dispose(disposing);
        }
    }
}
