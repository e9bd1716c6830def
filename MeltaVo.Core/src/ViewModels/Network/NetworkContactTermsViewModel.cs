/*
 * Supplies the network terms screen with a translated title and terms text for binding.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.ViewModels.Network
{
    [AllowedUserRole(UserRole.Employee)]
    public class NetworkContactTermsViewModel : BaseViewModel
    {
        #region Translations

        private const string TranslationKeyScreentitle = "network.terms.screentitle";
        private const string TranslationKeyAgreeTerms = "networkterms.text";
        
        /// <summary>
        /// Returned by GetAnalyticsComponentName as this screen's analytics name.
        /// </summary>
        public const string AnalyticsComponentName = "networkcontactterms";

        #endregion

        #region Fields

        private string _translatedAgreeTermsText = string.Empty;

        #endregion

        /// <summary>
        /// Translated again on each read, so the title follows the current language without a
        /// subscription.
        /// </summary>
        public override string ScreenTitle => Text.Get(TranslationKeyScreentitle);
        

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public override void Prepare()
        {
            base.Prepare();

            LoadTranslations();
        }

        /// <summary>
        /// The setter raises no change notification, so bindings see only the value set in Prepare
        /// before they read it.
        /// </summary>
        public string TranslatedAgreeTermsText
        {
            get { return _translatedAgreeTermsText; }
            set { _translatedAgreeTermsText = value; }
        }

        private void LoadTranslations()
        {
            // Fetched once in Prepare, with a fixed extra argument passed to the lookup; there is
            // no reload on language change.
            TranslatedAgreeTermsText = Text.Get(TranslationKeyAgreeTerms, TextType.Default, "0F1941");
        }
    }
}
