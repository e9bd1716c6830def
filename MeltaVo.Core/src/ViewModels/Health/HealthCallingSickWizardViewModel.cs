/*
 * Runs the two-step "calling sick" wizard and defines the message published when it completes.
 * InitWizardViewModels builds a health information step and then an explanation step, both tagged
 * with this type as parent. The steps talk to the wizard through messenger messages. Subscriptions
 * start in ViewCreated and are removed in ViewDestroy. Each matching step-finished message
 * advances a counter: the first moves to the next step, and the second publishes
 * HealthCallingSickFinishedMessage and closes the wizard. A sickness-type change is forwarded to
 * the explanation step, and an exit message closes the wizard at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.SubViewModels.Health.Wizard;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.ViewModels.Health
{
    /// <summary>
    /// Carries only its sender. It is published when the wizard finishes and also by
    /// HealthRecoveryViewModel after a successful report.
    /// </summary>
    public class HealthCallingSickFinishedMessage : MvxMessage
    {
        public HealthCallingSickFinishedMessage(object sender) : base(sender)
        {

        }
    }

    [AllowedUserRole(UserRole.Health)]
    public class HealthCallingSickWizardViewModel : BaseWizardPresentingViewModel
    {
        public const string AnalyticsComponentName = "dontsendapageloadeventforme";
        private MvxSubscriptionToken stepFinishSubscriptionToken;
        private MvxSubscriptionToken stepCloseSubscriptionToken;
        private MvxSubscriptionToken sicknessTypeChangedSubscriptionToken;
        private bool subscribedForStepMessages = false;
        /// <summary>
        /// Counts the steps finished so far. It is only ever incremented.
        /// </summary>
        private int currentScreen = 0;

        public override void ViewCreated()
        {
            base.ViewCreated();
            EnsureSubscribedToStepMessages();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            EnsureUnSubscribedFromStepMessages();
        }

        protected async override Task<List<IMvxWizardSubViewModel>> InitWizardViewModels()
        {
            // The steps are loaded inside Task.Run. Their order matters: OnSicknessTypeChanged
            // reads index 1 as the explanation step. Setting Parent to this type lets
            // OnReceivedFinishMessage tell these steps' messages apart.
            return await Task.Run(() =>
            {
                List<IMvxWizardSubViewModel> wizardViewModels = new List<IMvxWizardSubViewModel>();

                var loader = DependencyUtils.Resolve<IMvxViewModelLoader>();

                HealthInformationSubViewModel messageUploadViewModel = loader.LoadViewModel<HealthInformationSubViewModel>(MvxViewModelRequest<HealthInformationSubViewModel>.GetDefaultRequest(), null, null) as HealthInformationSubViewModel;
                messageUploadViewModel.Parent = GetType();
                wizardViewModels.Add(messageUploadViewModel);

                HealthExplanationSubViewModel healthExplanationSubViewModel = loader.LoadViewModel<HealthExplanationSubViewModel>(MvxViewModelRequest<HealthExplanationSubViewModel>.GetDefaultRequest(), null, null) as HealthExplanationSubViewModel;
                healthExplanationSubViewModel.Parent = GetType();
                wizardViewModels.Add(healthExplanationSubViewModel);

                return wizardViewModels;
            });
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public override string ScreenTitle => Text.Get("health.callinsick.screentitle");

        private void OnSicknessTypeChanged(SicknessTypeChangedMessage message)
        {
            if(message == null)
            {
                return;
            }

            var viewModels = GetWizardItems();

            // Relies on the order built in InitWizardViewModels. If index 1 is not an explanation
            // step, the cast gives null and the change is dropped.
            HealthExplanationSubViewModel explanationVM = viewModels[1] as HealthExplanationSubViewModel;

            if(explanationVM != null)
            {
                explanationVM.SicknessType = message.Type;
            }
        }

        private void OnReceivedFinishMessage(SubViewModelFinishedMessage msg)
        {
            // Finish messages from steps whose parent is another type are ignored, so steps of
            // other wizards do not advance this one.
            if (msg == null || msg.GetParent() != typeof(HealthCallingSickWizardViewModel)) { return; }

            currentScreen++;

            // With two steps, the first finish sets the counter to 1 and calls Proceed. The second
            // sets it to 2 and finishes the wizard.
            if (currentScreen >= 2)
            {
                OnFinish();
            }
            else
            {
                Proceed();
            }
        }

        public override async void OnFinish()
        {
            // Published before the close. If no messenger resolves, the publish is skipped but the
            // close still happens.
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new HealthCallingSickFinishedMessage(this));
            await MvxNavigationService.Close(this);
        }

        private async void OnReceivedCloseMessage(SubViewModelExittedMessage msg)
        {
            await MvxNavigationService.Close(this);
        }

        public void EnsureSubscribedToStepMessages()
        {
            // The flag prevents duplicate handlers if ViewCreated runs more than once before the
            // view is destroyed.
            if (!subscribedForStepMessages)
            {
                stepFinishSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelFinishedMessage>(OnReceivedFinishMessage);

                stepCloseSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelExittedMessage>(OnReceivedCloseMessage);

                sicknessTypeChangedSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SicknessTypeChangedMessage>(OnSicknessTypeChanged);

                subscribedForStepMessages = true;
            }
        }

        private void EnsureUnSubscribedFromStepMessages()
        {
            RemoveStepCompletionToken();
            subscribedForStepMessages = false;
        }

        private void RemoveStepCompletionToken()
        {
            // Unsubscribes and disposes only when all three tokens exist. Otherwise nothing is
            // released, though the caller still clears the subscribed flag.
            if (stepFinishSubscriptionToken != null && stepCloseSubscriptionToken != null && sicknessTypeChangedSubscriptionToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelFinishedMessage>(stepFinishSubscriptionToken);
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelExittedMessage>(stepCloseSubscriptionToken);
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SicknessTypeChangedMessage>(sicknessTypeChangedSubscriptionToken);

                stepFinishSubscriptionToken.Dispose();
                stepCloseSubscriptionToken.Dispose();
                sicknessTypeChangedSubscriptionToken.Dispose();
            }
        }
    }
}
