/*
 * Lets the user pick a contact for an inbox message. The reload command fetches local contacts
 * from the network contact service while an overlay loader shows. Each contact is copied into an
 * enhanced contact, and the first non-local contact and the first contact for each initial are
 * flagged before the list is published. Publishing the list also recomputes whether the
 * no-local-contacts notice shows. Tapping a contact stores it in temporary storage under a shared
 * key, publishes a selection message, sends an analytics event and closes the screen, so the
 * choice can be read back from storage or from the message.
 */
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Base.MvxMessages.Network;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace MeltaVo.Core.ViewModels.Inbox
{
    public class InboxSelectContactViewModel : BaseViewModel
    {
        #region Constants

        public const string AnalyticsComponentName = "inboxselectcontact";
        private const string analyticsControlTypeContact = "contact";
        private const string analyticsTechnicalFunctionalityNameSelect = "select";
        private const string analyticsValueLocal = "local";
        private const string analyticsValueRemote = "remote";
        private const string analyticsActionType = "click";

        /// <summary>
        /// Key under which the chosen contact is stored in the temporary data service; it is
        /// public, so other code can read the selection back with the same key.
        /// </summary>
        public const string StorageKeyContactSelection = "SelectedInboxContactForMessage";

        const string TranslationKeyScreenTitle = "inbox.selectcontact.title";
        const string TranslationKeyLoadingContacts = "network.contacts.loadingcontacts";
        const string TranslationKeyNoLocalContactsTitle = "inbox.selectcontact.nolocalcontacts.messagetitle";
        const string TranslationKeyNoLocalContactsText = "inbox.selectcontact.nolocalcontacts.message";

        #endregion

        private string _noLocalContactsTitle = string.Empty;
        private string _noLocalContactsMessage = string.Empty;
        private bool _showNoLocalContactsMessage = false;

        /// <summary>
        /// Raw contacts from the last successful load; LoadEnhancedContacts rebuilds the displayed
        /// list from this field.
        /// </summary>
        private List<NetworkContact> _contacts = new List<NetworkContact>();
        private List<EnhancedNetworkContact> _enhancedContacts = new List<EnhancedNetworkContact>();

        private IMvxCommand _reloadDataCommand;
        private IMvxCommand<NetworkContact> _onItemClickCommand;

        #region Init

        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }
        [MvxInject]
        public ITemporaryDataService TemporaryDataService { get; set; }

        #endregion

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        #region Properties

        public override string ScreenTitle
        {
            get
            {
                return Text.Get(TranslationKeyScreenTitle, TextType.Default);
            }
        }

        /// <summary>
        /// Translations load first so the notice texts are set; the flag update then runs on the
        /// still-empty list, so ShowNoLocalContactsMessage starts true until a load supplies local
        /// contacts.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
            UpdateNoLocalContactMessageFlags();
        }

        void LoadTranslations()
        {
            NoLocalContactsTitle = Text.Get(TranslationKeyNoLocalContactsTitle, TextType.Default);
            NoLocalContactsText = Text.Get(TranslationKeyNoLocalContactsText, TextType.Default);
        }

        public bool ShowNoLocalContactsMessage
        {
            get
            {
                return _showNoLocalContactsMessage;
            }
            private set
            {
                _showNoLocalContactsMessage = value;
                RaisePropertyChanged(() => ShowNoLocalContactsMessage);
            }
        }
        public List<EnhancedNetworkContact> EnhancedContactList
        {
            get
            {
                return _enhancedContacts;
            }
            set
            {
                _enhancedContacts = value;
                // Every assignment recomputes the notice flag from the new list before raising the
                // change, so bindings see a list and a flag that agree.
                UpdateNoLocalContactMessageFlags();
                RaisePropertyChanged(() => EnhancedContactList);
            }
        }

        public string NoLocalContactsTitle
        {
            get
            {
                return _noLocalContactsTitle;
            }
            private set
            {
                _noLocalContactsTitle = value;
                RaisePropertyChanged(() => NoLocalContactsTitle);
            }
        }

        public string NoLocalContactsText
        {
            get
            {
                return _noLocalContactsMessage;
            }
            private set
            {
                _noLocalContactsMessage = value;
                RaisePropertyChanged(() => NoLocalContactsText);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Both commands are created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public IMvxCommand ReloadDataCommand => _reloadDataCommand ?? (_reloadDataCommand = new MvxAsyncCommand(LoadNetworkContacts));
        public IMvxCommand<NetworkContact> OnItemClickCommand => _onItemClickCommand ?? (_onItemClickCommand = new MvxAsyncCommand<NetworkContact>(ExecuteOnItemClick));

        #endregion

        #region Methods

        /// <summary>
        /// The overlay loader is hidden in a finally block, so it is cleared even if the lookup
        /// throws.
        /// </summary>
        async Task LoadNetworkContacts()
        {
            LoadingManager.ShowOverlayLoader(Text.Get(TranslationKeyLoadingContacts, TextType.Default));
            try
            {
                var contacts = await NetworkContactService.FindLocalContacts(string.Empty);
                // Only reached when the lookup succeeds; if it throws, the previous list stays
                // displayed and the loader is still hidden.
                UpdateContactsList(contacts);
            }
            finally
            {
                LoadingManager.HideOverlayLoader();
            }
        }

        void UpdateContactsList(List<NetworkContact> contactsList)
        {
            _contacts = contactsList;
            LoadEnhancedContacts();
        }

        async Task ExecuteOnItemClick(NetworkContact networkContact)
        {
            // A null item is ignored: nothing is stored, published or sent, and the screen stays
            // open.
            if (networkContact != null)
            {
                // Storing is awaited before the message is published and the screen closed, so the
                // selection is already in storage when listeners react.
                await TemporaryDataService.StoreSelection(StorageKeyContactSelection, networkContact);
                // If no messenger resolves, the null-conditional skips publishing and the
                // remaining steps still run.
                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new NetworkContactSelectedMessage(this, networkContact));
                // Joins to "inboxselectcontact.contact.select.click.local".
                var analyticsKey = string.Join(".", AnalyticsComponentName, analyticsControlTypeContact, analyticsTechnicalFunctionalityNameSelect, analyticsActionType, analyticsValueLocal);
                AnalyticsService.Send(analyticsKey);
                await MvxNavigationService.Close(this);
            }
        }

        void UpdateNoLocalContactMessageFlags()
        {
            var localContacts = _enhancedContacts.Where(c => c.IsLocal);
            // True when the list holds no local contact, which includes an empty list.
            ShowNoLocalContactsMessage = localContacts.Count() < 1;
        }

        void LoadEnhancedContacts()
        {
            // Both flags start false and are set by the passes below; the list keeps the service's
            // order, so "first" below means first in that order.
            List<EnhancedNetworkContact> enhancedContactList = new List<EnhancedNetworkContact>();

            foreach (NetworkContact contact in _contacts)
            {
                enhancedContactList.Add(new EnhancedNetworkContact
                {
                    Identifier = contact.Identifier,
                    Name = contact.Name,
                    Insertion = contact.Insertion,
                    Surname = contact.Surname,
                    IsLocal = contact.IsLocal,
                    Function = contact.Function,
                    LocalColorHexCode = contact.LocalColorHexCode,
                    FirstSuggestion = false,
                    FirstWithInitial = false
                });
            }

            // Example: local A, remote B, remote C gives B FirstSuggestion; with no remote contact
            // nothing is flagged.
            var firstNonLocalContact = enhancedContactList.Where(c => !c.IsLocal).FirstOrDefault();
            if (firstNonLocalContact != null)
            {
                // The index is looked up by Identifier, so if two contacts share an Identifier,
                // the earlier of them is the one flagged.
                var indexOfFirstNonLocalContact = enhancedContactList.FindIndex(c => c.Identifier == firstNonLocalContact.Identifier);
                enhancedContactList[indexOfFirstNonLocalContact].FirstSuggestion = true;
            }

            // Maps each NameInitial to the index of the first contact having it; the ContainsKey
            // check keeps later contacts with the same initial from replacing that index.
            Dictionary<string, int> firstOccurancesOfInitials = new Dictionary<string, int>();
            foreach (EnhancedNetworkContact contact in enhancedContactList)
            {
                if (!firstOccurancesOfInitials.ContainsKey(contact.NameInitial))
                {
                    firstOccurancesOfInitials.Add(contact.NameInitial, enhancedContactList.FindIndex(c => c.Identifier == contact.Identifier));
                }
            }

            foreach (var kvp in firstOccurancesOfInitials)
            {
                // Example: if NameInitial gives A, A, B for indexes 0, 1 and 2, then indexes 0 and
                // 2 get FirstWithInitial.
                enhancedContactList[kvp.Value].FirstWithInitial = true;
            }

            // Assigned through the property so the notice flag and the change notification update
            // together.
            EnhancedContactList = enhancedContactList;
        }

        #endregion
    }
}
