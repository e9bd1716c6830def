/*
 * Shows a job home message with a title, body, creation date, named icon and two buttons. Binding
 * a new message copies the base class's display strings into the views, resolves the icon by name
 * with the stored context, and toggles each button's visibility. The navigate button runs the
 * message's action command. The hide button runs the message's hide command with its id and then
 * calls the optional callback with the same id.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using System;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class GoJobViewHolder : HomeMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatTextView dateText;
        private AppCompatButton hideButton;
        private AppCompatButton navigateButton;
        private ImageView icon;
        private Context context;

        /// <summary>
        /// Callback supplied by the creator; it receives the id of a hidden message and may be
        /// null.
        /// </summary>
        private Action<string> onHideMessage;

        public GoJobViewHolder(View view, Context context, Action<string> onHideMessage) : base(view)
        {
            this.context = context;
            this.onHideMessage = onHideMessage;

            titleText = view.FindViewById<TitleTextView>(Resource.Id.goJobTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.goJobBody);
            dateText = view.FindViewById<AppCompatTextView>(Resource.Id.goJobDateText);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.goJobNavigateButton);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.goJobHideButton);
            icon = view.FindViewById<ImageView>(Resource.Id.goJobIcon);

            navigateButton.Click += OnNavigateButtonClick;
            hideButton.Click += OnHideButtonClick;
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            messageText.Text = body;
            hideButton.Text = hideText;
            navigateButton.Text = navigationText;
            dateText.Text = creationDateText;
            icon.SetDrawableByName(context, homeMessage.IconName);

            // Visibility is set on every bind in both directions, so buttons shown for one message
            // are removed again for a later message that lacks them.
            hideButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnNavigateButtonClick(object sender, EventArgs e) => homeMessage.ActionCommand.Execute();

        private void OnHideButtonClick(object sender, EventArgs e)
        {
            homeMessage.HideCommand.Execute(homeMessage.MessageId);
            onHideMessage?.Invoke(homeMessage.MessageId);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                navigateButton.Click -= OnNavigateButtonClick;
                hideButton.Click -= OnHideButtonClick;
            }

            base.Dispose(disposing);
        }
    }
}
