/*
 * Runs a two-step forgot-login wizard. Prepare hooks language changes and subscribes to
 * SubViewModelFinishedMessage. InitWizardViewModels then builds the request step and the
 * confirmation step on a background task and tags each with this wizard's type as its parent. When
 * the request step finishes, its RequestType is copied to the confirmation step and the wizard
 * moves on. When the confirmation step finishes, the wizard unsubscribes and closes itself. Finish
 * messages from sub view models of other wizards are ignored by comparing the parent type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.SubViewModels.ForgotLogin;
using MeltaVo.Core.Utils;

using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MeltaVo.Core.ViewModels.ForgotLogin
{
    [AllowedUserRole(UserRole.All)]
    public class ForgotLoginWizardViewModel : BaseWizardPresentingViewModel
    {
        public const string AnalyticsComponentName = "forgotloginwizard";

        public override void Prepare()
        {
            base.Prepare();

            ListeningForLanguageUpdates(true);
            EnsureSubribedToStepMessages();
        }

        public override string ScreenTitle => string.Empty;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public async override void OnFinish()
        {
            EnsureUnSubscribedFromStepMessages();
            await MvxNavigationService.Close(this);
        }

        /// <summary>
        /// Keeps EnsureSubribedToStepMessages from subscribing twice; it is cleared again when the
        /// wizard finishes.
        /// </summary>
        bool subscribedForStepMessages = false;

        /// <summary>
        /// Kept so that OnFinish can unsubscribe from the messenger and dispose the subscription.
        /// </summary>
        MvxSubscriptionToken stepFinishSubscriptionToken;

        /// <summary>
        /// Concrete step references are kept so OnReceivedFinishMessage can read and write
        /// RequestType, which the step interface does not expose.
        /// </summary>
        ForgotLoginSubViewModel forgotLoginSubViewModel;
        ForgotLoginConfirmationSubViewModel confirmationSubViewModel;

        /// <summary>
        /// Passing true attaches the handler and false detaches it. Nothing happens when no
        /// LanguageService is available.
        /// </summary>
        private void ListeningForLanguageUpdates(bool start)
        {
            if (LanguageService == null)
                return;

            if (start)
                LanguageService.LanguageChanged += OnLanguageChanged;
            else
                LanguageService.LanguageChanged -= OnLanguageChanged;
        }

        private void OnLanguageChanged(object sender, LanguageChangedEventArgs args)
        {
            // Only wizard items that implement ITranslatedViewModel reload their texts; other
            // items are skipped by the null-conditional call.
            foreach (var wizardItem in GetWizardItems())
            {
                (wizardItem as ITranslatedViewModel)?.LoadTranslations();
            }
        }

        /// <summary>
        /// The order of the returned list is the step order: the request step first, then the
        /// confirmation step.
        /// </summary>
        protected override Task<List<IMvxWizardSubViewModel>> InitWizardViewModels()
        {
            return Task.Run(() =>
            {
                var result = new List<IMvxWizardSubViewModel>();

                //we resolve the viewmodels to their concrete types in order to be able to get access to non-interface level methods
                var milestoneProvider = DependencyUtils.Resolve<IMvxViewModelLoader>();

                forgotLoginSubViewModel = milestoneProvider.LoadViewModel(MvvmCross.ViewModels.MvxViewModelRequest<ForgotLoginSubViewModel>.GetDefaultRequest(),
                                                                null,
                                                                null) as ForgotLoginSubViewModel;
                // The parent type travels with each step's finish message, and
                // OnReceivedFinishMessage filters on it.
                forgotLoginSubViewModel.Parent = GetType();

                result.Add(forgotLoginSubViewModel);

                confirmationSubViewModel = milestoneProvider.LoadViewModel(MvvmCross.ViewModels.MvxViewModelRequest<ForgotLoginConfirmationSubViewModel>.GetDefaultRequest(),
                                                                       null,
                                                                       null) as ForgotLoginConfirmationSubViewModel;

                confirmationSubViewModel.Parent = GetType();

                result.Add(confirmationSubViewModel);

                return result;
            });
        }

        private void OnReceivedFinishMessage(SubViewModelFinishedMessage msg)
        {
            // Null messages and messages whose parent is not this wizard type are dropped, because
            // the messenger delivers finish messages from every wizard.
            if (msg == null || msg.GetParent() != typeof(ForgotLoginWizardViewModel))
            {
                return;
            }


            var fromStandardViewModel = msg.Sender as ForgotLoginSubViewModel;
            if (fromStandardViewModel != null)
            {
                // RequestType is copied before Proceed so the confirmation step already has the
                // choice made in the first step when it becomes active.
                confirmationSubViewModel.RequestType = forgotLoginSubViewModel.RequestType;
                Proceed();
                return;
            }

            // This is an exact type match, so a subclass of the confirmation step would not end
            // the wizard.
            if (msg.Sender.GetType() == typeof(ForgotLoginConfirmationSubViewModel))
            {
                OnFinish();
            }
        }

        /// <summary>
        /// Idempotent. Repeated calls keep a single subscription until
        /// EnsureUnSubscribedFromStepMessages clears the flag.
        /// </summary>
        public void EnsureSubribedToStepMessages()
        {
            if (!subscribedForStepMessages)
            {
                stepFinishSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelFinishedMessage>(OnReceivedFinishMessage);
                subscribedForStepMessages = true;
            }
        }

        private void EnsureUnSubscribedFromStepMessages()
        {
            RemoveStepCompletionToken();
            subscribedForStepMessages = false;
        }

        /// <summary>
        /// The token is unsubscribed from the messenger before it is disposed; when there is no
        /// token, nothing is done.
        /// </summary>
        private void RemoveStepCompletionToken()
        {
            if (stepFinishSubscriptionToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelFinishedMessage>(stepFinishSubscriptionToken);
                stepFinishSubscriptionToken.Dispose();
            }
        }
    }
}
