/*
 * Final tour page that holds the translated terms texts and the accept and cancel commands given
 * by its owner. All four texts are read once, in the constructor, so they stay in the language
 * active at construction. Every assignment to TermsAccepted raises OnTermsAcceptedChanged with the
 * new value, whether or not it changed.
 */
using System;
using MeltaVo.Core.Code.Common.Services.Text;
using MvvmCross.Commands;

namespace MeltaVo.Core.ViewModels.Tour
{
    public class NetworkTourFinishedPage : TourPage
    {
        public event EventHandler<bool> OnTermsAcceptedChanged;

        public NetworkTourFinishedPage()
        {
            LoadTranslations();
        }

        private const string TranslationKeySave = "network.terms.accept.button.message";
        private const string TranslationKeyCancelSave = "network.terms.cancel.button.message";
        private const string TranslationKeyAgreeTerms = "networkterms.text";
        private const string TranslationKeyTermsNote = "network.terms.note.text";

        private string _acceptButtonText = string.Empty;
        private string _canelButtonText = string.Empty;
        private string _translatedAgreeTermsText = string.Empty;
        private string _translatedTermsNoteText = string.Empty;

        private bool _termsAccepted;
        public bool TermsAccepted
        {
            get => _termsAccepted; set
            {
                _termsAccepted = value;
                OnTermsAcceptedChanged?.Invoke(this, _termsAccepted);
            }
        }

        public string TranslatedAgreeTermsText { get => _translatedAgreeTermsText; set => _translatedAgreeTermsText = value; }
        public string TranslatedTermsNoteText { get => _translatedTermsNoteText; set => _translatedTermsNoteText = value; }

        public string AcceptButtonText { get => _acceptButtonText; private set => _acceptButtonText = value; }
        public string CancelButtonText { get => _canelButtonText; private set => _canelButtonText = value; }

        /// <summary>
        /// NetworkTourViewModel sets both commands when it builds the page; this class only exposes
        /// them for binding.
        /// </summary>
        public IMvxCommand AcceptButtonCommand { get; set; }
        public IMvxCommand CancelButtonCommand { get; set; }

        private void LoadTranslations()
        {
            AcceptButtonText = Text.Get(TranslationKeySave);
            // Only the agree-terms text is requested with TextType.Default and the extra "FFFFFF"
            // argument; the other three keys use the plain lookup.
            TranslatedAgreeTermsText = Text.Get(TranslationKeyAgreeTerms, type: TextType.Default, "FFFFFF");
            CancelButtonText = Text.Get(TranslationKeyCancelSave);
            TranslatedTermsNoteText = Text.Get(TranslationKeyTermsNote);
        }
    }
}
