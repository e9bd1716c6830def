/*
 * Displays a home message, not an internal one, with a title, body, creation date, icon, and hide
 * and navigate buttons. Unlike the internal-message holders, it reads a single action command and
 * a dedicated navigation text from the base class. It keeps the construction context so the icon
 * can be looked up by name each time a message is bound. Hiding runs the message's hide command
 * and then reports the id to an optional callback.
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
    public class GoJobUrgentViewHolder : HomeMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatTextView dateText;
        private AppCompatButton hideButton;
        private AppCompatButton navigateButton;
        private ImageView icon;
        /// <summary>
        /// Kept from construction for the icon lookup in SetInternalStateForNewMessage.
        /// </summary>
        private Context context;

        private Action<string> onHideMessage;

        public GoJobUrgentViewHolder(View view, Context context, Action<string> onHideMessage) : base(view)
        {
            this.context = context;
            this.onHideMessage = onHideMessage;

            titleText = view.FindViewById<TitleTextView>(Resource.Id.goJobUrgentTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.goJobUrgentBody);
            dateText = view.FindViewById<AppCompatTextView>(Resource.Id.goJobUrgentDateText);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.goJobUrgentNavigateButton);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.goJobUrgentHideButton);
            icon = view.FindViewById<ImageView>(Resource.Id.goJobUrgentIcon);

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
            // The drawable is resolved from the message's icon name through an extension method,
            // so each bind shows the icon of the message now held.
            icon.SetDrawableByName(context, homeMessage.IconName);

            hideButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            // The navigate button is shown only when the base class reports an action for this
            // message.
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnNavigateButtonClick(object sender, EventArgs e) => homeMessage.ActionCommand.Execute();

        private void OnHideButtonClick(object sender, EventArgs e)
        {
            homeMessage.HideCommand.Execute(homeMessage.MessageId);
            onHideMessage?.Invoke(homeMessage.MessageId);
        }

        /// <summary>
        /// Detaches both click handlers only on managed disposal, when disposing is true, and then
        /// always defers to the base implementation.
        /// </summary>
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
