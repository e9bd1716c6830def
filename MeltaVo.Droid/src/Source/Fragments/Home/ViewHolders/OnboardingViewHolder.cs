/*
 * Shows an internal message as a colored card with a title, a body and one navigation button. The
 * constructor resolves the child views by id and subscribes the button's click handler, which
 * Dispose removes again. Binding a message through the base class fills the title, body and button
 * text from the cached fields. Clicking the button runs the first action command, if there is one.
 * SetStyling is a separate call that picks the card background and text tint from the message
 * type.
 */
using Android.Views;
using MeltaVo.Core;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Utilities;
using MileFen.Core.Resources.ColorSets;
using MileFen.Droid.Source.Atoms.Buttons.TextButtons;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Cards;
using System;
using System.Linq;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class OnboardingViewHolder : InternalMessageViewHolder
    {
        #region PRIVATES

        private Card _card;

        private TitleMTextField _titleText;

        private BodyMTextField _messageText;

        private Secondary40Button _navigateButton;
        #endregion



        #region  CONSTRUCTORS

        public OnboardingViewHolder(View view) : base(view)
        {
            _card = view.FindViewById<Card>(Resource.Id.onboarding_card);
            _titleText = view.FindViewById<TitleMTextField>(Resource.Id.onboarding_view_title);

            _messageText = view.FindViewById<BodyMTextField>(Resource.Id.onboarding_view_body_text);

            _navigateButton = view.FindViewById<Secondary40Button>(Resource.Id.onboarding_view_navigation_button);

            _navigateButton.Click += OnNavigateButtonClick;
        }

        #endregion



        #region INTERNAL STATE MANIPULATION 

        protected override void SetInternalStateForNewMessage()
        {
            _titleText.Text = title;

            _messageText.Text = body;

            // Only the first action text is used; an empty list sets the text to null. Visibility
            // is not touched here, so the button keeps its current visibility.
            _navigateButton.Text = actionTexts.FirstOrDefault();
        }

        #endregion



        #region EVENT HANDLERS

        /// <summary>
        /// Matches the text shown on the button: only the first action command runs. The
        /// null-conditional call makes a click do nothing when the list is empty.
        /// </summary>
        private void OnNavigateButtonClick(object sender, EventArgs e)
            => internalMessage.ActionCommands.FirstOrDefault()?.Execute();

        #endregion



        #region CLEAN UP METHODS

        /// <summary>
        /// The handler is removed only on explicit disposal, not when called from the finalizer
        /// path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _navigateButton.Click -= OnNavigateButtonClick;

            base.Dispose(disposing);
        }

        public void SetStyling(InternalMessageType internalMessageType)
        {
            // The alternative button look depends only on the current operating company, not on
            // the message type.
            _navigateButton.IsAlternative = CompanyUtils.Current == OperationCompany.NEDERLAND;
            // Types not listed here change no colors, so the card and text keep whatever colors
            // they already had, including ones set for an earlier message on this holder.
            switch (internalMessageType)
            {
                case InternalMessageType.COVID_INDIA_SELFIE_REMINDER:
                    _card.BackgroundColor = ColorSetsBrand.BrandSet49;
                    _titleText.TextTintColor = ColorSetsShady.ShadySet31;
                    _messageText.TextTintColor = ColorSetsShady.ShadySet31;
                    break;
                case InternalMessageType.ONBOARDING_TAAL:
                    _card.BackgroundColor = ColorSetsBrand.BrandSet31;
                    _titleText.TextTintColor = ColorSetsShady.ShadySet12;
                    _messageText.TextTintColor = ColorSetsShady.ShadySet12;
                    break;

                case InternalMessageType.ONBOARDING_ORANJE:
                    _card.BackgroundColor = ColorSetsBrand.BrandSet22;
                    _titleText.TextTintColor = ColorSetsShady.ShadySet12;
                    _messageText.TextTintColor = ColorSetsShady.ShadySet12;
                    break;
            }
            // Asks for a new layout pass for the button after IsAlternative may have changed its
            // appearance.
            _navigateButton.RequestLayout();
        }
        #endregion
    }
}
