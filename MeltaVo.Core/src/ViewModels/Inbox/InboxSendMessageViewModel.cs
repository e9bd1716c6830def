/*
 * View model for writing and sending an inbox message to a single contact. The receiver can come
 * from navigation parameters, from a NetworkContactSelectedMessage received while the view exists,
 * or from a selection stored in TemporaryDataService. When only an identifier is known, Initialize
 * fetches the display name from the server. Setting the message text, identifier or name
 * recomputes EnableSendButton, which needs all three to be non-empty. Sending shows an overlay
 * loader and passes success and error callbacks to the inbox service; on success the screen
 * closes. Messenger subscriptions for language changes and contact selection last from ViewCreated
 * until ViewDestroy.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading.Tasks;

using MeltaVo.Core.Base.MvxMessages.Network;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.ViewModels.Inbox;
using MeltaVo.Core.Utils;

using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.ViewModels.Inbox
{
    /// <summary>
    /// Navigation input for the screen. When Name is empty but AccountIdentifier is set, the name
    /// is loaded from the server during Initialize.
    /// </summary>
    public class InboxSendMessageNavParams
    {
        public string AccountIdentifier { get; set; }

        public string Name { get; set; }
    }

    public class InboxSendMessageViewModel : BaseViewModel, MvvmCross.ViewModels.IMvxViewModel<InboxSendMessageNavParams>
    {
        /// <summary>
        /// Analytics keys are built by joining with dots the component, control type, function and
        /// action, e.g. "inboxsendmessage.button.send.click". The back key adds ".withcontact" or
        /// ".withoutcontact".
        /// </summary>
        public const string AnalyticsComponentName = "inboxsendmessage";

        private const string analyticsControlTypeButton = "button";
        private const string analyticsControlTypeHeader = "header";
        private const string analyticsControlTypeLabel = "label";

        private const string analyticsTechnicalFunctionalityNameSelect = "select";
        private const string analyticsTechnicalFunctionalityNameDeselect = "deselect";
        private const string analyticsTechnicalFunctionalityNameSend = "send";
        private const string analyticsTechnicalFunctionalityNameBack = "back";

        private const string analyticsValueWithContact = "withcontact";
        private const string analyticsValueWithoutContact = "withoutcontact";

        private const string analyticsActionType = "click";

        /// <summary>
        /// Keys looked up through Text.Get. LoadTranslations reloads them on every language change,
        /// while ScreenTitle and the sending and success texts are resolved at the moment they are
        /// used.
        /// </summary>
        private const string TranslationKeySendingMessageText = "inbox.send.sendingmessage.text";
        private const string TranslationKeyMessageSendSuccess = "inbox.send.messagesend.toast.text";
        private const string TranslationKeyCreateMessageScreenTitle = "inbox.send.title";
        private const string TranslationKeySendButtonText = "inbox.send.button.send";
        private const string TranslationKeySendToLabelText = "inbox.send.label.sendto";
        private const string TranslationKeyMessageLabelText = "inbox.send.label.message";
        private const string TranslationKeyMessagePlaceholder = "inbox.send.placeholder.message";

        private string _creationMessageTitle = string.Empty;

        private string _sendButtonText = string.Empty;
        private string _sendToLabelText = string.Empty;
        private string _messageLabelText = string.Empty;
        private string _messagePlacholder = string.Empty;

        private string _messageText = string.Empty;
        private string _accountIdentifier = string.Empty;

        private string _accountName = string.Empty;
        private bool _enableSendButton = false;
        private bool _isLoadingReceiver = false;

        private IMvxCommand _sendMessageCommand;
        private IMvxCommand _unselectContactCommand;
        private IMvxCommand _selectContactCommand;

        private MvxSubscriptionToken _contactSelectedSubscriptionToken;
        private MvxSubscriptionToken _languageChangeSubscriptionToken;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        [MvxInject]
        public IInboxService InboxMessageService { get; set; }

        [MvxInject]
        public IMvxMessenger MvxMessenger { get; set; }

        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        [MvxInject]
        public ITemporaryDataService TemporaryDataService { get; set; }

        /// <summary>
        /// Both events pass null EventArgs. OnSelectedContactChanged fires on every AccountName
        /// assignment, even when the value does not change. OnMessageSendOrCancelled fires when a
        /// send starts and when the user goes back.
        /// </summary>
        public event EventHandler OnSelectedContactChanged;
        public event EventHandler OnMessageSendOrCancelled;

        public override string ScreenTitle => Text.Get(TranslationKeyCreateMessageScreenTitle);

        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
        }

        /// <summary>
        /// In the MvvmCross lifecycle this runs before Initialize, so Initialize can see whether a
        /// name was supplied. Null parameters leave both fields empty. The values are set through
        /// the properties, so the send button state is recomputed.
        /// </summary>
        public void Prepare(InboxSendMessageNavParams parameters)
        {
            if (parameters != null)
            {
                AccountIdentifier = parameters.AccountIdentifier;
                AccountName = parameters.Name;
            }
        }

        /// <summary>
        /// Must run after the parameters have been applied, because the fetch decision depends on
        /// AccountIdentifier and AccountName.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            LoadReceiverNameFromServerIfNecessary();
        }

        /// <summary>
        /// The subscriptions follow the view's lifetime, so language and contact messages are
        /// handled only while the view exists.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            SubscribeForLanguageChanges();
            SubscribeForExternalContactSelection();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            UnsubscribeForLanguageChanges();
            UnsubscribeForExternalContactSelection();
        }

        private void SubscribeForExternalContactSelection()
        {
            var messenger = MvxMessenger;

            // The token is stored in a field because a default MvvmCross messenger subscription
            // lives only as long as its token is referenced.
            _contactSelectedSubscriptionToken = messenger?.Subscribe<NetworkContactSelectedMessage>(OnNetworkContactSelected);
        }

        private void UnsubscribeForExternalContactSelection()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            Unsubscribe<NetworkContactSelectedMessage>(messenger, _contactSelectedSubscriptionToken);
        }

        private void SubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            _languageChangeSubscriptionToken = messenger?.Subscribe<MvxLanguageChangedMessage>(OnLanguageChanged);
        }

        private void UnsubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            Unsubscribe<MvxLanguageChangedMessage>(messenger, _languageChangeSubscriptionToken);
        }

        /// <summary>
        /// Does nothing when either the messenger or the token is null. Otherwise it unsubscribes
        /// first and then disposes the token.
        /// </summary>
        private void Unsubscribe<T>(IMvxMessenger messenger, MvxSubscriptionToken token) where T : MvxMessage
        {
            if (messenger != null && token != null)
            {
                messenger.Unsubscribe<T>(token);
                token.Dispose();
            }
        }

        /// <summary>
        /// The loading flag is cleared before the base error handling runs, so the receiver spinner
        /// stops even when the error handling awaits.
        /// </summary>
        private async Task OnFailureWhileFetchingSpecifiedContact(ServiceStatus status)
        {
            IsLoadingReceiver = false;

            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Assigning AccountName also raises OnSelectedContactChanged and can enable the send
        /// button once message text exists.
        /// </summary>
        private Task OnSpecifiedContactFetchedFromServer(ProfileData profile)
        {
            IsLoadingReceiver = false;
            AccountName = profile.Profile.FullName;

            return Task.CompletedTask;
        }

        private void LoadSelectedContactFromSelectionScreen()
        {
            // Fire-and-forget. The stored selection is read on a worker task, so the properties
            // change later and off the calling thread. When nothing is stored, the current
            // receiver is kept.
            Task.Run(async () =>
            {
                var alreadySelectecContact = await TemporaryDataService.LoadSelection<NetworkContact>("SelectedInboxContactForMessage");

                if (alreadySelectecContact != null)
                {
                    AccountIdentifier = alreadySelectecContact.Identifier;
                    AccountName = alreadySelectecContact.FullName;
                }
            });
        }

        public void RestoreSelectedContact()
        {
            LoadSelectedContactFromSelectionScreen();
        }

        private void OnNetworkContactSelected(NetworkContactSelectedMessage message)
        {
            // A null message is ignored. A message with a null contact clears both the identifier
            // and the name, which disables sending.
            if (message != null)
            {
                AccountIdentifier = message.NetworkContact?.Identifier;
                AccountName = message.NetworkContact?.FullName;
            }
        }

        private void OnLanguageChanged(MvxLanguageChangedMessage languageChange)
        {
            LoadTranslations();
        }

        private void LoadTranslations()
        {
            SendButtonText = Text.Get(TranslationKeySendButtonText);
            SendToLabelText = Text.Get(TranslationKeySendToLabelText);
            MessageLabelText = Text.Get(TranslationKeyMessageLabelText);
            MessagePlaceHolderText = Text.Get(TranslationKeyMessagePlaceholder);
        }

        /// <summary>
        /// Fetches only when an identifier is known but no name is, e.g. navigation parameters with
        /// an identifier and a null Name. IsLoadingReceiver stays true until one of the two
        /// callbacks clears it.
        /// </summary>
        private void LoadReceiverNameFromServerIfNecessary()
        {
            //navigated from contacts, we need to fetch contact name from server
            if (!string.IsNullOrEmpty(AccountIdentifier) && string.IsNullOrEmpty(AccountName))
            {
                IsLoadingReceiver = true;

                // The profile request is fire-and-forget, so Initialize returns without waiting
                // for the name.
                Task.Run(async () =>
                {
                    await NetworkContactService.GetProfileData(OnSpecifiedContactFetchedFromServer, OnFailureWhileFetchingSpecifiedContact, AccountIdentifier);
                });
            }
        }

        /// <summary>
        /// The label properties have private setters so only LoadTranslations changes them; each
        /// change raises a property notification for the bound view.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string SendButtonText
        {
            get { return _sendButtonText; }
            private set
            {
                _sendButtonText = value;
                RaisePropertyChanged(() => SendButtonText);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string SendToLabelText
        {
            get { return _sendToLabelText; }
            private set
            {
                _sendToLabelText = value;
                RaisePropertyChanged(() => SendToLabelText);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string MessageLabelText
        {
            get { return _messageLabelText; }
            private set
            {
                _messageLabelText = value;
                RaisePropertyChanged(() => MessageLabelText);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string MessagePlaceHolderText
        {
            get { return _messagePlacholder; }
            private set
            {
                _messagePlacholder = value;
                RaisePropertyChanged(() => MessagePlaceHolderText);
            }
        }

        /// <summary>
        /// Every text edit recomputes whether sending is allowed.
        /// </summary>
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                RaisePropertyChanged(() => MessageText);
                UpdateEnableSendButtonState();
            }
        }

        public string AccountIdentifier
        {
            get { return _accountIdentifier; }
            set
            {
                _accountIdentifier = value;
                RaisePropertyChanged(() => AccountIdentifier);
                UpdateEnableSendButtonState();
            }
        }

        public string AccountName
        {
            get { return _accountName; }
            set
            {
                _accountName = value;
                RaisePropertyChanged(() => AccountName);
                // Raised before the send button state is recomputed, so handlers still see the
                // previous EnableSendButton value.
                OnSelectedContactChanged?.Invoke(this, null);
                UpdateEnableSendButtonState();
            }
        }

        public bool EnableSendButton
        {
            get { return _enableSendButton; }
            set
            {
                _enableSendButton = value;
                RaisePropertyChanged(() => EnableSendButton);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool IsLoadingReceiver
        {
            get { return _isLoadingReceiver; }
            private set
            {
                _isLoadingReceiver = value;
                RaisePropertyChanged(() => IsLoadingReceiver);
            }
        }

        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public IMvxCommand SendMessageCommand => _sendMessageCommand = _sendMessageCommand ?? new MvxAsyncCommand(ExecuteSendMessageCommand);

        public IMvxCommand SelectContactCommand => _selectContactCommand = _selectContactCommand ?? new MvxCommand(ExecuteSelectContactCommand);

        public IMvxCommand UnselectContactCommand => _unselectContactCommand = _unselectContactCommand ?? new MvxCommand(ExecuteUnselectContactCommand);

        private void ExecuteUnselectContactCommand()
        {
            // The analytics event is sent before the receiver is cleared.
            var analyticsKey = string.Join(".", AnalyticsComponentName, analyticsControlTypeLabel, analyticsTechnicalFunctionalityNameDeselect, analyticsActionType);
            AnalyticsService.Send(analyticsKey);

            // Both setters run, and after the second one EnableSendButton is false.
            AccountIdentifier = null;
            AccountName = null;
        }

        /// <summary>
        /// async void, so the command returns before navigation completes.
        /// </summary>
        private async void ExecuteSelectContactCommand()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, analyticsControlTypeButton, analyticsTechnicalFunctionalityNameSelect, analyticsActionType);
            AnalyticsService.Send(analyticsKey);

            await MvxNavigationService.Navigate<InboxSelectContactViewModel>();
        }

        private async Task ExecuteSendMessageCommand()
        {
            // The guard checks only the identifier and the text, not the name that
            // EnableSendButton also requires. When the check fails, nothing is sent and no event
            // is raised.
            if (!string.IsNullOrEmpty(AccountIdentifier) && !string.IsNullOrEmpty(MessageText))
            {
                // Listeners are told before the loader appears and before the outcome is known.
                RaiseOnMessageSendOrCancelled();

                LoadingManager.ShowOverlayLoader(Text.Get(TranslationKeySendingMessageText));

                var analyticsKey = string.Join(".", AnalyticsComponentName, analyticsControlTypeButton, analyticsTechnicalFunctionalityNameSend, analyticsActionType);
                AnalyticsService.Send(analyticsKey);

                // The result arrives only through the callbacks; this await does not decide
                // between success and error.
                await InboxMessageService.SendMessage(AccountIdentifier, MessageText, OnSendMessageSuccess, OnSendMessageError);
            }
        }

        private void RaiseOnMessageSendOrCancelled()
        {
            OnMessageSendOrCancelled?.Invoke(this, null);
        }

        private async Task OnSendMessageSuccess()
        {
            // The loader is hidden before the success toast and before the screen closes.
            LoadingManager.HideOverlayLoader();
            AppInteraction.PopTextShort(Text.Get(TranslationKeyMessageSendSuccess));
            await MvxNavigationService.Close(this);
        }

        private async Task OnSendMessageError(ServiceStatus status)
        {
            // The base helper hides the loader and handles the status. The screen stays open, so
            // the message text is kept and can be sent again.
            await HideOverlayLoaderAndHandleServiceError(status);
        }

        private void UpdateEnableSendButtonState()
        {
            // Example: name "A", identifier "1" and empty text give false; typing any text then
            // gives true.
            EnableSendButton = !string.IsNullOrEmpty(AccountName) && !string.IsNullOrEmpty(AccountIdentifier) && !string.IsNullOrEmpty(MessageText);
        }

        private bool HasSelectedReceiver()
        {
            return !string.IsNullOrEmpty(_accountIdentifier);
        }

        protected override async Task ExecuteBackCommand()
        {
            RaiseOnMessageSendOrCancelled();
            // The suffix depends on AccountName, not on the identifier. An identifier whose name
            // is still loading therefore gives
            // "inboxsendmessage.header.back.click.withoutcontact".
            var hasSelectedContact = string.IsNullOrEmpty(AccountName) ? analyticsValueWithoutContact : analyticsValueWithContact;

            var analyticsKey = string.Join(".", AnalyticsComponentName, analyticsControlTypeHeader, analyticsTechnicalFunctionalityNameBack, analyticsActionType);
            analyticsKey = $"{analyticsKey}.{hasSelectedContact}";
            
            AnalyticsService.Send(analyticsKey);

            await MvxNavigationService.Close(this);
        }
    }
}
