/*
 * Displays a tour internal message. The constructor finds the title, body and two buttons and
 * attaches click handlers once, and SetInternalStateForNewMessage fills the views from state
 * inherited from InternalMessageViewHolder. Only the first action text and the first action
 * command are used, so a message with several actions shows one button. Hiding runs the message's
 * HideCommand and then the callback, which HomeRecyclerAdapter passes in to request removal of the
 * internal message.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Preferences;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Model.Messages.Home;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Fragments.Home.Broadcasts;
using MeltaVo.Droid.Source.Utilities;
using System;
using System.Linq;
using Java.Net;
using Android.Graphics;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class TourViewHolder : InternalMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatButton hideButton;
        private AppCompatButton navigateButton;

        private Action<string> onHideMessage;

        public TourViewHolder(View view, Action<string> onHideMessage) : base(view)
        {
            this.onHideMessage = onHideMessage;

            titleText = view.FindViewById<TitleTextView>(Resource.Id.homeTourMessageCardTitleTextView);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.homeTourMessageCardMessageTextView);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.homeTourMessageCardNavigateButton);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.homeTourMessageCardHideButton);

            navigateButton.Click += OnNavigateButtonClick;
            hideButton.Click += OnHideButtonClicked;
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            messageText.Text = body;
            hideButton.Text = hideText;
            // With no action texts, FirstOrDefault gives null text; the button is hidden only when
            // hasAction is false.
            navigateButton.Text = actionTexts.FirstOrDefault();

            hideButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnNavigateButtonClick(object sender, EventArgs e)
        {
            // The null-conditional call makes the tap a no-op when there are no action commands.
            internalMessage.ActionCommands.FirstOrDefault()?.Execute();
        }

        private void OnHideButtonClicked(object sender, EventArgs e)
        {
            internalMessage.HideCommand.Execute(internalMessage.MessageId);
            onHideMessage?.Invoke(internalMessage.MessageId);
        }

        /// <summary>
        /// Unsubscribes the handlers added in the constructor, but only when disposing is true.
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
