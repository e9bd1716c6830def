/*
 * Shows a schedule message with a title, a body text and a navigation button that is hidden when
 * the message has no action commands. The constructor finds the views by id and attaches the click
 * handler, and Dispose detaches it. A click runs the message's first action command.
 */
using Android.Views;
using MeltaVo.Droid.Source.Controls;
using System.Linq;
using AndroidX.AppCompat.Widget;
using System;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class ScheduleViewHolder : InternalMessageViewHolder
    {
        #region PRIVATES

        private TitleTextView _titleText;

        private AppCompatTextView _messageText;

        private AppCompatButton _navigateButton;

        #endregion



        #region  CONSTRUCTORS

        public ScheduleViewHolder(View view) : base(view)
        {
            _titleText = view.FindViewById<TitleTextView>(Resource.Id.schedule_view_title);

            _messageText = view.FindViewById<AppCompatTextView>(Resource.Id.schedule_view_navigation_text);

            _navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.schedule_view_navigation_button);

            _navigateButton.Click += OnNavigateButtonClick;
        }

        #endregion



        #region INTERNAL STATE MANIPULATION 

        protected override void SetInternalStateForNewMessage()
        {
            _titleText.Text = title;

            _messageText.Text = body;

            _navigateButton.Text = actionTexts.FirstOrDefault();
            // Gone rather than Invisible, so a message without actions leaves no empty space where
            // the button would be.
            _navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion



        #region EVENT HANDLERS

        /// <summary>
        /// FirstOrDefault with the null-conditional call makes a click a no-op when ActionCommands
        /// is empty.
        /// </summary>
        private void OnNavigateButtonClick(object sender, EventArgs e)
            => internalMessage.ActionCommands.FirstOrDefault()?.Execute();

        #endregion



        #region CLEAN UP METHODS

        /// <summary>
        /// Unsubscribes only when disposing is true, before the base class releases the holder.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _navigateButton.Click -= OnNavigateButtonClick;

            base.Dispose(disposing);
        }

        #endregion
    }
}
