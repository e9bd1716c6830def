/*
 * Renders a user verification message as a title, a body text and a navigation button, following
 * the same bind-then-hook flow as the other internal message holders. The constructor resolves the
 * views by id and wires the click handler, and Dispose unwires it when disposing is true.
 */
using Android.Views;
using MeltaVo.Droid.Source.Controls;
using System.Linq;
using AndroidX.AppCompat.Widget;
using System;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class UserVerificationViewHolder : InternalMessageViewHolder
    {
        #region PRIVATES

        private TitleTextView _titleText;

        private AppCompatTextView _messageText;

        private AppCompatButton _navigateButton;

        #endregion



        #region  CONSTRUCTORS

        public UserVerificationViewHolder(View view) : base(view)
        {
            _titleText = view.FindViewById<TitleTextView>(Resource.Id.user_verification_title);

            _messageText = view.FindViewById<AppCompatTextView>(Resource.Id.user_verification_navigation_text);

            _navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.user_verification_navigation_button);

            _navigateButton.Click += OnNavigateButtonClick;
        }

        #endregion



        #region INTERNAL STATE MANIPULATION 

        protected override void SetInternalStateForNewMessage()
        {
            _titleText.Text = title;

            _messageText.Text = body;

            // Shows the first action text. When hasAction is false the button is removed from the
            // layout with Gone, so an empty action list leaves no blank button.
            _navigateButton.Text = actionTexts.FirstOrDefault();
            _navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion



        #region EVENT HANDLERS

        /// <summary>
        /// Only the first action command executes; with no commands the null-conditional call does
        /// nothing.
        /// </summary>
        private void OnNavigateButtonClick(object sender, EventArgs e)
            => internalMessage.ActionCommands.FirstOrDefault()?.Execute();

        #endregion



        #region CLEAN UP METHODS

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _navigateButton.Click -= OnNavigateButtonClick;

            base.Dispose(disposing);
        }

        #endregion
    }
}
