/*
 * Runs a network screen with map, contacts and profile tabs. Prepare loads the translated tab
 * titles and creates one child view model per tab through the MvvmCross loader, setting this
 * class's type as each child's parent. Between ViewCreated and ViewDestroy it holds messenger
 * subscriptions: a language change reloads the titles, and a finished network tour raises
 * OnCloseNetworkTour. CheckFirstTimeCommand reads a stored visited flag. On a first visit it
 * stores the flag and raises OnCloseNetworkTour; otherwise it raises OnNotFirstTime.
 */
using System;
using MeltaVo.Core.Code.Common.Services;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.SubViewModels.Network.NetworkSubViewModels;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Tour.MvxMessages;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.SubViewModels.Network
{
    [AllowedUserRole(UserRole.Employee)]
    public class NetworkSubViewModel : BaseWizardPresentingSubViewModel
    {
        public const string AnalyticsComponentName = "network";

        private const string TranslationKeyMapTabText = "network.tabs.map.text";
        private const string TranslationKeyContactsTabTitle = "network.tabs.contacts.text";
        private const string TranslationKeyProfileTabTitle = "network.tabs.profile.text";

        /// <summary>
        /// Backs IsFirstTime and is written only through that property, by the first-time check.
        /// </summary>
        private bool _isFirstTime;
        private MvxCommand _checkFirstTimeCommand;
        /// <summary>
        /// Tokens are kept so ViewDestroy can end the same subscriptions; a token stays null when
        /// the messenger could not be resolved.
        /// </summary>
        private MvxSubscriptionToken _languageUpdateSubscriptionToken;
        private MvxSubscriptionToken _finishNetworkTourSubscriptionToken;

        /// <summary>
        /// Titles start as empty strings, so bindings read a non-null value before Prepare loads
        /// the translations.
        /// </summary>
        private string _mapTabText = string.Empty;
        private string _contactsTabText = string.Empty;
        private string _profileTabText = string.Empty;

        /// <summary>
        /// Both events are raised with null EventArgs and do nothing when nobody is subscribed.
        /// </summary>
        public event EventHandler OnNotFirstTime;
        public event EventHandler OnCloseNetworkTour;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        [MvxInject]
        public IUserSettingService UserSettingsService { get; set; }

        /// <summary>
        /// Titles and child view models are ready once Prepare returns, while message subscriptions
        /// wait for ViewCreated.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            LoadTranslations();
            LoadSubViewModels();
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            // Paired with the unsubscribe calls in ViewDestroy, so these handlers are registered
            // only while a view exists.
            SubscribeForTourCompletionUpdates();
            SubscribeForLanguageChanges();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            UnsubscribeForTourCompletionUpdates();
            UnsubscribeForLanguageChanges();
        }

        private void SubscribeForTourCompletionUpdates()
        {
            // The null-conditional call means no subscription is made and the token stays null if
            // no messenger resolves.
            _finishNetworkTourSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?
                .Subscribe<NetworkTourFinishedMessage>(OnReceivedFinishTourMessage);
        }

        private void UnsubscribeForTourCompletionUpdates()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            Unsubscribe<NetworkTourFinishedMessage>(messenger, _finishNetworkTourSubscriptionToken);
        }

        private void SubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            _languageUpdateSubscriptionToken = messenger?.Subscribe<MvxLanguageChangedMessage>(OnLanguageChanged);
        }

        private void UnsubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            Unsubscribe<MvxLanguageChangedMessage>(messenger, _languageUpdateSubscriptionToken);
        }

        /// <summary>
        /// Returns without doing anything when the messenger or the token is null; otherwise it
        /// ends the subscription and then disposes the token.
        /// </summary>
        private void Unsubscribe<T>(IMvxMessenger messenger, MvxSubscriptionToken token) where T : MvxMessage
        {
            if (messenger is null || token is null)
            {
                return;
            }

            messenger.Unsubscribe<T>(token);
            token.Dispose();
        }

        /// <summary>
        /// Any language change re-reads all three titles, and their setters notify bindings so the
        /// tab labels update.
        /// </summary>
        private void OnLanguageChanged(MvxLanguageChangedMessage languageChange)
        {
            LoadTranslations();
        }

        private void LoadTranslations()
        {
            // Each title is looked up by its translation key, and each assignment raises
            // PropertyChanged for that title.
            NetworkMapTabTitle = Text.Get(TranslationKeyMapTabText);
            ContactsTabTitle = Text.Get(TranslationKeyContactsTabTitle);
            ProfileTabTitle = Text.Get(TranslationKeyProfileTabTitle);
        }

        public bool IsFirstTime
        {
            get => _isFirstTime;
            set
            {
                _isFirstTime = value;
                RaisePropertyChanged(() => IsFirstTime);
            }
        }

        public string NetworkMapTabTitle
        {
            get => _mapTabText;
            private set
            {
                _mapTabText = value;
                RaisePropertyChanged(() => NetworkMapTabTitle);
            }
        }

        public string ContactsTabTitle
        {
            get => _contactsTabText;
            private set
            {
                _contactsTabText = value;
                RaisePropertyChanged(() => ContactsTabTitle);
            }
        }

        public string ProfileTabTitle
        {
            get => _profileTabText;
            private set
            {
                _profileTabText = value;
                RaisePropertyChanged(() => ProfileTabTitle);
            }
        }

        /// <summary>
        /// The command is built on first access and cached; the async lambda means Execute returns
        /// before the settings calls finish.
        /// </summary>
        public IMvxCommand CheckFirstTimeCommand => _checkFirstTimeCommand ?? (_checkFirstTimeCommand = new MvxCommand(async () => await ExecuteCheckFirstTimeCommand()));
        public NetworkMapViewModel NetworkMapViewModel { get; private set; }
        public NetworkContactsViewModel NetworkContactsViewModel { get; private set; }
        public NetworkProfileViewModel NetworkProfileViewModel { get; private set; }

        private async Task ExecuteCheckFirstTimeCommand()
        {
            // Example: the stored flag is false, so IsFirstTime becomes true, true is saved and
            // OnCloseNetworkTour fires. On a later visit the stored flag is true, so only
            // OnNotFirstTime fires.
            bool hasVisitedNetworkBefore = await UserSettingsService.GetVisitedNetworkBefore();

            // IsFirstTime is set before either event fires, so handlers and bindings already see
            // the new value.
            IsFirstTime = !hasVisitedNetworkBefore;

            if (IsFirstTime)
            {
                // The visited flag is saved before the event is raised, so a repeat check after
                // this point takes the not-first-time branch.
                await UserSettingsService.RegisterNetworkVisited(true);
                InitAndTriggerNavigationToProfileTab();
            }
            else
            {
                RaiseOnNotFirstTime();
            }
        }

        private void RaiseOnNotFirstTime()
        {
            OnNotFirstTime?.Invoke(this, null);
        }


        /// <summary>
        /// A finished tour leads to the same OnCloseNetworkTour event as a first visit.
        /// </summary>
        private void OnReceivedFinishTourMessage(NetworkTourFinishedMessage message)
        {
            InitAndTriggerNavigationToProfileTab();
        }

        /// <summary>
        /// Only raises OnCloseNetworkTour; any navigation is up to the event's subscribers.
        /// </summary>
        private void InitAndTriggerNavigationToProfileTab()
        {
            OnCloseNetworkTour?.Invoke(this, null);
        }

        private void LoadSubViewModels()
        {
            // Each child is loaded with a default request and no parameters or saved state.
            IMvxViewModelLoader loader = DependencyUtils.Resolve<IMvxViewModelLoader>();

            NetworkMapViewModel = loader.LoadViewModel(MvxViewModelRequest.GetDefaultRequest(typeof(NetworkMapViewModel)), null, null) as NetworkMapViewModel;
            // Parent receives the Type of this class, not this instance.
            NetworkMapViewModel.Parent = GetType();

            NetworkContactsViewModel = loader.LoadViewModel(MvxViewModelRequest.GetDefaultRequest(typeof(NetworkContactsViewModel)), null, null) as NetworkContactsViewModel;
            NetworkContactsViewModel.Parent = GetType();

            NetworkProfileViewModel = loader.LoadViewModel(MvxViewModelRequest.GetDefaultRequest(typeof(NetworkProfileViewModel)), null, null) as NetworkProfileViewModel;
            NetworkProfileViewModel.Parent = GetType();
        }
    }
}
