/*
 * Runs a multi-step settings popup wizard whose steps depend on a flow type that Prepare supplies
 * and that is kept across state save and restore as a JSON string. InitWizardViewModels builds the
 * steps for deactivation, activation or quit, and gives each step this class's type as its Parent.
 * Once the view is created, four messenger subscriptions move the wizard on: finish,
 * alternative-flow and quit-confirmed messages call Proceed, while finish and exit messages close
 * the popup. The subscriptions are dropped when the view is destroyed. The flow type must be set
 * before InitWizardViewModels runs, because it alone decides which steps exist.
 */
namespace MeltaVo.Core.ViewModels.Go
{
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using MeltaVo.Core.Base.MvxWizards;
    using MeltaVo.Core.Model.Go;
    using MeltaVo.Core.Services;
    using MeltaVo.Core.SubViewModels;
    using MeltaVo.Core.Utils;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using ViewModels.Go.ActivateDeactivate;

    [AllowedUserRole(UserRole.All)]
    public class GoSettingsPopupViewModel : BaseWizardPresentingViewModel, IMvxViewModel<GoSettingsPopupNavigationInfo>
    {
        /// <summary>
        /// Each token is kept so UnSubscribeFromMessages can unsubscribe and dispose it; MvvmCross
        /// keeps a subscription alive only while its token is held. A token stays null when no
        /// messenger resolves.
        /// </summary>
        private MvxSubscriptionToken _finishToken;
        private MvxSubscriptionToken _goToAlternativeFlowToken;
        private MvxSubscriptionToken _goQuitConfirmedToken;
        private MvxSubscriptionToken _exitToken;
        /// <summary>
        /// Guards SubscribeToMessages so a repeated call does not overwrite live tokens with new
        /// subscriptions.
        /// </summary>
        private bool _subscribedForMessages;
        /// <summary>
        /// Holds the steps built by InitWizardViewModels so OnGoQuitConfirmed can pass the quit
        /// reason to them; it is null until that method runs.
        /// </summary>
        private List<IMvxWizardSubViewModel> _subViewModels;
        private GoSettingsPopupFlowType _goSettingsPopupFlowType;
        private bool _navigationFromMenu;

        /// <summary>
        /// Gets the analytics name of this VM.
        /// </summary>
        /// <returns>A string with logical name of this VM.</returns>
        public override string GetAnalyticsComponentName() => "gosettingspopup";

        /// <summary>
        /// Gets the title that will be shown on this view.
        /// </summary>
        public override string ScreenTitle => string.Empty;

        /// <summary>
        /// Prepares the VM with additional data.
        /// </summary>
        /// <param name="goSettingsPopupNavigationInfo">Data required by this VM.</param>
        public void Prepare(GoSettingsPopupNavigationInfo goSettingsPopupNavigationInfo)
        {
            // Both values only take effect when InitWizardViewModels runs later: the flow type
            // picks the steps, and the menu flag is passed to ActivateGo in the activation flow.
            _goSettingsPopupFlowType = goSettingsPopupNavigationInfo.GoSettingsPopupFlowType;
            _navigationFromMenu = goSettingsPopupNavigationInfo.NavigationFromMenu;
        }

        /// <summary>
        /// Called when the view is created.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            // Subscribing here, not in the constructor, ties the message handlers to the view's
            // lifetime, which ViewDestroy ends.
            SubscribeToMessages();
        }

        /// <summary>
        /// Called when the VM is ready to be destroyed.
        /// </summary>
        /// <param name="viewFinishing">If set to true view is finishing.</param>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // Unsubscribing clears the flag, so a later ViewCreated can subscribe again.
            UnSubscribeFromMessages();
        }

        /// <summary>
        /// Saves the state to the passed bundle.
        /// </summary>
        /// <param name="bundle">Bundle used for saving the state.</param>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // The enum is stored as JSON text because the bundle data holds strings;
            // ReloadFromBundle reads it back under the same key.
            var gopopuptype = Newtonsoft.Json.JsonConvert.SerializeObject(_goSettingsPopupFlowType);

            bundle.Data["GoSettingsPopupFlowType"] = gopopuptype;
        }

        /// <summary>
        /// Reloads the VM state from the supplied bundle.
        /// </summary>
        /// <param name="state">Bundle used for restoring the state.</param>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // Reads the key that SaveStateToBundle writes; an empty value leaves the flow type as
            // it was.
            var serializedPopup = state.Data["GoSettingsPopupFlowType"];

            if (!string.IsNullOrEmpty(serializedPopup))
            {
                _goSettingsPopupFlowType = Newtonsoft.Json.JsonConvert.DeserializeObject<GoSettingsPopupFlowType>(serializedPopup);
            }
        }

        /// <summary>
        /// Called when it's time to initialize wizard steps.
        /// </summary>
        /// <returns>A list of <see cref="IMvxWizardSubViewModel"/> that presents the wizard steps supplied by this VM.</returns>
        protected async override Task<List<IMvxWizardSubViewModel>> InitWizardViewModels()
        {
            // A new list is built on each call, so earlier steps are never reused.
            _subViewModels = new List<IMvxWizardSubViewModel>();

            var loader = DependencyUtils.Resolve<IMvxViewModelLoader>();

            // Deactivation uses three descriptive steps: DeactivationView1, DeactivationView2 and
            // then ActivationView.
            if (_goSettingsPopupFlowType == GoSettingsPopupFlowType.DeActivation)
            {
                var deactivationStepOneSubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupDescriptiveSubViewModel;
                // Parent is set to this type, the type that OnReceivedFinishMessage compares
                // message.GetParent() with before it acts on a finish message.
                deactivationStepOneSubViewModel.Parent = this.GetType();
                await deactivationStepOneSubViewModel.SetContent(GoSettingsPopupType.DeactivationView1);

                _subViewModels.Add(deactivationStepOneSubViewModel);

                var deactivationStepTwoSubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupDescriptiveSubViewModel;
                deactivationStepTwoSubViewModel.Parent = this.GetType();
                await deactivationStepTwoSubViewModel.SetContent(GoSettingsPopupType.DeactivationView2);

                _subViewModels.Add(deactivationStepTwoSubViewModel);

                var deactivationStepThreeSubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupDescriptiveSubViewModel;
                deactivationStepThreeSubViewModel.Parent = this.GetType();
                await deactivationStepThreeSubViewModel.SetContent(GoSettingsPopupType.ActivationView);

                _subViewModels.Add(deactivationStepThreeSubViewModel);
            }
            else if (_goSettingsPopupFlowType == GoSettingsPopupFlowType.Activation)
            {
                // Activation has a single step; ActivateGo is awaited after its content is set,
                // with the menu flag from Prepare.
                var activationStepOneSubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupDescriptiveSubViewModel;
                activationStepOneSubViewModel.Parent = this.GetType();
                await activationStepOneSubViewModel.SetContent(GoSettingsPopupType.ActivationView);
                await activationStepOneSubViewModel.ActivateGo(_navigationFromMenu);

                _subViewModels.Add(activationStepOneSubViewModel);
            }
            else if (_goSettingsPopupFlowType == GoSettingsPopupFlowType.Quit)
            {
                // The quit flow has seven steps in this order: a selection step with no
                // SetContent, QuitView2A, QuitView2B, QuitView3, and then three steps that repeat
                // the deactivation content. OnGoQuitConfirmed picks the step that follows the
                // selection by calling Proceed(0) or Proceed(1), so the order of these steps must
                // stay as built here.
                var quitStepOneSubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupSingleSelectionSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupSingleSelectionSubViewModel;
                quitStepOneSubViewModel.Parent = this.GetType();

                _subViewModels.Add(quitStepOneSubViewModel);

                var quitStepTwoASubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupDescriptiveSubViewModel;
                quitStepTwoASubViewModel.Parent = this.GetType();
                await quitStepTwoASubViewModel.SetContent(GoSettingsPopupType.QuitView2A);

                _subViewModels.Add(quitStepTwoASubViewModel);

                var quitStepTwoBSubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupDescriptiveSubViewModel;
                quitStepTwoBSubViewModel.Parent = this.GetType();
                await quitStepTwoBSubViewModel.SetContent(GoSettingsPopupType.QuitView2B);

                _subViewModels.Add(quitStepTwoBSubViewModel);

                var quitStepThreeSubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupDescriptiveSubViewModel;
                quitStepThreeSubViewModel.Parent = this.GetType();
                await quitStepThreeSubViewModel.SetContent(GoSettingsPopupType.QuitView3);

                _subViewModels.Add(quitStepThreeSubViewModel);

                // These last three steps show the same content, in the same order, as the
                // deactivation flow.
                var alternativeFlowStepOneSubViewModel = loader.LoadViewModel(
                    MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                    null,
                    null) as GoSettingsPopupDescriptiveSubViewModel;
                alternativeFlowStepOneSubViewModel.Parent = this.GetType();
                await alternativeFlowStepOneSubViewModel.SetContent(GoSettingsPopupType.DeactivationView1);

                _subViewModels.Add(alternativeFlowStepOneSubViewModel);

                var alternativeFlowStepTwoSubViewModel = loader.LoadViewModel(
                            MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                            null,
                            null) as GoSettingsPopupDescriptiveSubViewModel;
                alternativeFlowStepTwoSubViewModel.Parent = this.GetType();
                await alternativeFlowStepTwoSubViewModel.SetContent(GoSettingsPopupType.DeactivationView2);

                _subViewModels.Add(alternativeFlowStepTwoSubViewModel);

                var alternativeFlowStepThreeSubViewModel = loader.LoadViewModel(
                            MvxViewModelRequest<GoSettingsPopupDescriptiveSubViewModel>.GetDefaultRequest(),
                            null,
                            null) as GoSettingsPopupDescriptiveSubViewModel;
                alternativeFlowStepThreeSubViewModel.Parent = this.GetType();
                await alternativeFlowStepThreeSubViewModel.SetContent(GoSettingsPopupType.ActivationView);

                _subViewModels.Add(alternativeFlowStepThreeSubViewModel);
            }

            // If the flow type matches none of the three cases, the list is empty.
            return _subViewModels;
        }

        /// <summary>
        /// Subscribes to messages.
        /// </summary>
        public void SubscribeToMessages()
        {
            if (!_subscribedForMessages)
            {
                // Every subscription is weak, so the messenger does not keep this view model
                // alive. The null-conditional leaves a token null when no messenger resolves, and
                // UnSubscribeFromMessages checks for that.
                _finishToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelFinishedMessage>(
                    OnReceivedFinishMessage, MvxReference.Weak);

                _goToAlternativeFlowToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelGoToAlternativeFlowMessage>(
                    OnReceivedAlternativeFlowMessage, MvxReference.Weak);

                _goQuitConfirmedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelQuitGoConfirmedMessage>(
                    OnGoQuitConfirmed, MvxReference.Weak);

                _exitToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelExittedMessage>(
                    OnReceivedExitMessage, MvxReference.Weak);

                _subscribedForMessages = true;
            }
        }

        /// <summary>
        /// Each non-null token is unsubscribed and then disposed. The tokens are not set back to
        /// null, so a later call repeats the work on the old tokens.
        /// </summary>
        private void UnSubscribeFromMessages()
        {
            if (_finishToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelFinishedMessage>(_finishToken);
                _finishToken.Dispose();
            }

            if (_goToAlternativeFlowToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelGoToAlternativeFlowMessage>(_goToAlternativeFlowToken);
                _goToAlternativeFlowToken.Dispose();
            }

            if (_goQuitConfirmedToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelQuitGoConfirmedMessage>(_goQuitConfirmedToken);
                _goQuitConfirmedToken.Dispose();
            }

            if (_exitToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelExittedMessage>(_exitToken);
                _exitToken.Dispose();
            }

            _subscribedForMessages = false;
        }

        private void OnReceivedFinishMessage(SubViewModelFinishedMessage message)
        {
            // Finish messages whose parent is another type are ignored.
            if (message == null || message.GetParent() != typeof(GoSettingsPopupViewModel))
            {
                return;
            }

            // A message from a step behind the current position is stale and is dropped; for
            // example, with CurrentPosition 3 a finish from the step at position 2 changes
            // nothing.
            var position = WizardPosition(message.Sender);
            if (CurrentPosition > position)
            {
                return;
            }

            // When the sender's position equals StepCount, the last step has finished and the
            // popup closes; otherwise the wizard moves on with Proceed(0).
            if (position == StepCount)
            {
                Finish();
            }
            else
            {
                Proceed(0);
            }
        }

        private void OnReceivedAlternativeFlowMessage(SubViewModelGoToAlternativeFlowMessage message)
        {
            // Calls Proceed(1) for every alternative-flow message, with no parent or position
            // check.
            Proceed(1);
        }

        private void OnGoQuitConfirmed(SubViewModelQuitGoConfirmedMessage message)
        {
            // A quit confirmation that arrives before the steps are built is ignored.
            if (_subViewModels == null)
            {
                return;
            }

            foreach (IMvxWizardSubViewModel subviewmodel in _subViewModels)
            {
                // The exact type check leaves out the selection step and any subclass; every
                // descriptive step gets the reason, whichever branch is taken next.
                if (subviewmodel.GetType() == typeof(GoSettingsPopupDescriptiveSubViewModel))
                {
                    ((GoSettingsPopupDescriptiveSubViewModel)subviewmodel).SetGoQuitProvidedReason(message.GoQuitProvidedReason);
                }
            }

            // QuitView2A leads to Proceed(0) and QuitView2B to Proceed(1). Any other value stores
            // the reason but does not move the wizard.
            if (message.GoSettingsPopupTypeToOpenNext == GoSettingsPopupType.QuitView2A)
            {
                Proceed(0);
            }
            else if (message.GoSettingsPopupTypeToOpenNext == GoSettingsPopupType.QuitView2B)
            {
                Proceed(1);
            }
        }

        private void OnReceivedExitMessage(SubViewModelExittedMessage message)
        {
            // Exit closes the popup whatever the current step is.
            Finish();
        }

        /// <summary>
        /// Finishes the wizard flow.
        /// </summary>
        public async void Finish()
        {
            await MvxNavigationService.Close(this);
        }
    }
}
