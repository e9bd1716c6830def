/*
 * Shows and edits the signed-in user's own network profile. It loads the profile from
 * NetworkContactService, or takes a ProfileData handed back by an edit screen, and exposes
 * translated labels plus commands for the views. The edit commands subscribe to selection messages
 * and then navigate to the lookup selection screen with a JSON string. The user's choices come
 * back as a messenger message or, on first load, from TemporaryDataService, and are written onto
 * the profile with HasPendingChanges set. Saving goes through NetworkContactService with success
 * and error callbacks that close the loader. ViewDestroy detaches every profile handler and
 * messenger subscription.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.ContactNetwork;
using MeltaVo.Core.ViewModels.Network;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.SubViewModels.Network.NetworkSubViewModels
{
    /// <summary>
    /// Shared state is the ProfileData and NetworkProfile pair plus the pending-changes and
    /// first-load flags, which the load, selection and save paths all read and write.
    /// </summary>
    public class NetworkProfileViewModel : BaseSubViewModel
    {
        /// <summary>
        /// First segment of every analytics key built here; GetAnalyticsComponentName returns it
        /// too.
        /// </summary>
        public const string AnalyticsComponentName = "networkprofile";

        /// <summary>
        /// Keys are joined with dots as component.control.functionality.action. For example, the
        /// discipline edit sends "networkprofile.button.changediscipline.click".
        /// </summary>
        private const string AnalyticsControlType    = "button";
        private const string AnalyticsActionType     = "click";
        private const string AnalyticsFunctionalityChangeDiscipline      = "changediscipline";
        private const string AnalyticsFunctionalityChangeExpectFromNetwork = "changeexpectfromnetwork";
        private const string AnalyticsFunctionalityChangeOfferToNetwork = "changeofferTonetwork";
        /// <summary>
        /// Sent by both the save-success path and the service-error path; the error path adds the
        /// status as an override label.
        /// </summary>
        private const string AnalyticsFunctionalityPublishProfile = "publishprofile";
        private const string AnalyticsFunctionalityViewCompleteProfile  = "viewcompleteprofile";

        // local translation keys
        private const string TranslationKeyProfileContentTitle = "network.profile.content.title";
        /// <summary>
        /// All keys except the save-success message are resolved in LoadTranslations.
        /// </summary>
        private const string TranslationKeyProfileContentSubtitle = "network.profile.content.subtitle";
        private const string TranslationKeyDisciplinesTitle = "network.profile.title.disciplines";
        private const string TranslationKeyExpectFromNetworkTitle = "network.profile.title.expectfromnetwork";
        private const string TranslationKeyOfferToNetworkTitle = "network.profile.title.offertonetwork";
        private const string TranslationKeyEdit = "actions.edit.message";
        private const string TranslationKeyMoreInfoText = "network.profile.moreinfo.label.message";
        private const string TranslationKeySave = "network.profile.save.button.message";
        /// <summary>
        /// Looked up only when a save succeeds, so it uses whatever language is active at that
        /// moment.
        /// </summary>
        private const string TranslationKeySaveSuccessMessage = "network.profile.save.success.message";
        private const string TranslationKeyViewCompleteProfileButton = "network.profile.viewcompleteprofile.button.text";

        // local variables to buffer initial texts & more
        private string _textContentTitle = string.Empty;
        /// <summary>
        /// Start empty so bound labels show blank text until Prepare runs LoadTranslations.
        /// </summary>
        private string _textContentSubtitle = string.Empty;
        private string _viewCompleteProfileButtonText = string.Empty;
        private string _disciplinesTitleText = string.Empty;
        private string _expectFromNetworkTitleText = string.Empty;
        private string _offerToNetworkTitleText = string.Empty;
        private string _editButtonText = string.Empty;
        private string _moreInfoText = string.Empty;
        private string _saveText = string.Empty;
        private bool _isLoading = false;
        /// <summary>
        /// Written only through the NameInitial setter, which the NetworkProfile setter calls.
        /// </summary>
        private string _nameInitial = string.Empty;

        /// <summary>
        /// _networkProfile is assigned from _profileData.Profile by the ProfileData setter, so both
        /// normally refer to the same profile object.
        /// </summary>
        private ProfileData _profileData;
        private NetworkProfile _networkProfile;
        /// <summary>
        /// Backing field for HasPendingChanges; it is not written directly anywhere else.
        /// </summary>
        private bool _hasPendingUpdates = false;
        /// <summary>
        /// Set on the first OnProfileLoaded and never reset, so only that first load applies a
        /// selection left in temporary storage.
        /// </summary>
        private bool _profileLoadedInitially = false;

        /// <summary>
        /// Each command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        private IMvxAsyncCommand<ProfileData> _restoreProfileDataCommand;
        private IMvxAsyncCommand _reloadProfileDataCommand;
        private IMvxAsyncCommand _saveProfileDataCommand;
        private IMvxAsyncCommand _editDisciplinesCommand;
        private IMvxAsyncCommand _editOfferToNetworkCommand;
        private IMvxAsyncCommand _editExpectFromNetworkCommand;
        private IMvxAsyncCommand _viewCompleteProfileButtonCommand;
        /// <summary>
        /// Resolved lazily by GetMvxMessenger and reused for every subscribe and unsubscribe.
        /// </summary>
        private IMvxMessenger _messenger;
        /// <summary>
        /// Non-null means the selection-message subscription is active;
        /// SubscribeForExternalLookupDataChanges checks it to avoid subscribing twice.
        /// </summary>
        private MvxSubscriptionToken _networkLookupDataSelectionToken;
        /// <summary>
        /// Kept so ViewDestroy can unsubscribe and dispose the language subscription.
        /// </summary>
        private MvxSubscriptionToken _languageChangeSubscriptionToken;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Filled by MvvmCross property injection after construction, so it is unset while the
        /// constructor runs.
        /// </summary>
        [MvvmCross.IoC.MvxInject]
        public ITemporaryDataService TemporaryDataService { get; set; }
        /// <summary>
        /// Used to fetch the profile by account identifier and to save it; both calls report back
        /// through callbacks.
        /// </summary>
        [MvvmCross.IoC.MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        /// <summary>
        /// Raised with null event args whenever NetworkProfile is assigned, a selection message is
        /// applied, or a save succeeds.
        /// </summary>
        public event EventHandler OnProfileUpdated;

        /// <summary>
        /// Translations are loaded before the language subscription exists, so a language change
        /// always reloads over texts that are already set.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
            SubscribeForLiveLanguageUpdates();
        }

        #region VM logic

        /// <summary>
        /// True after a restore, a local profile edit event or an applied selection. False after a
        /// fresh fetch starts and after a successful save.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                return _hasPendingUpdates;
            }
            private set
            {
                _hasPendingUpdates = value;
                // Raised on every assignment, even when the value does not change.
                RaisePropertyChanged(() => HasPendingChanges);
            }
        }

        /// <summary>
        /// Contains general profile data as well as network info for the owner
        /// </summary>
        public ProfileData ProfileData
        {
            get
            {
                return _profileData;
            }
            // Assigning ProfileData cascades into the NetworkProfile setter first. NetworkProfile,
            // NameInitial and OnProfileUpdated are all raised before the ProfileData change, and a
            // null ProfileData leaves NetworkProfile null.
            set
            {
                _profileData = value;
                NetworkProfile = _profileData?.Profile;
                RaisePropertyChanged(() => ProfileData);
            }
        }

        /// <summary>
        /// Network profile data for the owner
        /// </summary>
        public NetworkProfile NetworkProfile
        {
            get
            {
                return _networkProfile;
            }
            set
            {
                // The order is backing field, change notification, then NameInitial, which is null
                // when the profile is null, and finally OnProfileUpdated.
                _networkProfile = value;
                RaisePropertyChanged(() => NetworkProfile);
                NameInitial = NetworkProfile?.NameInitial;
                RaiseOnProfileUpdated();
            }
        }

        // set given loading state
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                // Set true at the start of load and save and false in their completion callbacks;
                // it mirrors the overlay loader.
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public string NameInitial
        {
            get
            {
                return _nameInitial;
            }
            set
            {
                _nameInitial = value;
                RaisePropertyChanged(() => NameInitial);
            }
        }

        /// <summary>
        /// Runs from Prepare and again on each language-change message. Every setter raises its own
        /// change, so bound labels refresh without reloading the view.
        /// </summary>
        private void LoadTranslations()
        {
            ContentTitleText = Text.Get(TranslationKeyProfileContentTitle);
            ContentSubTitleText = Text.Get(TranslationKeyProfileContentSubtitle);
            DisciplinesTitle = Text.Get(TranslationKeyDisciplinesTitle);
            ExpectFromNetworkTitle = Text.Get(TranslationKeyExpectFromNetworkTitle);
            OfferToNetworkTitle = Text.Get(TranslationKeyOfferToNetworkTitle);
            MoreInfoLabelText = Text.Get(TranslationKeyMoreInfoText);
            EditButtonText = Text.Get(TranslationKeyEdit);
            SaveButtonText = Text.Get(TranslationKeySave);
            ViewCompleteProfileButtonText = Text.Get(TranslationKeyViewCompleteProfileButton);
        }

        /// <summary>
        /// This and the other label properties have private setters, so only LoadTranslations
        /// writes them.
        /// </summary>
        public string ContentTitleText
        {
            get
            {
                return _textContentTitle;
            }
            private set
            {
                _textContentTitle = value;
                RaisePropertyChanged(() => ContentTitleText);
            }
        }

        public string ContentSubTitleText
        {
            get
            {
                return _textContentSubtitle;
            }
            private set
            {
                _textContentSubtitle = value;
                RaisePropertyChanged(() => ContentSubTitleText);
            }
        }

        public string ViewCompleteProfileButtonText
        {
            get
            {
                return _viewCompleteProfileButtonText;
            }
            private set
            {
                _viewCompleteProfileButtonText = value;
                RaisePropertyChanged(() => ViewCompleteProfileButtonText);
            }
        }

        public string DisciplinesTitle
        {
            get
            {
                return _disciplinesTitleText;
            }
            private set
            {
                _disciplinesTitleText = value;
                RaisePropertyChanged(() => DisciplinesTitle);
            }
        }

        public string ExpectFromNetworkTitle
        {
            get
            {
                return _expectFromNetworkTitleText;
            }
            private set
            {
                _expectFromNetworkTitleText = value;
                RaisePropertyChanged(() => ExpectFromNetworkTitle);
            }
        }

        public string OfferToNetworkTitle
        {
            get
            {
                return _offerToNetworkTitleText;
            }
            private set
            {
                _offerToNetworkTitleText = value;
                RaisePropertyChanged(() => OfferToNetworkTitle);
            }
        }

        public string EditButtonText
        {
            get
            {
                return _editButtonText;
            }
            private set
            {
                _editButtonText = value;
                RaisePropertyChanged(() => EditButtonText);
            }
        }

        public string MoreInfoLabelText
        {
            get
            {
                return _moreInfoText;
            }
            private set
            {
                _moreInfoText = value;
                RaisePropertyChanged(() => MoreInfoLabelText);
            }
        }

        public string SaveButtonText
        {
            get
            {
                return _saveText;
            }
            private set
            {
                _saveText = value;
                RaisePropertyChanged(() => SaveButtonText);
            }
        }

        /// <summary>
        /// Request a reload of network profile data
        /// </summary>
        public IMvxAsyncCommand ReloadProfileDataCommand
        {
            get
            {
                // Always fetches fresh data from the service and discards any restored state.
                return _reloadProfileDataCommand ?? (_reloadProfileDataCommand = new MvxAsyncCommand(() => LoadProfileData()));
            }
        }

        /// <summary>
        /// Request a restore of network profile data
        /// </summary>
        public IMvxAsyncCommand<ProfileData> RestoreProfileDataCommand
        {
            get
            {
                // A null argument behaves like a reload; otherwise the given data is shown and
                // marked as pending.
                return _restoreProfileDataCommand ?? (_restoreProfileDataCommand = new MvxAsyncCommand<ProfileData>(async (profileData) => await RestoreProfileData(profileData)));
            }
        }

        /// <summary>
        /// Request for navigation to network look up screen for discipline data
        /// </summary>
        public IMvxAsyncCommand EditDisciplinesCommand
        {
            get
            {
                // Opens the selection screen for disciplines; see
                // TransitionToNetworkLookupDataSelection.
                return _editDisciplinesCommand ?? (_editDisciplinesCommand = new MvxAsyncCommand(() => ExecuteEditDisciplinesCommand()));
            }
        }

        /// <summary>
        /// Request for navigation to network look up screen for update data
        /// </summary>
        public IMvxAsyncCommand EditOfferToNetworkCommand
        {
            get
            {
                return _editOfferToNetworkCommand ?? (_editOfferToNetworkCommand = new MvxAsyncCommand(() => ExecuteEditOfferToNetworkCommand()));
            }
        }

        /// <summary>
        /// Request for navigation to network look up screen for expect data
        /// </summary>
        public IMvxAsyncCommand EditExpectFromNetworkCommand
        {
            get
            {
                return _editExpectFromNetworkCommand ?? (_editExpectFromNetworkCommand = new MvxAsyncCommand(() => ExecuteEditExpectFromNetworkCommand()));
            }
        }

        /// <summary>
        /// Saves the profile data 
        /// </summary>
        public IMvxAsyncCommand SaveProfileDataCommand
        {
            get
            {
                // Saves the current NetworkProfile; the callbacks clear the pending flag or report
                // the error.
                return _saveProfileDataCommand ?? (_saveProfileDataCommand = new MvxAsyncCommand(() => ExecuteSaveProfileDataCommand()));
            }
        }

        /// <summary>
        /// Navigates user to Complete Profile Screen
        /// </summary>
        public IMvxAsyncCommand ViewCompleteProfileButtonCommand
        {
            get
            {
                // Opens the full profile screen for the user's own contact; it does nothing while
                // no profile is loaded.
                return _viewCompleteProfileButtonCommand ?? (_viewCompleteProfileButtonCommand = new MvxAsyncCommand(() => ExecuteViewCompleteProfileButtonCommand()));
            }
        }

        #endregion

        #region event subscriptions and handlers

        /// <summary>
        /// Resolves the messenger once and caches it. Most callers use ?. on the result, so a null
        /// messenger skips subscribing.
        /// </summary>
        private IMvxMessenger GetMvxMessenger()
        {
            if (_messenger == null)
            {
                _messenger = DependencyUtils.Resolve<IMvxMessenger>();
            }
            return _messenger;
        }

        private void SubscribeForLiveLanguageUpdates()
        {
            // The token is kept so UnsubscribeForLanguageChanges can release this subscription.
            _languageChangeSubscriptionToken = GetMvxMessenger()?.Subscribe<MvxLanguageChangedMessage>(OnLanguageChanged);
        }

        private void OnLanguageChanged(MvxLanguageChangedMessage languageChange)
        {
            LoadTranslations();
        }

        /// <summary>
        /// The token guard makes repeated edit commands and the first load share one subscription.
        /// </summary>
        private void SubscribeForExternalLookupDataChanges()
        {
            if (_networkLookupDataSelectionToken == null)
            {
                _networkLookupDataSelectionToken = GetMvxMessenger()?.Subscribe<NetworkLookupDataSelectionMessage>(OnReceiverNetworkLookupDataSelectionMessage);
            }
        }

        /// <summary>
        /// A null message is ignored. Otherwise the selection is applied and listeners are
        /// notified, and this still happens when no profile is loaded.
        /// </summary>
        private void OnReceiverNetworkLookupDataSelectionMessage(NetworkLookupDataSelectionMessage message)
        {
            if (message == null)
            {
                return;
            }
            
            ApplyProfileUpdatesFromSelection(message.NetworkLookupDataType, message.SelectedItems);
            
            RaisePropertyChanged(() => NetworkProfile);
            RaiseOnProfileUpdated();
        }

        /// <summary>
        /// Clearing the token lets a later edit command subscribe again.
        /// </summary>
        private void TeardownExternalLookupChangeSubscription()
        {
            if (_networkLookupDataSelectionToken != null)
            {
                GetMvxMessenger().Unsubscribe<NetworkLookupDataSelectionMessage>(_networkLookupDataSelectionToken);
                _networkLookupDataSelectionToken.Dispose();
                _networkLookupDataSelectionToken = null;
            }
        }

        private void UnsubscribeForLanguageChanges()
        {
            Unsubscribe<MvxLanguageChangedMessage>(GetMvxMessenger(), _languageChangeSubscriptionToken);
        }

        /// <summary>
        /// Does nothing unless both the messenger and the token exist, so calling it before
        /// subscribing is harmless.
        /// </summary>
        private void Unsubscribe<T>(IMvxMessenger messenger, MvxSubscriptionToken token)
            where T : MvxMessage
        {
            if (messenger != null && token != null)
            {
                messenger.Unsubscribe<T>(token);
                token.Dispose();
            }
        }

        #endregion

        #region VM command implementations

        /// <summary>
        /// Copies the identity fields into a NetworkContact marked IsSelf. The contact profile
        /// screen receives it as a JSON string because the navigation parameter type is string.
        /// </summary>
        private async Task ExecuteViewCompleteProfileButtonCommand()
        {
            if (NetworkProfile != null)
            {
                NetworkContact contact = new NetworkContact();
                contact.Identifier = NetworkProfile.Identifier;
                contact.Surname = NetworkProfile.Surname;
                contact.Name = NetworkProfile.Name;
                contact.Insertion = NetworkProfile.Insertion;
                contact.IsLocal = NetworkProfile.IsLocal;
                contact.Function = NetworkProfile.Function;
                contact.IsSelf = true;

                // Produces "networkprofile.button.viewcompleteprofile.click".
                string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityViewCompleteProfile, AnalyticsActionType);
                AnalyticsService.Send(analyticsKey);

                string navigationObject = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>().SerializeObject(contact);
                await MvxNavigationService.Navigate<NetworkContactProfileViewModel, string>(navigationObject);

            }
        }

        /// <summary>
        /// Each edit command sends its click key, then passes the full option list from ProfileData
        /// and the current choices from ProfileData.Profile.
        /// </summary>
        private async Task ExecuteEditDisciplinesCommand()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityChangeDiscipline, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            await TransitionToNetworkLookupDataSelection(ProfileData?.Disciplines, ProfileData?.Profile?.Disciplines, NetworkLookupDataType.Disciplines);
        }

        private async Task ExecuteEditOfferToNetworkCommand()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityChangeOfferToNetwork, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            await TransitionToNetworkLookupDataSelection(ProfileData?.OfferToNetwork, ProfileData?.Profile?.OfferToNetwork, NetworkLookupDataType.OfferToNetwork);
        }

        private async Task ExecuteEditExpectFromNetworkCommand()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityChangeExpectFromNetwork, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            await TransitionToNetworkLookupDataSelection(ProfileData?.ExpectFromNetwork, ProfileData?.Profile?.ExpectFromNetwork, NetworkLookupDataType.ExpectFromNetwork);
        }

        /// <summary>
        /// The subscription is made before navigating so that a message sent by the selection
        /// screen reaches OnReceiverNetworkLookupDataSelectionMessage.
        /// </summary>
        private async Task TransitionToNetworkLookupDataSelection(List<NetworkLookupData> lookupData, List<NetworkLookupData> selectedData, NetworkLookupDataType type)
        {

            SubscribeForExternalLookupDataChanges();

            
            // pass along data as backup in case temporary data service fails
            List<NetworkLookupData> ld = lookupData ?? new List<NetworkLookupData>();
            // Null lists become empty lists, so the selection screen always receives both lists.
            List<NetworkLookupData> sd = selectedData ?? new List<NetworkLookupData>();

            await ShowNetworkLookupDataSelectionViewModel(ld, sd, type);
        }

        private async Task ShowNetworkLookupDataSelectionViewModel(List<NetworkLookupData> lookupData, List<NetworkLookupData> selectedData, NetworkLookupDataType type)
        {
            // The options, the current choices and the category travel together, serialized to
            // JSON as the string navigation parameter.
            NetworkLookupDataNavigationInfo navigationInfo = new NetworkLookupDataNavigationInfo(lookupData, selectedData, type);
            string navigationObject = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>().SerializeObject(navigationInfo);
            await MvxNavigationService.Navigate<NetworkLookupDataSelectionViewModel, string>(navigationObject);
        }

        /// <summary>
        /// This is the entry point for RestoreProfileDataCommand; it only chooses between a fresh
        /// fetch and showing the given data.
        /// </summary>
        private async Task RestoreProfileData(ProfileData toRestore)
        {
            if (toRestore == null)
            {
                await LoadProfileData();
            }
            else
            {
                await LoadProfile(toRestore);
            }
        }

        private async Task LoadProfileData()
        {
            await LoadProfile();
        }

        /// <summary>
        /// Shows the loader and then hands off to OnProfileLoaded, or to OnServiceError on a failed
        /// fetch. Those callbacks are what hide the loader again.
        /// </summary>
        private async Task LoadProfile(ProfileData toRestore = null)
        {
            IsLoading = true;
            LoadingManager.ShowOverlayLoader();

            if (toRestore != null)
            {
                await OnProfileLoaded(toRestore);

                // come from restore in edit screens: 
                // either cancel also restores these changes - or - will perform save in near future
                HasPendingChanges = true;
            }
            else
            {
                var user = await UserService.GetRegisteredUserAsync();
                // Reset before the fetch. On the first load, a pending selection found by
                // OnProfileLoaded sets it back to true, for example when a discipline choice was
                // stored before this view returned.
                HasPendingChanges = false;
                // OnProfileLoaded receives the fetched data; failures go to OnServiceError, which
                // also hides the loader.
                await NetworkContactService.GetProfileData(OnProfileLoaded, OnServiceError, user.AccountIdentifier);
            }
        }

        /// <summary>
        /// Reads the selection the selection screen stored under its key. Null means nothing is
        /// stored. A stored null list is applied as empty, which clears that category on the
        /// profile.
        /// </summary>
        private async Task ApplyPendingProfileUpdatesFromSelectionScreen(Action onComplete = null)
        {
            NetworkLookupDataSelection pendingSelection = await TemporaryDataService.LoadSelection<NetworkLookupDataSelection>(NetworkLookupDataSelectionViewModel.SelectionStorageKey);
            if (pendingSelection != null)
            {
                ApplyProfileUpdatesFromSelection(pendingSelection.LookupType, pendingSelection.Selection ?? new List<NetworkLookupData>());
            }

            // Invoked whether or not a selection was found.
            onComplete?.Invoke();
        }

        private async Task OnProfileLoaded(ProfileData profiledata)
        {
            // Handlers come off the old profile objects before ProfileData is replaced; otherwise
            // the old objects would keep setting the pending flag and a reload would attach the
            // handlers again.
            UnsubscribeProfileUpdateHandlers();
            ProfileData = profiledata;

            // Only the first load defers finishing: a pending selection left in temporary storage
            // by the selection screen is applied first, and only then are the lookup and
            // profile-change subscriptions attached and the loader hidden. Later loads attach the
            // profile-change handlers to the new profile and hide the loader.
            if (!_profileLoadedInitially)
            {
                _profileLoadedInitially = true;

                // The pending-selection pass is awaited, so OnProfileLoaded returns after it
                // finishes. IsLoading and the overlay loader stay up until it ends, whether it
                // succeeds or fails.
                try
                {
                    await ApplyPendingProfileUpdatesFromSelectionScreen();
                }
                finally
                {
                    SubscribeForExternalLookupDataChanges();
                    SubscribeForAllLocalProfileUpdates();
                    IsLoading = false;
                    LoadingManager.HideOverlayLoader();
                }
            }
            else
            {
                SubscribeForAllLocalProfileUpdates();
                IsLoading = false;
                LoadingManager.HideOverlayLoader();
            }
        }

        /// <summary>
        /// Attaches OnProfileDataUpdate to up to three events. Because NetworkProfile is normally
        /// the same object as ProfileData.Profile, its event can receive the handler twice;
        /// UnsubscribeProfileUpdateHandlers removes it the same number of times.
        /// </summary>
        private void SubscribeForAllLocalProfileUpdates()
        {
            if (ProfileData != null)
            {
                ProfileData.OnProfileDataUpdate += OnProfileDataUpdate;
                if (ProfileData.Profile != null)
                {
                    ProfileData.Profile.OnProfileUpdate += OnProfileDataUpdate;
                }
            }

            if (NetworkProfile != null)
            {
                NetworkProfile.OnProfileUpdate += OnProfileDataUpdate;
            }
        }

        /// <summary>
        /// Receive notification on change in profile data
        /// </summary>
        private void OnProfileDataUpdate(object sender, NetworkProfileDataChangedEventArgs args)
        {
            // Any change event, whatever its args, marks the profile as having unsaved changes.
            HasPendingChanges = true;
        }

        /// <summary>
        /// Does nothing when no profile is loaded. The chosen list replaces the category's list
        /// wholesale; for example, two chosen disciplines become NetworkProfile.Disciplines with
        /// exactly those two items, and a null selection clears the category.
        /// </summary>
        private void ApplyProfileUpdatesFromSelection(NetworkLookupDataType dataType, List<NetworkLookupData> newSelection, Action onComplete = null)
        {
            if (NetworkProfile != null)
            {
                List<NetworkLookupData> next = null;
                switch (dataType)
                {
                    case NetworkLookupDataType.Disciplines:
                        next = newSelection ?? new List<NetworkLookupData>();
                        NetworkProfile.Disciplines = next;

                        RaisePropertyChanged(() => ProfileData);
                        RaisePropertyChanged(() => NetworkProfile);

                        break;

                    case NetworkLookupDataType.OfferToNetwork:
                        next = newSelection ?? new List<NetworkLookupData>();
                        NetworkProfile.OfferToNetwork = next;

                        RaisePropertyChanged(() => ProfileData);
                        RaisePropertyChanged(() => NetworkProfile);
                        break;

                    case NetworkLookupDataType.ExpectFromNetwork:
                        next = newSelection ?? new List<NetworkLookupData>();
                        NetworkProfile.ExpectFromNetwork = next;

                        RaisePropertyChanged(() => ProfileData);
                        RaisePropertyChanged(() => NetworkProfile);
                        break;

                }
                // notify changes happened
                HasPendingChanges = true;

                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Shows the loader before the service call; OnProfileSaved or OnServiceError hides it.
        /// </summary>
        private async Task ExecuteSaveProfileDataCommand()
        {
            IsLoading = true;
            LoadingManager.ShowOverlayLoader();

            await NetworkContactService.SaveProfile(NetworkProfile, OnProfileSaved, OnServiceError);
         }

        /// <summary>
        /// Runs synchronously and returns a completed task so it fits the service's async callback
        /// signature.
        /// </summary>
        private Task OnProfileSaved()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityPublishProfile, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            // Clears the pending flag before the views are notified, so bindings see the saved
            // state.
            HasPendingChanges = false;
            IsLoading = false;

            RaisePropertyChanged(() => NetworkProfile);
            RaiseOnProfileUpdated();

            LoadingManager.HideOverlayLoader();
            // The success text is looked up now rather than buffered with the other labels.
            AppInteraction.PopTextShort(Text.Get(TranslationKeySaveSuccessMessage));

            return Task.CompletedTask;
        }

        /// <summary>
        /// Both the fetch in LoadProfile and the save pass this as their error callback. It ends
        /// the loader state before handing the status to HandleErrorServiceResponse.
        /// </summary>
        private async Task OnServiceError(ServiceStatus status)
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityPublishProfile, AnalyticsActionType);
            // The status text goes in as the override label, so failures can be told apart in
            // analytics under the same key.
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary()
            {
                { "override.label", status.ToString() }
            });

            IsLoading = false;
            LoadingManager.HideOverlayLoader();

            await HandleErrorServiceResponse(status);
        }

        private void RaiseOnProfileUpdated()
        {
            // Listeners get this view model as the sender and null event args.
            OnProfileUpdated?.Invoke(this, null);
        }

        #endregion

        /// <summary>
        /// The base teardown runs first, then the profile handlers, the lookup subscription and the
        /// language subscription are released.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            UnsubscribeProfileUpdateHandlers();
            TeardownExternalLookupChangeSubscription();
            UnsubscribeForLanguageChanges();
        }

        /// <summary>
        /// Mirrors SubscribeForAllLocalProfileUpdates, so each += there has a matching -= here.
        /// Removing a handler that was never added has no effect, so calling this before any load
        /// is harmless.
        /// </summary>
        private void UnsubscribeProfileUpdateHandlers()
        {
            if (ProfileData != null)
            {
                ProfileData.OnProfileDataUpdate -= OnProfileDataUpdate;
                if (ProfileData.Profile != null)
                {
                    ProfileData.Profile.OnProfileUpdate -= OnProfileDataUpdate;
                }

            }

            if (NetworkProfile != null)
            {
                NetworkProfile.OnProfileUpdate -= OnProfileDataUpdate;
            }

        }
    }
}
