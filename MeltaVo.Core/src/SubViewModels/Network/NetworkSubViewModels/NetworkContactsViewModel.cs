/*
 * Drives a contact list screen that shows local contacts when the search text is empty and service
 * search results otherwise. It turns each result into display rows with separator flags, and
 * exposes commands to reload, open and delete a contact. Prepare sets the empty-state flags and
 * loads translations. ViewCreated subscribes to messenger messages for added contacts, deleted
 * contacts and language changes, and ViewDestroy unsubscribes from them. Search edits and contact
 * messages start refreshes on background threads, and each refresh takes a generation number so
 * that only the most recently started one may replace the list. An applied result is rebuilt into
 * EnhancedContactList, which recomputes the empty-state flags and may send a search analytics
 * event.
 */
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using MeltaVo.Core.Base.MvxMessages.Network;
using MeltaVo.Core.Code.Common.Services;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MeltaVo.Core.SubViewModels.Network.NetworkSubViewModels
{
    public class NetworkContactsViewModel : BaseSubViewModel
    {
        #region Analytics

        // Control type
        private const string AnalyticsControlTypeButton   = "button";
        /// <summary>
        /// The control, action and functionality constants are joined with "." after
        /// AnalyticsComponentName to build event keys. For example, a delete builds
        /// "networkcontacts.itemcell.deletecontact.contextaction".
        /// </summary>
        private const string AnalyticsControlTypeItemCell = "itemcell";
        private const string AnalyticsControlTypeSearchBar = "searchbar";

        // Actions
        private const string AnalyticsActionTypeClick         = "click";
        private const string AnalyticsActionTypeSearch        = "search";
        private const string AnalyticsActionTypeContextAction = "contextaction";

        // Functionality
        private const string AnalyticsFunctionalityDelete        = "deletecontact";
        private const string AnalyticsFunctionalityViewContact   = "viewcontact";
        private const string AnalyticsFunctionalitySearchContact = "searchcontact";

        // View contact
        private const string ViewContactLocal  = "local";
        private const string ViewContactRemote = "remote";

        // Translation keys
        private const string TranslationKeyLoadingContacts            = "network.contacts.loadingcontacts";
        private const string TranslationKeySearchHint                 = "network.contacts.search.hint";
        private const string TranslationKeySuggestions                = "network.contacts.indicator.suggestions";
        private const string TranslationKeyNoLocalContactsTitle       = "network.contacts.nolocalcontacts.messagetitle";
        private const string TranslationKeyNoLocalContacts            = "network.contacts.nolocalcontacts.message";
        private const string TranslationKeyNoLocalContactsFound       = "network.contacts.nolocalcontactsfound.message";

        // Application translations component key
        public const string AnalyticsComponentName = "networkcontacts";

        /// <summary>
        /// Returns the same constant that forms the first segment of every analytics key built in
        /// this class.
        /// </summary>
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        #endregion Analytics

        #region Services

        /// <summary>
        /// Filled by MvvmCross property injection. It must be set before any refresh or delete,
        /// because those calls dereference it without a null check.
        /// </summary>
        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        #endregion Services

        #region View model variables

        /// <summary>
        /// The three commands are created on first access of their properties and then reused.
        /// </summary>
        private IMvxCommand _reloadDataCommand;
        private IMvxAsyncCommand<NetworkContact> _onItemClickCommand;
        private IMvxCommand<NetworkContact> _itemDeleteCommand;

        /// <summary>
        /// Starts empty, so the first refresh takes the local-contacts branch and search analytics
        /// stay silent.
        /// </summary>
        private string _searchText = string.Empty;
        /// <summary>
        /// _contacts keeps the raw list from the last applied refresh. _enhancedContacts keeps the
        /// rows built from it that are bound to the view.
        /// </summary>
        private List<NetworkContact> _contacts = new List<NetworkContact>();
        private List<EnhancedNetworkContact> _enhancedContacts = new List<EnhancedNetworkContact>();

        private string _searchHint = string.Empty;
        private string _suggestionsIndicator = string.Empty;
        private string _noLocalContactsTitle = string.Empty;
        private string _noLocalContactsText = string.Empty;
        private string _noLocalContactsFoundText = string.Empty;
        /// <summary>
        /// The initial values are placeholders. Prepare recomputes the two message flags, and the
        /// first SearchText assignment sets the indicator flag.
        /// </summary>
        private bool _showAlphabetIndicators = true;
        private bool _showNoLocalContactsMessage = false;
        private bool _showNoLocalCountactsFoundMessage = false;

        // When this subviewmodel is used in two different screens it can send the same analytic event twice because
        // both will be visible for a very small amount of time. Normally that won't be an issue, but when testing with
        // a bot the below mechanic will help to improve coverage.
        private bool _sendDataChangedAnalytics = true;

        /// <summary>
        /// Stops a repeated ViewCreated from adding a second pair of contact subscriptions. It is
        /// cleared in UnsubscribeForExternalNetworkContactUpdates.
        /// </summary>
        private bool _subscribedToMessage = false;
        private MvxSubscriptionToken _contactDeletedSubscriptionToken;
        private MvxSubscriptionToken _contactAddedSubscriptionToken;

        private MvxSubscriptionToken _languageChangeSubscriptionToken;

        /// <summary>
        /// The lock serialises ApplyIfCurrent. The counter is raised with Interlocked.Increment
        /// once per refresh, outside the lock.
        /// </summary>
        private readonly object _refreshLock = new object();
        private int _refreshGeneration;

        #endregion View model variables

        #region View model life cycle

        /// <summary>
        /// Runs on the empty initial list with empty search text, so the no-local-contacts message
        /// starts visible until data is applied.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            UpdateNoLocalContactMessageFlags();

            LoadTranslations();
        }

        /// <summary>
        /// Subscriptions are tied to the view's lifetime. They are made here and released in
        /// ViewDestroy.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            SubscribeForExternalNetworkContactUpdates();

            SubscribeForLanguageChanges();
        }

        /// <summary>
        /// Clearing the subscriptions lets a later ViewCreated subscribe again instead of being
        /// skipped by the _subscribedToMessage guard.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            UnsubscribeForExternalNetworkContactUpdates();
            UnsubscribeForLanguageChanges();
        }

        /// <summary>
        /// If the messenger resolves to null, both tokens stay null but the flag is still set.
        /// Unsubscribe later skips the null tokens.
        /// </summary>
        private void SubscribeForExternalNetworkContactUpdates()
        {
            if (_subscribedToMessage == false)
            {
                var messenger = DependencyUtils.Resolve<IMvxMessenger>();

                _contactAddedSubscriptionToken = messenger?.Subscribe<NetworkContactAddedMessage>(OnNetworkContactAdded);
                _contactDeletedSubscriptionToken = messenger?.Subscribe<NetworkContactDeletedMessage>(OnNetworkContactDeleted);

                _subscribedToMessage = true;
            }
        }

        /// <summary>
        /// Resolves the messenger again rather than keeping the one used to subscribe.
        /// </summary>
        private void UnsubscribeForExternalNetworkContactUpdates()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();

            Unsubscribe<NetworkContactAddedMessage>(messenger, _contactAddedSubscriptionToken);
            Unsubscribe<NetworkContactDeletedMessage>(messenger, _contactDeletedSubscriptionToken);

            _subscribedToMessage = false;
        }

        /// <summary>
        /// Analytics for search results are sent only while the sub view model is visible. Hiding
        /// it mutes them until it becomes visible again.
        /// </summary>
        protected override void ExecuteOnVisibilityChangedCommand(bool visible)
        {
            if (visible)
            {
                _sendDataChangedAnalytics = true;
            }
            else
            {
                _sendDataChangedAnalytics = false;
            }

            base.ExecuteOnVisibilityChangedCommand(visible);
        }

        /// <summary>
        /// Subscribe to the language changes and handle the new translations afterwards
        /// </summary>
        private void SubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();

            // A null messenger leaves the token null, which Unsubscribe treats as nothing to
            // release.
            _languageChangeSubscriptionToken = messenger?.Subscribe<MvxLanguageChangedMessage>(OnLanguageChanged);
        }

        /// <summary>
        /// Unsubscribe for the language changes message
        /// </summary>
        private void UnsubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();

            Unsubscribe<MvxLanguageChangedMessage>(messenger, _languageChangeSubscriptionToken);
        }

        /// <summary>
        /// Unsubscribe for a message
        /// </summary>
        /// <typeparam name="T">The message type we are unsubscribing for</typeparam>
        /// <param name="messenger">The messenger object</param>
        /// <param name="token">The token of the subscription</param>
        private void Unsubscribe<T>(IMvxMessenger messenger, MvxSubscriptionToken token) where T : MvxMessage
        {
            // Needs both a messenger and a token. After unsubscribing, the token is also disposed,
            // and the field still holds the disposed instance.
            if (messenger != null && token != null)
            {
                messenger.Unsubscribe<T>(token);
                token.Dispose();
            }
        }

        /// <summary>
        /// The message payload is not used. The whole list is reloaded on a pool thread and the
        /// handler returns without waiting for it.
        /// </summary>
        private void OnNetworkContactAdded(NetworkContactAddedMessage update)
        {
            Task.Run(async () =>
            {
                await RefreshNetworkContactList();
            });
        }

        /// <summary>
        /// Handles deletes the same way as adds by reloading the full list. This includes deletes
        /// published by ExecuteItemDeleteCommand in this class.
        /// </summary>
        private void OnNetworkContactDeleted(NetworkContactDeletedMessage update)
        {
            Task.Run(async () =>
            {
                await RefreshNetworkContactList();
            });
        }

        /// <summary>
        /// Reloads only the bound strings. The overlay text is looked up fresh on each reload, so
        /// it needs no update here.
        /// </summary>
        private void OnLanguageChanged(MvxLanguageChangedMessage languageChange)
        {
            LoadTranslations();

        }

        /// <summary>
        /// Load the translations
        /// </summary>
        private void LoadTranslations()
        {
            // Each setter raises its own property change, so bound labels update one at a time as
            // the strings load.
            SearchHint = Text.Get(TranslationKeySearchHint, Code.Common.Services.Text.TextType.Default);
            SuggestionsIndicator = Text.Get(TranslationKeySuggestions, Code.Common.Services.Text.TextType.Default);
            NoLocalContactsText = Text.Get(TranslationKeyNoLocalContacts, Code.Common.Services.Text.TextType.Default);
            NoLocalContactsFoundText = Text.Get(TranslationKeyNoLocalContactsFound, Code.Common.Services.Text.TextType.Default);
            NoLocalContactsTitle = Text.Get(TranslationKeyNoLocalContactsTitle, Code.Common.Services.Text.TextType.Default);
        }

        #endregion View model life cycle

        #region View model properties

        public IMvxCommand ReloadDataCommand
        {
            get
            {
                // Wraps the refresh in the loading overlay. Search and message refreshes call
                // RefreshNetworkContactList directly and show no overlay.
                return _reloadDataCommand ?? (_reloadDataCommand = new MvxAsyncCommand(LoadNetworkContacts));
            }
        }

        public IMvxAsyncCommand<NetworkContact> OnItemClickCommand
        {
            get
            {
                return _onItemClickCommand
                    ?? (_onItemClickCommand = new MvxAsyncCommand<NetworkContact>(ExecuteItemClickCommand));
            }
        }

        /// <summary>
        /// Exposed as IMvxCommand&lt;NetworkContact&gt; but backed by an async command, so
        /// executing it through this type does not give the caller a task to await.
        /// </summary>
        public IMvxCommand<NetworkContact> ItemDeleteCommand
        {
            get
            {
                return _itemDeleteCommand
                    ?? (_itemDeleteCommand = new MvxAsyncCommand<NetworkContact>(ExecuteItemDeleteCommand));
            }
        }

        /// <summary>
        /// Shown when the search is empty and the built rows hold no local contact. It is set only
        /// by UpdateNoLocalContactMessageFlags.
        /// </summary>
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

        /// <summary>
        /// Shown when search text is present and no built row is local. It is set only by
        /// UpdateNoLocalContactMessageFlags.
        /// </summary>
        public bool ShowNoLocalContactsFoundMessage
        {
            get
            {
                return _showNoLocalCountactsFoundMessage;
            }
            private set
            {
                _showNoLocalCountactsFoundMessage = value;
                RaisePropertyChanged(() => ShowNoLocalContactsFoundMessage);
            }
        }

        public string SearchHint
        {
            get
            {
                return _searchHint;
            }
            private set
            {
                _searchHint = value;
                RaisePropertyChanged(() => SearchHint);
            }
        }

        public string SuggestionsIndicator
        {
            get
            {
                return _suggestionsIndicator;
            }
            private set
            {
                _suggestionsIndicator = value;
                RaisePropertyChanged(() => SuggestionsIndicator);
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                // Alphabet separators show only while no search is active. For example, "" gives
                // true and "an" gives false.
                ShowAlphabeticalIndicators = string.IsNullOrEmpty(value);
                RaisePropertyChanged(() => SearchText);
                // Each keystroke starts a refresh on a background thread without waiting for it.
                // Refreshes may finish out of order, but only the most recently started one
                // updates the list shown.
                Task.Run(async () => await RefreshNetworkContactList());
            }
        }

        public bool ShowAlphabeticalIndicators
        {
            get
            {
                return _showAlphabetIndicators;
            }
            private set
            {
                _showAlphabetIndicators = value;
                RaisePropertyChanged(() => ShowAlphabeticalIndicators);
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
                return _noLocalContactsText;
            }
            private set
            {
                _noLocalContactsText = value;
                RaisePropertyChanged(() => NoLocalContactsText);
            }
        }

        public string NoLocalContactsFoundText
        {
            get
            {
                return _noLocalContactsFoundText;
            }
            private set
            {
                _noLocalContactsFoundText = value;
                RaisePropertyChanged(() => NoLocalContactsFoundText);
            }
        }

        /// <summary>
        /// The setter recomputes both empty-state flags before raising the list change, so the
        /// bound messages match the new rows.
        /// </summary>
        public List<EnhancedNetworkContact> EnhancedContactList
        {
            get
            {
                return _enhancedContacts;
            }
            set
            {
                _enhancedContacts = value;
                UpdateNoLocalContactMessageFlags();
                RaisePropertyChanged(() => EnhancedContactList);
            }
        }

        #endregion View model properties

        #region Class specifc functionality

        /// <summary>
        /// With empty search and only remote rows, it gives ShowNoLocalContactsMessage true and the
        /// found message false. With search "jo" and no local rows, it gives the found message true
        /// and the other false.
        /// </summary>
        private void UpdateNoLocalContactMessageFlags()
        {
            bool showMessage = false;
            bool showSearchMessage = false;

            // Reads the field, not the argument of any caller, so the field must already hold the
            // new rows when this runs.
            var onlyLocalContacts = _enhancedContacts.Where(c => c.IsLocal);

            if (string.IsNullOrEmpty(SearchText))
            {
                showMessage = onlyLocalContacts.Count() < 1;
                showSearchMessage = false;
            }
            else
            {
                showSearchMessage = onlyLocalContacts.Count() < 1;
            }

            ShowNoLocalContactsMessage = showMessage;
            ShowNoLocalContactsFoundMessage = showSearchMessage;
        }

        /// <summary>
        /// Loads the enhanced contact list
        /// </summary>
        /// <param name="sendGoogleAnalytics">Should google analytics events be send?</param>
        private void LoadEnhancedContacts(bool sendGoogleAnalytics = false)
        {
            // Takes a local reference so the loop works on the list assigned by UpdateContactsList
            // even if the field is replaced meanwhile.
            var contacts = _contacts;

            List<EnhancedNetworkContact> enhancedContacts = new List<EnhancedNetworkContact>();
            foreach (var contact in contacts)
            {
                // Every row starts with all separator flags false. The passes below set the flags
                // that apply, relying on the list order from the service.
                enhancedContacts.Add(new EnhancedNetworkContact()
                {
                    Identifier = contact.Identifier,
                    Name = contact.Name,
                    Insertion = contact.Insertion,
                    Surname = contact.Surname,
                    IsLocal = contact.IsLocal,
                    Function = contact.Function,
                    LocalColorHexCode = contact.LocalColorHexCode,
                    FirstSuggestion = false,
                    LastSuggestion = false,
                    FirstLocalContact = false,
                    LastLocalContact = false,
                    FirstWithInitial = false
                });
            }

            // Determine suggestions separator
            var firstNonLocalContact = enhancedContacts.Where(c => c.IsLocal == false).FirstOrDefault();
            // Marks the first non-local row found in list order. The lookup goes by Identifier, so
            // rows with the same identifier resolve to the first of them.
            if (firstNonLocalContact != null)
            {
                var firstNonLocalIndex = enhancedContacts.FindIndex(c => c.Identifier == firstNonLocalContact.Identifier);
                enhancedContacts[firstNonLocalIndex].FirstSuggestion = true;
            }

            // Determine alphabetical separators
            Dictionary<string, int> headerMapping = new Dictionary<string, int>();
            // Maps each NameInitial to the index of the first row that has it. For example, Anna,
            // Bert and Bob give A→0 and B→1, and those two rows get FirstWithInitial.
            foreach (var contact in enhancedContacts)
            {
                if (headerMapping.ContainsKey(contact.NameInitial) == false)
                {
                    headerMapping.Add(contact.NameInitial, enhancedContacts.FindIndex(c => c.Identifier == contact.Identifier));
                }
            }

            foreach(var header in headerMapping)
            {
                enhancedContacts[header.Value].FirstWithInitial = true;
            }

            // Determine local contact separators
            if (enhancedContacts.Count() > 0)
            {
                // The first and last local rows in list order get their flags. A single local
                // contact gets both FirstLocalContact and LastLocalContact.
                var localContacts = enhancedContacts.Where(c => c.IsLocal).ToList();
                if (localContacts.Count() > 0)
                {
                    var firstLocalIndex = enhancedContacts.FindIndex(c => c.Identifier == localContacts[0].Identifier);
                    enhancedContacts[firstLocalIndex].FirstLocalContact = true;
                    var lastLocalIndex = enhancedContacts.FindIndex(c => c.Identifier == localContacts[localContacts.Count() - 1].Identifier);
                    enhancedContacts[lastLocalIndex].LastLocalContact = true;
                }
            }

            // Set last suggestion indicator
            if (enhancedContacts.Count() > 0)
            {
                // Only the final row can get LastSuggestion, and only when it is remote. For
                // example, [local, remote, remote] flags the third row, while [remote, local]
                // flags none.
                var lastContact = enhancedContacts[enhancedContacts.Count() - 1];
                lastContact.LastSuggestion = !lastContact.IsLocal;
            }

            // The list is never null at this point, so the parameter alone decides whether the
            // search event is sent.
            if (sendGoogleAnalytics && enhancedContacts != null)
            {
                SendSearchResultToAnalytics(enhancedContacts);
            }

            // Assigning through the property recomputes the empty-state flags and notifies the
            // view.
            EnhancedContactList = enhancedContacts;
        }

        /// <summary>
        /// Send the amount of characters typed in the search and the amount and state of search results
        /// </summary>
        /// <param name="newSearchResult">The new search result list</param>
        private void SendSearchResultToAnalytics(List<EnhancedNetworkContact> newSearchResult)
        {
            // Besides the visibility gate, empty search text ends the method early, so loads of
            // local contacts send no event.
            if (_sendDataChangedAnalytics)
            {
                var searchTextLength = _searchText?.Length ?? 0;

                if (searchTextLength < 1)
                {
                    return;
                }

                // Falls back to "results_none" when the list is empty. Otherwise the state depends
                // on which of local and remote rows are present.
                string resultState = "results_none";

                if (newSearchResult != null && newSearchResult.Any())
                {
                    var localResultsFound = newSearchResult.FindAll(c => c.IsLocal).Any();
                    var distantResultsFound = newSearchResult.FindAll(c => c.IsLocal == false).Any();

                    if (localResultsFound && distantResultsFound)
                    {
                        resultState = "results_local_remote";
                    }
                    else if (localResultsFound)
                    {
                        resultState = "results_local";
                    }
                    else if (distantResultsFound)
                    {
                        resultState = "results_remote";
                    }
                }

                // For example, search "ann" with both local and remote rows gives the label
                // "3_results_local_remote".
                var label = searchTextLength.ToString() + "_" + resultState;
                var searchLabel = String.Join(".", AnalyticsComponentName, AnalyticsControlTypeSearchBar, AnalyticsFunctionalitySearchContact, AnalyticsActionTypeSearch);
                // Sent under "networkcontacts.searchbar.searchcontact.search" with the label
                // passed as an override.
                AnalyticsService.Send(searchLabel, new AnalyticsOverrideDictionary()
                    {
                        { "override.label", label }
                    });
            }
        }

        #endregion Class specifc functionality

        #region Async data loading

        /// <summary>
        /// Load new data on pull to refresh
        /// </summary>
        private async Task LoadNetworkContacts()
        {
            // The overlay is hidden in a finally block, so it is cleared even if the refresh throws.
            LoadingManager.ShowOverlayLoader(Text.Get(TranslationKeyLoadingContacts, Code.Common.Services.Text.TextType.Default));
            try
            {
                // Completes when RefreshNetworkContactList completes. In the search branch that
                // depends on when FindContacts finishes its own returned task.
                await RefreshNetworkContactList();
            }
            finally
            {
                LoadingManager.HideOverlayLoader();
            }
        }

        /// <summary>
        /// Refreshes the network contact list with the local contacts or the search results
        /// </summary>
        /// <returns>Await empty task</returns>
        private async Task RefreshNetworkContactList()
        {
            // Each refresh takes the next number. For example, typing "a" then "an" starts
            // generations 1 and 2. If 1's results arrive after 2 started, ApplyIfCurrent finds 1 ≠
            // 2 and drops them.
            var generation = Interlocked.Increment(ref _refreshGeneration);

            // Empty search text loads all local contacts directly. Any other text goes to the
            // service search, whose results come back through ApplyIfCurrent.
            if (string.IsNullOrEmpty(SearchText))
            {
                // The empty-text branch reads SearchText once here. The search branch below passes
                // the _searchText field read at call time.
                var localNetworkContacts = await NetworkContactService.FindLocalContacts(string.Empty);
                await ApplyIfCurrent(generation, localNetworkContacts);
            }
            else
            {
                // Results arrive in ApplyIfCurrent and errors in
                // HandleErrorServiceResponse. This method does not get the list back itself.
                await NetworkContactService.FindContacts(_searchText, result => ApplyIfCurrent(generation, result), HandleErrorServiceResponse);
            }
        }

        /// <summary>
        /// Matches the callback shape that FindContacts expects. The work is synchronous under the
        /// lock, so two results are never applied at the same time and a completed task is
        /// returned.
        /// </summary>
        private Task ApplyIfCurrent(int generation, List<NetworkContact> contactsList)
        {
            lock (_refreshLock)
            {
                if (generation == Volatile.Read(ref _refreshGeneration))
                {
                    UpdateContactsList(contactsList);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Updates the contacts list on screen
        /// </summary>
        /// <param name="contactsList">The updated contact list</param>
        private void UpdateContactsList(List<NetworkContact> contactsList)
        {
            // Replaces the raw list and rebuilds the rows with analytics enabled.
            // LoadEnhancedContacts still sends nothing when the search text is empty or the view
            // is hidden.
            _contacts = contactsList;
            LoadEnhancedContacts(true);
        }

        #endregion Async data loading

        #region View interaction

        /// <summary>
        /// A null item does nothing. Otherwise the click is logged with a local or remote label
        /// before navigating.
        /// </summary>
        private async Task ExecuteItemClickCommand(NetworkContact item)
        {
            if (item != null)
            {
                var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeItemCell, AnalyticsFunctionalityViewContact, AnalyticsActionTypeClick);

                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary()
                {
                    { "override.label", item.IsLocal ? ViewContactLocal : ViewContactRemote }
                });

                // The profile view model receives the contact as a JSON string, serialised by the
                // registered MvvmCross JSON converter.
                string navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(item);
                await MvxNavigationService.Navigate<NetworkContactProfileViewModel, string>(navigationObject);
            }
        }

        /// <summary>
        /// Deletes the contact, logs the event, then publishes NetworkContactDeletedMessage. Any
        /// exception from these steps is logged, and the steps after the failing one are skipped.
        /// </summary>
        private async Task ExecuteItemDeleteCommand(NetworkContact item)
        {
            if (item != null)
            {
                try
                {
                    await NetworkContactService.DeleteLocalContact(item);
                    var analyticsKey = String.Join(".", AnalyticsComponentName, AnalyticsControlTypeItemCell, AnalyticsFunctionalityDelete, AnalyticsActionTypeContextAction);
                    AnalyticsService.Send(analyticsKey);

                    // Subscribers to this message, including this instance's
                    // OnNetworkContactDeleted while subscribed, reload their lists. This instance
                    // does not remove the row itself.
                    DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new NetworkContactDeletedMessage(this, item));
                }
                catch(Exception ex)
                {
                    LogTrace.TaggedTrace(nameof(NetworkContactsViewModel), "Failed to delete local contact", ex);
                }
            }
        }

        #endregion View interaction

    }
}
