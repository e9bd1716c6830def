/*
 * Shows a blocked-account notice with translated title, body and button text to users of any role.
 * Its single command records an analytics click and then closes the screen through the navigation
 * service.
 */
using System;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.ViewModels.SetupWizard
{
    [AllowedUserRole(UserRole.All)]
    public class AccountBlockedViewModel : BaseViewModel
    {
        // PUBLIC

        public const string AnalyticsComponentName = "blockedaccount";

        // PRIVATE

        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsActionTypeButton = "click";
        private const string AnalyticsFunctionalityNameProceed = "proceed";

        private const string TranslationKeyTitle = "accountblocked.title";
        private const string TranslationKeyBody = "accountblocked.body";
        private const string TranslationKeyButton = "accountblocked.proceed.button";

        /// <summary>
        /// Backing field for ContinueCommand, created on first access and reused afterwards.
        /// </summary>
        private MvxCommand mContinueCommand;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        [MvvmCross.IoC.MvxInject]
        public ISecuredNavigator SecuredNavigator { get; set; }

        public override string ScreenTitle { get { return String.Empty; } }

        /// <summary>
        /// Each getter looks up the text on every read, so it reflects the current language when
        /// bound, though no change notification is raised.
        /// </summary>
        public string TranslatedButtonText { get { return Text.Get(TranslationKeyButton); } }
        public string TranslatedTitleText { get { return Text.Get(TranslationKeyTitle); } }
        public string TranslatedBodyText { get { return Text.Get(TranslationKeyBody); } }

        public IMvxCommand ContinueCommand
        {
            get
            {
                // The command is created once, so bindings and repeated reads all share one
                // instance.
                return mContinueCommand ?? (mContinueCommand = new MvxCommand(ExecuteContinueCommand));
            }
        }

        private async void ExecuteContinueCommand()
        {
            // Joins the parts as component, control type, functionality, action, giving
            // "blockedaccount.button.proceed.click".
            string analyticsKey = string.Join(".",
                                              AnalyticsComponentName,
                                              AnalyticsControlTypeButton,
                                              AnalyticsFunctionalityNameProceed,
                                              AnalyticsActionTypeButton);
            AnalyticsService.Send(analyticsKey);

            // The screen closes only after the analytics event has been handed to the service.
            await MvxNavigationService.Close(this);
        }
    }
}
