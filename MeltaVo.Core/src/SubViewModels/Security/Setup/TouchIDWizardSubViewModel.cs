/*
 * Runs the wizard step that offers to turn on fingerprint or face unlock. Prepare reads
 * DeviceInfoService.DoesSupportFaceRecognition into supportsFaceId before loading translations.
 * That flag selects the face-recognition or fingerprint body and button text and adds a suffix to
 * the analytics keys. ActivateAndFinish and DismissAndFinish each send a click event, write
 * TouchIDEnabled as "True" or "False" through UserSettingService, and raise IsFinished. IsValid is
 * constant, so either choice completes the step.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.Model.Analytics;

namespace MeltaVo.Core.SubViewModels.Security.Setup
{
    [AllowedUserRole(UserRole.All)]
    public class TouchIDWizardSubViewModel : BaseSubViewModel, ITranslatedViewModel, IMvxWizardSubViewModel
    {
        #region Constants
        public const string AnalyticsComponentName = "touchidwizard";

        // Analytics keys
        private const string AnalyticsControlType = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityNameSetFingerprint = "setfingerprint";
        private const string AnalyticsFunctionalityNameNotNow = "notnow";
        private const string AnalyticsFunctionalitySupportsFaceId = "supportsfaceid";

        private const string TranslationKeyTitle = "touchid.setup.title.label.text";
        private const string TranslationKeyBody = "touchid.setup.body.label.text";
        private const string TranslationKeyActivateButton = "touchid.setup.activate.button.text";

        private const string TranslationKeyBodyWithFaceId = "faceid.setup.body.label.text";
        private const string TranslationKeyActivateButtonWithFaceId = "faceid.setup.activate.button.text";

        private const string TranslationKeyDismissButton = "touchid.setup.dismiss.button.text";

        private const string GACategory = "SetupWizard_SetFingerprint";
        #endregion
        #region Overrides for analytics
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }
        #endregion

        #region Services
        /// <summary>
        /// Filled by MvvmCross property injection. Both command handlers write the TouchIDEnabled
        /// setting through it.
        /// </summary>
        [MvxInject]
        public IUserSettingService UserSettingService { get; set; }
        #endregion

        #region UIs

        /// <summary>
        /// Set once in Prepare and read by LoadTranslations and both analytics keys.
        /// </summary>
        bool supportsFaceId;
        #endregion

        #region Lifecycle
        public override void Prepare()
        {
            base.Prepare();
            // Must precede LoadTranslations, which picks the face or fingerprint texts from this
            // flag.
            supportsFaceId = DeviceInfoService.DoesSupportFaceRecognition;
            LoadTranslations();
        }
        #endregion

        #region IMvxWizardSubViewModel implementations

        /// <summary>
        /// The step is always valid, so the user may move on whichever option is chosen.
        /// </summary>
        public bool IsValid => true;

        private IMvxCommand mActivateAndFinishCommand;
        /// <summary>
        /// A synchronous MvxCommand, built lazily once and then reused.
        /// </summary>
        public IMvxCommand ActivateAndFinish => mActivateAndFinishCommand ?? (mActivateAndFinishCommand = new MvxCommand(ActivateTouchID));

        private IMvxCommand mDismissAndFinishCommand;
        public IMvxCommand DismissAndFinish => mDismissAndFinishCommand ?? (mDismissAndFinishCommand = new MvxCommand(DismissTouchID));
        #endregion

        #region Settings handler
        private void ActivateTouchID()
        {
            // Gives "touchidwizard.button.setfingerprint.click", or the same key with
            // ".supportsfaceid" appended on face-capable devices.
            var analyticsKey = string.Join(".", new[] { AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityNameSetFingerprint, AnalyticsActionType });
            if(supportsFaceId)
            {
                analyticsKey += "." + AnalyticsFunctionalitySupportsFaceId;
            }
            AnalyticsService.Send(analyticsKey);
            // bool.ToString stores "True". SetAsync is not awaited, so IsFinished is raised
            // without waiting for the write.
            UserSettingService.SetAsync(UserSettings.TouchIDEnabled, true.ToString());
            RaiseIsFinished();
        }

        private void DismissTouchID()
        {
            // Gives "touchidwizard.button.notnow.click", plus ".supportsfaceid" on face-capable
            // devices.
            var analyticsKey = string.Join(".", new[] { AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityNameNotNow, AnalyticsActionType });
            if (supportsFaceId)
            {
                analyticsKey += "." + AnalyticsFunctionalitySupportsFaceId;
            }
            AnalyticsService.Send(analyticsKey);
            // Stores "False", so declining is saved explicitly rather than left unset.
            UserSettingService.SetAsync(UserSettings.TouchIDEnabled, false.ToString());
            RaiseIsFinished();
        }
        #endregion

        #region Translations
        
        /// <summary>
        /// Reload translations when language is changed
        /// </summary>
        public void LoadTranslations()
        {
            // The title is shared by both variants. Only the body and the activate button depend
            // on supportsFaceId.
            TranslatedTitleLabelText = Text.Get(TranslationKeyTitle, TextType.Default);
            if (supportsFaceId)
            {
                TranslatedBodyLabelText = Text.Get(TranslationKeyBodyWithFaceId, TextType.Default);
                TranslatedActivateButtonText = Text.Get(TranslationKeyActivateButtonWithFaceId, TextType.Default);
            }
            else
            {
                TranslatedBodyLabelText = Text.Get(TranslationKeyBody, TextType.Default);
                TranslatedActivateButtonText = Text.Get(TranslationKeyActivateButton, TextType.Default);
            }
            
            TranslatedDismissButtonText = Text.Get(TranslationKeyDismissButton, TextType.Default);
        }

        /// <summary>
        /// Raised when the language is changed from the app settings
        /// </summary>
        /// <param name="newLanguage"></param>
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            // supportsFaceId does not change here, so only the language of the same variant's
            // texts is reloaded.
            LoadTranslations();
        }

        private string mActivateFaceIdButtonText = string.Empty;
        /// <summary>
        /// Holds either the face or the fingerprint activate text, whichever LoadTranslations
        /// selected.
        /// </summary>
        public string TranslatedActivateButtonText { get => mActivateButtonText; set { mActivateButtonText = value; RaisePropertyChanged(() => TranslatedActivateButtonText); } }
        public string TranslatedActivateFaceIdButtonText { get => mActivateFaceIdButtonText; set { mActivateFaceIdButtonText = value; RaisePropertyChanged(() => TranslatedActivateFaceIdButtonText); } }
        private string mActivateButtonText = string.Empty;

        public string TranslatedDismissButtonText { get => mDismissButtonText; set { mDismissButtonText = value; RaisePropertyChanged(() => TranslatedDismissButtonText); } }
        private string mDismissButtonText = string.Empty;

        public string TranslatedTitleLabelText { get => mTitleLabel; set { mTitleLabel = value; RaisePropertyChanged(() => TranslatedTitleLabelText); } }
        private string mTitleLabel = string.Empty;
        /// <summary>
        /// Backed by mTopTitleLabelText. It holds the face or fingerprint body text chosen in
        /// LoadTranslations.
        /// </summary>
        public string TranslatedBodyLabelText { get => mTopTitleLabelText; set { mTopTitleLabelText = value; RaisePropertyChanged(() => TranslatedBodyLabelText); } }
        private string mTopTitleLabelText = string.Empty;
        public string TranslatedBodyFaceIdLabelText { get => mTopTitleFaceIdLabelText; set { mTopTitleFaceIdLabelText = value; RaisePropertyChanged(() => TranslatedBodyFaceIdLabelText); } }
        private string mTopTitleFaceIdLabelText = string.Empty;
        private string mDescriptionLabel = string.Empty;
        #endregion
    }
}
