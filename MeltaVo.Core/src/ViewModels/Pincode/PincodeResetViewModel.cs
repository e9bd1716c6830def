/*
 * Runs the pincode reset as a two-step wizard: account verification first, then setting a new
 * pincode. While its view exists it listens for SubViewModelFinishedMessage and acts only on
 * messages whose parent is this type. A finished verification step moves the wizard on, and any
 * other finished step calls OnFinish. OnFinish shows a success toast, waits 1500 ms and navigates
 * to a clean MainViewModel with the NavigationObject received in Prepare.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.SubViewModels.Security.Setup;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Core.SubViewModels.Security.Authentication.Account;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.ViewModels.Pincode
{
    [AllowedUserRole(UserRole.LoggedIn)]
    public class PincodeResetViewModel : BaseWizardPresentingViewModel, IMvxViewModel<NavigationObject>
    {
        /// <summary>
        /// Written as "True" into the saved bundle by SaveStateToBundle.
        /// </summary>
        private const string StateKeyIsWizard = "__IsWizard_PinReset";
        private string mSubtitleText = string.Empty;
        private bool mCanSwipeForNavigation = false;
        private NavigationObject mNavigationObject = null;
        /// <summary>
        /// Stores the target that OnFinish later forwards to the main screen; it may be null.
        /// </summary>
        public void Prepare(NavigationObject navigationObject)
        {
            mNavigationObject = navigationObject;
        }

        private MvxSubscriptionToken stepFinishSubscriptionToken;
        /// <summary>
        /// Keeps SubscribeToStepMessages from adding a second subscription while one is active.
        /// </summary>
        private bool subscribedForStepMessages = false;

        public const string AnalyticsComponentName = "pincodereset";

        /// <summary>
        /// Subscribing on view creation lets the wizard steps' finish messages drive progress.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();
            SubscribeToStepMessages();
        }

        /// <summary>
        /// Unsubscribes when the view goes so no message reaches a destroyed screen.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            UnSubscribeFromStepMessages();
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }


        public override string ScreenTitle
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Reset to false at the start of every step by OnStepStarted.
        /// </summary>
        public bool CanSwipeForNavigation
        {
            get => mCanSwipeForNavigation;
            set
            {
                mCanSwipeForNavigation = value;
                RaisePropertyChanged(() => CanSwipeForNavigation);
            }
        }

        /// <summary>
        /// Builds the steps in order, verification first and pincode setup second, on a background
        /// task; Parent is set to this type so their finish messages pass the filter in
        /// OnReceivedFinishMessage.
        /// </summary>
        protected override Task<List<IMvxWizardSubViewModel>> InitWizardViewModels()
        {
            return Task.Run(() =>
            {
                List<IMvxWizardSubViewModel> viewModels = new List<IMvxWizardSubViewModel>();
                IMvxViewModelLoader viewModelLoader = DependencyUtils.Resolve<IMvxViewModelLoader>();

                // Create verification wizard subviewmodel
                var request = MvxViewModelRequest<VerificationWizardSubViewModel>.GetDefaultRequest();
                // The verification step is loaded with "ResetPincode" as its parameter.
                VerificationWizardSubViewModel verificationSubViewModel = viewModelLoader
                    .LoadViewModel(request, "ResetPincode", null) as VerificationWizardSubViewModel;
                verificationSubViewModel.Parent = GetType();
                viewModels.Add(verificationSubViewModel);

                // Create SetupPincode screen
                var requestSetupPin = MvxViewModelRequest<PincodeSetupWizardSubViewModel>.GetDefaultRequest();
                // These two string values are the setup step's navigation parameters for the reset
                // case.
                var navParamsSetupPin = new PincodeSetupWizardNavParams()
                {
                    AuthenticationState = "authenticated",
                    IsPincodeReset = "isPincodeReset"
                };
                PincodeSetupWizardSubViewModel pincodeSetupWizardViewModel = viewModelLoader
                    .LoadViewModel(requestSetupPin, navParamsSetupPin, null) as PincodeSetupWizardSubViewModel;
                pincodeSetupWizardViewModel.Parent = GetType();
                viewModels.Add(pincodeSetupWizardViewModel);

                return viewModels;
            });
        }

        private void OnReceivedFinishMessage(SubViewModelFinishedMessage msg)
        {
            // Ignores null messages and messages from steps owned by another parent type.
            if (msg == null || msg.GetParent() != typeof(PincodeResetViewModel)) { return; }

            // Despite its name this holds the sender's type, which decides whether to advance or
            // finish.
            Type parentType = msg.Sender.GetType();

            if (parentType == typeof(VerificationWizardSubViewModel))
            {
                // Verification done: the wizard moves on to the pincode setup step.
                Proceed(0);
            }
            else
            {
                // Any other sender, in practice the setup step, completes the reset.
                OnFinish();
            }
        }

        public override async void OnFinish()
        {
            // Unsubscribing first keeps a later finish message from running OnFinish a second
            // time.
            UnSubscribeFromStepMessages();

            //Pincode reset was success
            AppInteraction.PopTextShort(Text.Get("change.pincode.succeeded.message"));
            // The toast is shown, then 1500 ms pass before the main screen replaces this one.
            await Task.Delay(1500);
            await DependencyUtils.Resolve<ISecuredNavigator>()
                                 .NavigateToCleanViewModel<MainViewModel, NavigationObject>(mNavigationObject);

            // Cleared once used, so the target is forwarded at most once per navigation.
            mNavigationObject = null;
        }

        protected override void OnStepStarted(int step)
        {
            CanSwipeForNavigation = false;
        }

        /// <summary>
        /// Finishes when the sender is the last step and otherwise advances; with two steps, a
        /// sender at position 1 finishes and one at position 0 proceeds.
        /// </summary>
        private void HandleProceed(object sender, EventArgs args)
        {
            int senderPos = WizardPosition(sender);

            if (senderPos == StepCount - 1)
            {
                OnFinish();
            }
            else
            {
                Proceed(0);
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Marks the saved state as this reset wizard's.
            bundle.Data.Add(StateKeyIsWizard, true.ToString());
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // Subscribes before the base restore runs, since a recreated view model did not get
            // the subscription from ViewCreated.
            SubscribeToStepMessages();
            base.ReloadFromBundle(state);
        }

        public void SubscribeToStepMessages()
        {
            if (!subscribedForStepMessages)
            {
                // When the messenger cannot be resolved the token stays null, but the flag is
                // still set.
                stepFinishSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelFinishedMessage>(OnReceivedFinishMessage);
                subscribedForStepMessages = true;
            }
        }

        private void UnSubscribeFromStepMessages()
        {
            RemoveStepCompletionToken();
            // The flag resets even when no token existed, so a later subscribe call can run again.
            subscribedForStepMessages = false;
        }

        private void RemoveStepCompletionToken()
        {
            if (stepFinishSubscriptionToken != null)
            {
                // The token is unsubscribed from the messenger and then disposed; it is not set to
                // null afterwards.
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelFinishedMessage>(stepFinishSubscriptionToken);
                stepFinishSubscriptionToken.Dispose();

            }
        }
    }
}
