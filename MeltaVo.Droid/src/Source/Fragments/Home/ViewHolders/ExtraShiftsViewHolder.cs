/*
 * Displays an extra-shifts home message. The constructor finds the row's views, limits the body to
 * four lines ending in an ellipsis and hooks up both buttons once. SetInternalStateForNewMessage
 * copies values inherited from the HomeMessageViewHolder base (title, body, button texts, date and
 * flags) onto the views and loads the icon by name. A navigate tap runs the message's
 * ActionCommand. A hide tap runs its HideCommand and then the callback, which HomeRecyclerAdapter
 * supplies to request hiding.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Content.Res;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Model.Messages.Home;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using System;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class ExtraShiftsViewHolder : HomeMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatTextView dateText;
        private AppCompatButton hideButton;
        private AppCompatButton navigateButton;
        private ImageView icon;

        /// <summary>
        /// Needed to resolve the icon drawable from its name.
        /// </summary>
        private Context context;
        private Action<string> onHideMessage;

        public ExtraShiftsViewHolder(View view, Context context, Action<string> onHideMessage) : base(view)
        {
            this.context = context;
            this.onHideMessage = onHideMessage;

            titleText = view.FindViewById<TitleTextView>(Resource.Id.homeExtraShiftsMessageTitleText);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.homeExtraShiftsMessageMessageText);
            dateText = view.FindViewById<AppCompatTextView>(Resource.Id.homeExtraShiftsMessageDateText);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.homeExtraShiftsMessageNavigationButton);
            hideButton = view.FindViewById<AppCompatButton>(Resource.Id.homeExtraShiftsMessageHideButton);
            icon = view.FindViewById<ImageView>(Resource.Id.extraShiftsIcon);

            messageText.SetMaxLines(4);
            messageText.Ellipsize = TextUtils.TruncateAt.End;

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

            // The buttons are set to Gone rather than Invisible, so they take no space when the
            // message has no hide option or action.
            hideButton.Visibility = hasHideOption ? ViewStates.Visible : ViewStates.Gone;
            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        private void OnNavigateButtonClick(object sender, EventArgs e)
        {
            homeMessage.ActionCommand.Execute();
        }

        private void OnHideButtonClick(object sender, EventArgs e)
        {
            // HideCommand runs first, then the callback receives the same id.
            homeMessage.HideCommand.Execute(homeMessage.MessageId);
            onHideMessage?.Invoke(homeMessage.MessageId);
        }

        /// <summary>
        /// The click handlers are detached only when disposing is true; otherwise only the base
        /// cleanup runs.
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
