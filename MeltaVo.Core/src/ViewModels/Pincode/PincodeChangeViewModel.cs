/*
 * Runs a two-step PIN change wizard for a logged-in user: a PIN authentication step, then a PIN
 * setup step whose navigation parameters mark the user as "authenticated". Both steps are built
 * through the MvvmCross view-model loader and get this type as their Parent, because the shared
 * messenger delivers every SubViewModelFinishedMessage and only messages with that parent are
 * handled here. The messenger subscriptions open when the view is created or state is reloaded
 * from a bundle. They are dropped on destroy, on finish, or when a PIN-block logout message
 * arrives. Finishing authentication advances the wizard, and finishing setup navigates to a clean
 * MainViewModel.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.SubViewModels.Security.Authentication;
using MeltaVo.Core.SubViewModels.Security.Setup;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Main;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.ViewModels.Pincode
{
    [AllowedUserRole(UserRole.LoggedIn)]
    public class PincodeChangeViewModel : BaseWizardPresentingViewModel
    {
        public const string AnalyticsComponentName = "pincodechange";

        /// <summary>
        /// Bundle key that marks saved state as coming from this wizard; the stored value is the
        /// string "True".
        /// </summary>
        private const string StateKeyIsWizard = "__IsWizard_PinChange";
        private MvxSubscriptionToken stepFinishSubscriptionToken;
        private MvxSubscriptionToken pinBlockedLogoutSubscription;

        /// <summary>
        /// Guard flag: ViewCreated and ReloadFromBundle both subscribe, and without it the same
        /// handlers would be registered twice and every finish message handled twice.
        /// </summary>
        private bool subscribedForStepMessages = false;

        public override void ViewCreated()
        {
            base.ViewCreated();

            ListeningForLanguageUpdates(true);
            // Subscribing here means step messages are only handled while a view exists, matching
            // the unsubscribe in ViewDestroy.
            EnsureSubribedToStepMessages();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // The language service holds a reference to this handler until it is removed, so
            // detaching on destroy stops translations being reloaded for a dead screen.
            ListeningForLanguageUpdates(false);
            EnsureUnSubscribedFromStepMessages();
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public override string ScreenTitle => Text.Get("navigation.security.pincode.message");

        private void ListeningForLanguageUpdates(bool start)
        {
            // With no language service, starting and stopping are both no-ops.
            if (LanguageService == null)
            {
                return;
            }

            if (start)
            {
                LanguageService.LanguageChanged += OnLanguageChanged;
            }
            else
            {
                LanguageService.LanguageChanged -= OnLanguageChanged;
            }
        }

        private void OnLanguageChanged(object sender, LanguageChangedEventArgs args)
        {
            // Each step that implements ITranslatedViewModel reloads its texts; other steps are
            // skipped.
            foreach (IMvxWizardSubViewModel viewModel in GetWizardItems())
            {
                ITranslatedViewModel translatedViewModel = viewModel as ITranslatedViewModel;
                if (translatedViewModel != null)
                {
                    translatedViewModel.LoadTranslations();
                }
            }
        }

        private bool mCanNavigationWithSwipe = false;
        /// <summary>
        /// Initialised false and set only to false in OnStepStarted, so swiping between the steps
        /// stays disabled.
        /// </summary>
        public bool CanSwipeForNavigation
        {
            get { return mCanNavigationWithSwipe; }
            private set
            {
                mCanNavigationWithSwipe = value;
                RaisePropertyChanged(() => CanSwipeForNavigation);
            }
        }

        public override async void OnFinish()
        {
            // onfinish can be called
            // - for cold/warm loading when a set completed state is loaded
            // - for when a set step has just been completed
            EnsureUnSubscribedFromStepMessages();

            // NavigateToCleanViewModel replaces the navigation stack with MainViewModel instead of
            // returning to this wizard.
            await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<MainViewModel>();
        }

        protected override Task<List<IMvxWizardSubViewModel>> InitWizardViewModels()
        {
            // Builds the steps on a background task; list order is step order, with index 0 for
            // authentication and index 1 for setup.
            return Task.Run(() =>
            {
                List<IMvxWizardSubViewModel> items = new List<IMvxWizardSubViewModel>();
                var loader = DependencyUtils.Resolve<MvvmCross.ViewModels.IMvxViewModelLoader>();

                PincodeAuthenticationSubViewModel authViewModel =
                    loader.LoadViewModel(
                        MvvmCross.ViewModels.MvxViewModelRequest<PincodeAuthenticationSubViewModel>.GetDefaultRequest(),
                        null) as PincodeAuthenticationSubViewModel;
                // The finish handler compares the message's parent with
                // typeof(PincodeChangeViewModel), so each step must carry this type.
                authViewModel.Parent = GetType();
                items.Add(authViewModel);

                PincodeSetupWizardSubViewModel pincodeViewModel = loader.LoadViewModel(
                        MvvmCross.ViewModels.MvxViewModelRequest<PincodeSetupWizardSubViewModel>.GetDefaultRequest(),
                        new PincodeSetupWizardNavParams()
                        {
                            AuthenticationState = "authenticated"
                        },
                        null,
                        null)  as PincodeSetupWizardSubViewModel;

                pincodeViewModel.Parent = GetType();
                items.Add(pincodeViewModel);

                return items;
            });
        }

        private void OnReceivedFinishMessage(SubViewModelFinishedMessage msg)
        {
            // Null messages and messages from steps belonging to other wizards are ignored.
            if (msg == null || msg.GetParent() != typeof(PincodeChangeViewModel))
            {
                return;
            }

            // This is an exact type comparison, so a subclass of either step would fall through
            // both branches and be ignored.
            Type senderType = msg.Sender.GetType();
            if (senderType == typeof(PincodeAuthenticationSubViewModel))
            {
                // Completing authentication moves the wizard on to the setup step.
                Proceed(0);
            }
            else if (senderType == typeof(PincodeSetupWizardSubViewModel))
            {
                OnFinish();
            }
        }

        /// <summary>
        /// Only drops the step subscriptions, so no further finish messages are acted on after the
        /// block logout.
        /// </summary>
        private void OnReceivedLoggedOutDueToPinBlock(MvxPinBlockLogoutMessage msg)
        {
            EnsureUnSubscribedFromStepMessages();
        }

        protected override void OnStepStarted(int step)
        {
            CanSwipeForNavigation = false;
        }

        protected override void SaveStateToBundle(MvvmCross.ViewModels.IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // The base state is written first, then the wizard marker is added.
            bundle.Data.Add(StateKeyIsWizard, true.ToString());
        }

        protected override void ReloadFromBundle(MvvmCross.ViewModels.IMvxBundle state)
        {
            // Subscribing before the base restores the wizard puts the handlers in place for
            // anything that restore triggers.
            EnsureSubribedToStepMessages();
            base.ReloadFromBundle(state);
        }

        public void EnsureSubribedToStepMessages()
        {
            if (!subscribedForStepMessages)
            {
                // If no messenger resolves, the tokens stay null but the flag is still set, so no
                // retry happens until the flag is cleared again.
                stepFinishSubscriptionToken =
                    DependencyUtils.Resolve<IMvxMessenger>()
                                   ?.Subscribe<SubViewModelFinishedMessage>(OnReceivedFinishMessage);
                pinBlockedLogoutSubscription =
                    DependencyUtils.Resolve<IMvxMessenger>()
                                   ?.Subscribe<MvxPinBlockLogoutMessage>(OnReceivedLoggedOutDueToPinBlock);

                subscribedForStepMessages = true;
            }
        }

        private void EnsureUnSubscribedFromStepMessages()
        {
            RemoveStepCompletionToken();
            RemovePinBlockedLogoutToken();
            
            // Clearing the flag lets a later ViewCreated or ReloadFromBundle subscribe again.
            subscribedForStepMessages = false;
        }

        private void RemoveStepCompletionToken()
        {
            if (stepFinishSubscriptionToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()
                               ?.Unsubscribe<SubViewModelFinishedMessage>(stepFinishSubscriptionToken);
                // The token is disposed only after it has been unsubscribed from the messenger.
                stepFinishSubscriptionToken.Dispose();
            }
        }

        private void RemovePinBlockedLogoutToken()
        {
            if (pinBlockedLogoutSubscription != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()
                               ?.Unsubscribe<MvxPinBlockLogoutMessage>(pinBlockedLogoutSubscription);
                pinBlockedLogoutSubscription.Dispose();
            }
        }
    }
}
