/*
 * Presents a one-step wizard holding a VerificationWizardSubViewModel and waits for that step's
 * finish message. It subscribes to SubViewModelFinishedMessage when its view is created or its
 * state is reloaded, and unsubscribes when the view is destroyed. A finish message whose parent is
 * this type and whose sender is the verification step ends the subscription, publishes
 * MvxTokenExpiredCompletedMessage and navigates to MainViewModel. Saved state always carries a
 * token-expired marker set to true.
 */
using System;
using System.Collections.Generic;
using MeltaVo.Core.SubViewModels.Security.Authentication.Account;
using MeltaVo.Core.Code.Common.Services.Text;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using MeltaVo.Core.Services;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.SubViewModels;

namespace MeltaVo.Core.ViewModels.TokenExpired
{
    [AllowedUserRole(UserRole.LoggedIn)]
    public class TokenExpiredViewModel : BaseWizardPresentingViewModel
    {
        /// <summary>
        /// Prevents a second subscription, since both ViewCreated and ReloadFromBundle call
        /// EnsureSubribedToStepMessages.
        /// </summary>
        private bool subscribedForStepMessages = false;
        public const string AnalyticsComponentName = "tokenexpired";
        private MvxSubscriptionToken stepFinishSubscriptionToken;
        private const string StateKeyIsTokenExpired = "__IsTokenExpired";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public override string ScreenTitle
        {
            get
            {
                return Text.Get("tokenexpired.title");
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            EnsureSubribedToStepMessages();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            EnsureUnSubscribedFromStepMessages();
        }

        /// <summary>
        /// Gets all the view models for the wizard
        /// </summary>
        /// <returns></returns>
        protected override Task<List<IMvxWizardSubViewModel>> InitWizardViewModels()
        {
            return Task.Run(
                () =>
                {
                    var viewModels = new List<IMvxWizardSubViewModel>();
                    // The step is loaded through the view-model loader with "TokenExpired" as its
                    // parameter and no saved state.
                    var loginFlowViewModel = DependencyUtils.Resolve<IMvxViewModelLoader>().LoadViewModel(MvxViewModelRequest<VerificationWizardSubViewModel>.GetDefaultRequest(), "TokenExpired", null) as VerificationWizardSubViewModel;
                    // Setting Parent to this type lets the step's finish messages pass the
                    // GetParent check in OnReceivedFinishMessage.
                    loginFlowViewModel.Parent = this.GetType();
                    viewModels.Add(loginFlowViewModel);

                    return viewModels;
                });
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Data.Add(StateKeyIsTokenExpired, (true).ToString());
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // Subscribing here as well as in ViewCreated means a restored instance listens even
            // before its view is created.
            EnsureSubribedToStepMessages();

            base.ReloadFromBundle(state);
        }

        private async void OnReceivedFinishMessage(SubViewModelFinishedMessage msg)
        {
            // Finish messages from other wizards share this message type, so the parent check
            // filters them out.
            if (msg == null || msg.GetParent() != typeof(TokenExpiredViewModel))
                return;

            System.Type type = msg.Sender.GetType();

            if (type == typeof(VerificationWizardSubViewModel))
            {
                // Unsubscribing before publishing and navigating keeps a later finish message from
                // repeating these steps.
                EnsureUnSubscribedFromStepMessages();
                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxTokenExpiredCompletedMessage(this));
                await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<MainViewModel>();
            }
        }

        public void EnsureSubribedToStepMessages()
        {
            if (subscribedForStepMessages == false)
            {
                stepFinishSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelFinishedMessage>(OnReceivedFinishMessage);
                subscribedForStepMessages = true;
            }
        }

        private void EnsureUnSubscribedFromStepMessages()
        {
            RemoveStepCompletionToken();
            // The flag is cleared even when no token was held, so a later ViewCreated subscribes
            // again.
            subscribedForStepMessages = false;
        }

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
