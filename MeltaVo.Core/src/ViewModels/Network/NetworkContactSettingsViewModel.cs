/*
 * Shows network contact settings for employees: a sign-out action and a link to the terms screen.
 * Initialize sets ShowSignoutOption from whether the network contact service reports a signed-in
 * user. Sign-out goes through a confirmation box. Confirming shows an overlay loader and hands
 * success and failure callbacks to the service; these hide the loader and then either announce the
 * sign-out and close the screen or pass the status to the shared error handling. Each user choice
 * sends an analytics key built from dot-joined constants.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxMessages.Network;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.ViewModels.Network
{
    [AllowedUserRole(UserRole.Employee)]
    public class NetworkContactSettingsViewModel : BaseViewModel
    {
        public NetworkContactSettingsViewModel()
        {
        }

        /// <summary>
        /// Filled by MvvmCross property injection after construction, so it is only usable from
        /// Initialize onward, not in the constructor.
        /// </summary>
        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        public const string AnalyticsComponentName = "networkcontactsettings";
        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsControlTypeSlidingAlert = "slidingalert";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityPrivacyStatement = "privacystatement";
        private const string AnalyticsFunctionalitySignOut = "signout";
        private const string AnalyticsFunctionalityCancelSignOut = "cancelsignout";
        private const string AnalyticsFunctionalityCloseSignOut = "closesignout";
        private const string AnalyticsLabelSignedIn = "signedin";
        private const string AnalyticsLabelSignedOut = "signedout";

        private const string TranslationKeyScreentitle = "network.settings.screentitle";

        private const string TranslationKeySignOutButton = "network.settings.button.signout";
        private const string TranslationKeyShowTermsButton = "network.settings.button.showterms";
        private const string TranslationKeySignOutAlertTitle = "network.settings.alert.title";
        private const string TranslationKeySignOutAlertContent = "network.settings.alert.content";
        private const string TranslationKeySignOutAlertSubmitButton = "network.settings.alert.button.submit";
        private const string TranslationKeySignOutAlertCancelButton = "network.settings.alert.button.cancel";
        private const string TranslationKeySignedOutSuccess = "network.settings.signout.success";

        private MvxCommand _signOutCommand;
        private MvxAsyncCommand _showTermsCommand;

        public override string ScreenTitle => Text.Get(TranslationKeyScreentitle);

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// The base initialization runs first; ShowSignoutOption stays false until the sign-in
        /// check completes.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            await CheckSigninState();
        }

        private async Task CheckSigninState()
        {
            ShowSignoutOption = await NetworkContactService.IsSignedInAsync();
        }

        public string SignOutButtonText => Text.Get(TranslationKeySignOutButton);
        public string TermsButtonText => Text.Get(TranslationKeyShowTermsButton);

        /// <summary>
        /// Also decides the signed-in or signed-out suffix of the terms analytics key.
        /// </summary>
        private bool _showSignoutOption;
        public bool ShowSignoutOption
        {
            get { return _showSignoutOption; }
            private set
            {
                _showSignoutOption = value;
                RaisePropertyChanged(() => ShowSignoutOption);
            }
        }


        /// <summary>
        /// Both commands are created on first access and reused afterwards.
        /// </summary>
        public IMvxCommand SignOutCommand => _signOutCommand ?? (_signOutCommand = new MvxCommand(ExecuteSignOutCommand));

        public IMvxAsyncCommand ShowTermsCommand => _showTermsCommand ?? (_showTermsCommand = new MvxAsyncCommand(ExecuteShowTermsCommand));

        /// <summary>
        /// Only opens the confirmation box; nothing is signed out until the submit option runs
        /// SignOutAsync.
        /// </summary>
        private void ExecuteSignOutCommand()
        {
            var submitOption = new MessageOption(Text.Get(TranslationKeySignOutAlertSubmitButton), SignOutAsync);
            var cancelOption = new MessageOption(Text.Get(TranslationKeySignOutAlertCancelButton), OnSignoutCanceled);

            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalitySignOut,
                AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            // The last argument runs when the box is dismissed without choosing either option, and
            // only records that in analytics.
            AppInteraction.ShowActionBox(Text.Get(TranslationKeySignOutAlertTitle), Text.Get(TranslationKeySignOutAlertContent), submitOption, cancelOption,
                CloseSlidingAlert);
        }

        private Task OnSignoutCanceled()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert,
                AnalyticsFunctionalityCancelSignOut,
                AnalyticsActionType);

            AnalyticsService.Send(analyticsKey);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The loader stays visible until SignOutSuccess or SignOutFailure hides it, so each
        /// callback path must call HideOverlayLoader.
        /// </summary>
        private async Task SignOutAsync()
        {
            LoadingManager.ShowOverlayLoader();

            await NetworkContactService.SignOut(SignOutSuccess, SignOutFailure);
        }
        
        private Task CloseSlidingAlert()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert,
                AnalyticsFunctionalityCloseSignOut,
                AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);
            return Task.CompletedTask;
        }

        private string GetAnalyticsSigninStateLabel()
        {
            return ShowSignoutOption ? AnalyticsLabelSignedIn : AnalyticsLabelSignedOut;
        }

        /// <summary>
        /// The key carries the sign-in state, e.g.
        /// "networkcontactsettings.item.privacystatement.click.signedin" while ShowSignoutOption is
        /// true.
        /// </summary>
        private async Task ExecuteShowTermsCommand()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityPrivacyStatement, AnalyticsActionType, GetAnalyticsSigninStateLabel());
            AnalyticsService.Send(analyticsKey);

            await MvxNavigationService.Navigate<NetworkContactTermsViewModel>();
        }

        /// <summary>
        /// The loader is hidden and the sign-out message published before this screen closes, so
        /// other subscribers can react to the sign-out.
        /// </summary>
        private async Task SignOutSuccess()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalitySignOut, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            LoadingManager.HideOverlayLoader();
            PublishSignout();
            AppInteraction.PopTextLong(Text.Get(TranslationKeySignedOutSuccess));
            await MvxNavigationService.Close(this);
        }

        /// <summary>
        /// The null check skips publishing when DependencyUtils returns no messenger.
        /// </summary>
        private void PublishSignout()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            messenger?.Publish(new NetworkSignedOutMessage(this));
        }

        /// <summary>
        /// The failure key uses the item control type and adds the status as its label, which sets
        /// it apart from the sliding-alert key sent on success.
        /// </summary>
        private async Task SignOutFailure(ServiceStatus status)
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalitySignOut, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary() { { "override.label", status.ToString() } });

            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }
    }
}
