/*
 * Shows a network contact's profile. Prepare(string) deserializes the contact passed in by
 * navigation, the reload command fetches its NetworkProfile through NetworkContactService, and the
 * other commands act on that profile: save or unsave it locally, message, call, email, or open
 * LinkedIn. The NetworkContact and NetworkProfile setters both recompute the name-dependent titles
 * and the past-experience flag, so these stay correct whichever value arrives last. Translated
 * labels are loaded in Prepare and reloaded on language changes while the view exists. Every
 * button sends an analytics key of the form component.button.functionality.click, and save or
 * unsave results are broadcast over the messenger.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxMessages.Network;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Inbox;
using Xamarin.Essentials;

namespace MeltaVo.Core.ViewModels.Network
{
    [AllowedUserRole(UserRole.Employee)]
    public class NetworkContactProfileViewModel : BaseViewModel, IMvxViewModel<string>
    {
        /// <summary>
        /// First segment of every analytics key built here, e.g.
        /// networkcontactprofile.button.call.click.
        /// </summary>
        public const string AnalyticsComponentName = "networkcontactprofile";

        private const string AnalyticsControlTypeButton = "button";

        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityMessage = "message";
        private const string AnalyticsFunctionalityCall = "call";
        private const string AnalyticsFunctionalityEmail = "email";
        private const string AnalyticsFunctionalitySaveContact = "savecontact";
        private const string AnalyticsFunctionalityUnsaveContact = "unsavecontact";
        private const string AnalyticsFunctionalityViewLinkedin = "viewlinkedin";

        /// <summary>
        /// Passed in place of the contact's name to the expect/offer titles while NetworkContact is
        /// still null.
        /// </summary>
        private const string DefaultContactName = "Contact";

        #region Translation keys

        private const string TranslationKeyMessageContactLabelText = "network.contact.profile.message";
        private const string TranslationKeyPhoneContactLabelText = "network.contact.profile.call";
        private const string TranslationKeyEmailContactLabelText = "network.contact.profile.email";

        private const string TranslationKeyDisciplinesTitle = "network.contact.profile.disciplines";
        private const string TranslationKeyExpectFromNetworkTitle = "network.contact.profile.expectfromnetwork";
        private const string TranslationKeyOfferToNetworkTitle = "network.contact.profile.offertonetwork";
        private const string TranslationKeyWorkExperienceTitle = "network.contact.profile.workexperience";
        private const string TranslationKeyWorkExperienceCurrentText = "network.contact.profile.workexperience.current";
        private const string TranslationKeyWorkExperiencePastText = "network.contact.profile.workexperience.past";
        /// <summary>
        /// Looked up with the single-argument Text.Get when the contact is the signed-in user.
        /// </summary>
        private const string TranslationKeyCantMessageSelf = "network.contact.profile.cantmessageself.text";

        #endregion

        #region Fields

        private string _messageContactLabel = string.Empty;
        private string _phoneContactLabel = string.Empty;
        private string _emailContactLabel = string.Empty;

        private string _disciplinesTitle = string.Empty;
        private string _expectFromNetworkTitle = string.Empty;
        private string _offerToNetworkTitle = string.Empty;
        private string _workExperienceTitle = string.Empty;
        private string _workExperienceCurrentText = string.Empty;
        private string _workExperiencePastText = string.Empty;

        /// <summary>
        /// Stays true until a NetworkProfile is assigned; that profile's IsSelf then decides it.
        /// </summary>
        private bool _isCurrentUserProfile = true;
        /// <summary>
        /// True only until the first LoadPastWorkExperienceVisibility call, which sets it to false
        /// unless a loaded profile lists past work experience.
        /// </summary>
        private bool _showPastWorkExperiences = true;

        private NetworkContact _networkContact;
        private NetworkProfile _networkProfile;
        /// <summary>
        /// Read by ScreenTitle and written only in the NetworkContact setter, from FullName.
        /// </summary>
        private string _screenTitle;

        /// <summary>
        /// These four flags start false and are written only through their public setters, e.g. by
        /// SetVisibilityValues.
        /// </summary>
        private bool _showPreferences;
        private bool _showExpectFromNetwork;
        private bool _showOfferToNetwork;
        private bool _ShowDisciplineNetwork;

        #endregion

        #region Commands

        private IMvxCommand _reloadNetworkContactProfileCommand;
        private IMvxCommand _updateLocalContactCommand;
        private IMvxAsyncCommand _sendMessageCommand;
        private IMvxCommand _callContactCommand;
        private IMvxCommand _sendEmailCommand;
        private IMvxCommand _showLinkedInCommand;

        #endregion

        #region Services

        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        #endregion

        #region Message subscription tokens

        /// <summary>
        /// Kept in a field because the MvvmCross messenger's default subscription lasts only while
        /// its token is referenced. The field is also needed to unsubscribe in ViewDestroy.
        /// </summary>
        private MvxSubscriptionToken _languageChangeSubscriptionToken;

        #endregion

        /// <summary>
        /// Raised with null event args after a new profile is assigned and after a successful save
        /// or unsave.
        /// </summary>
        public event EventHandler OnProfileUpdated;

        public override string ScreenTitle => _screenTitle;


        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Translations load while NetworkContact may still be null. The personal titles can
        /// therefore first use DefaultContactName and are replaced when the contact is set.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            LoadTranslations();
            LoadPastWorkExperienceVisibility();
        }

        /// <summary>
        /// The contact arrives as a JSON string. A null string, or JSON that deserializes to null,
        /// leaves NetworkContact unchanged, so its setter only runs with a real contact.
        /// </summary>
        public void Prepare(string serializedNavigationInfo)
        {
            if (serializedNavigationInfo != null)
            {
                var jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();

                NetworkContact contact = jsonConverter.DeserializeObject<NetworkContact>(serializedNavigationInfo);

                if (contact != null)
                {
                    NetworkContact = contact;
                }
            }
        }

        /// <summary>
        /// The subscription starts with the view and is undone in ViewDestroy, so language updates
        /// reach only a live screen.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            SubscribeForLanguageChanges();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            UnsubscribeForLanguageChanges();
        }

        #region Subscriptions

        private void SubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();

            // If no messenger resolves, the token stays null and the later Unsubscribe does
            // nothing.
            this._languageChangeSubscriptionToken = messenger?.Subscribe<MvxLanguageChangedMessage>(this.OnLanguageChanged);
        }

        private void UnsubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();

            Unsubscribe<MvxLanguageChangedMessage>(messenger, _languageChangeSubscriptionToken);
        }

        /// <summary>
        /// Unsubscribes and disposes the token only when both the messenger and the token exist.
        /// Calling it before subscribing, or with no messenger, is a no-op.
        /// </summary>
        private void Unsubscribe<T>(IMvxMessenger messenger, MvxSubscriptionToken token) where T : MvxMessage
        {
            if (messenger != null && token != null)
            {
                messenger.Unsubscribe<T>(token);
                token.Dispose();
            }
        }

        #endregion

        #region Message handlers

        private void OnLanguageChanged(MvxLanguageChangedMessage languageChange)
        {
            LoadTranslations();
        }

        #endregion

        #region Translatable text properties

        /// <summary>
        /// Fills every fixed label and finishes with the name-dependent titles, so a language
        /// change refreshes both kinds.
        /// </summary>
        private void LoadTranslations()
        {
            MessageContactLabelText = Text.Get(TranslationKeyMessageContactLabelText,
                TextType.Default);
            PhoneContactLabelText = Text.Get(TranslationKeyPhoneContactLabelText, TextType.Default);
            EmailContactLabelText = Text.Get(TranslationKeyEmailContactLabelText, TextType.Default);

            DisciplinesTitle = Text.Get(TranslationKeyDisciplinesTitle, TextType.Default);
            WorkExperienceTitleText = Text.Get(TranslationKeyWorkExperienceTitle, TextType.Default);
            WorkExperienceCurrentText = Text.Get(TranslationKeyWorkExperienceCurrentText,
                TextType.Default);
            WorkExperiencePastText =
                Text.Get(TranslationKeyWorkExperiencePastText, TextType.Default);

            LoadTranslatedPersonalTexts();
        }

        /// <summary>
        /// The titles are formatted with the contact's Name, not FullName. With no contact,
        /// DefaultContactName is passed instead.
        /// </summary>
        private void LoadTranslatedPersonalTexts()
        {
            ExpectFromNetworkTitle = Text.Get(TranslationKeyExpectFromNetworkTitle, TextType.Default,
                NetworkContact != null ? NetworkContact.Name : DefaultContactName);
            OfferToNetworkTitle = Text.Get(TranslationKeyOfferToNetworkTitle, TextType.Default,
                NetworkContact != null ? NetworkContact.Name : DefaultContactName);

        }

        /// <summary>
        /// True only when a profile is loaded and its WorkExperiencePast has at least one entry. A
        /// null profile, a null list or an empty list all give false.
        /// </summary>
        private void LoadPastWorkExperienceVisibility()
        {
            bool showPast = false;

            if (NetworkProfile != null && NetworkProfile.WorkExperiencePast != null &&
                NetworkProfile.WorkExperiencePast.Count > 0)
            {
                showPast = true;
            }

            ShowPastWorkExperiences = showPast;
        }


        #endregion

        #region Bindable properties

        /// <summary>
        /// The text properties have private setters that raise change notifications, so bound views
        /// refresh when translations reload.
        /// </summary>
        public string MessageContactLabelText
        {
            get { return _messageContactLabel; }
            private set
            {
                _messageContactLabel = value;
                RaisePropertyChanged(() => MessageContactLabelText);
            }
        }

        public string PhoneContactLabelText
        {
            get { return _phoneContactLabel; }
            private set
            {
                _phoneContactLabel = value;
                RaisePropertyChanged(() => PhoneContactLabelText);
            }
        }

        public string EmailContactLabelText
        {
            get { return _emailContactLabel; }
            private set
            {
                _emailContactLabel = value;
                RaisePropertyChanged(() => EmailContactLabelText);
            }
        }

        public string DisciplinesTitle
        {
            get { return _disciplinesTitle; }
            private set
            {
                _disciplinesTitle = value;
                RaisePropertyChanged(() => DisciplinesTitle);
            }
        }

        public string ExpectFromNetworkTitle
        {
            get { return _expectFromNetworkTitle; }
            private set
            {
                _expectFromNetworkTitle = value;
                RaisePropertyChanged(() => ExpectFromNetworkTitle);
            }
        }

        public string OfferToNetworkTitle
        {
            get { return _offerToNetworkTitle; }
            private set
            {
                _offerToNetworkTitle = value;
                RaisePropertyChanged(() => OfferToNetworkTitle);
            }
        }

        public string WorkExperienceTitleText
        {
            get { return _workExperienceTitle; }
            private set
            {
                _workExperienceTitle = value;
                RaisePropertyChanged(() => WorkExperienceTitleText);
            }
        }

        public string WorkExperienceCurrentText
        {
            get { return _workExperienceCurrentText; }
            private set
            {
                _workExperienceCurrentText = value;
                RaisePropertyChanged(() => WorkExperienceCurrentText);
            }
        }

        public string WorkExperiencePastText
        {
            get { return _workExperiencePastText; }
            private set
            {
                _workExperiencePastText = value;
                RaisePropertyChanged(() => WorkExperiencePastText);
            }
        }

        /// <summary>
        /// The value must be non-null, because FullName is read after the titles and the
        /// past-experience flag are recomputed.
        /// </summary>
        public NetworkContact NetworkContact
        {
            get { return _networkContact; }
            set
            {
                _networkContact = value;
                RaisePropertyChanged(() => NetworkContact);

                LoadTranslatedPersonalTexts();
                LoadPastWorkExperienceVisibility();

                _screenTitle = _networkContact.FullName;
            }
        }

        /// <summary>
        /// Requires a non-null profile, since IsSelf is read first. The setter then refreshes
        /// dependent state and finally raises OnProfileUpdated.
        /// </summary>
        public NetworkProfile NetworkProfile
        {
            get { return _networkProfile; }
            set
            {
                _networkProfile = value;
                IsCurrentUserProfile = _networkProfile.IsSelf;
                RaisePropertyChanged(() => NetworkProfile);

                LoadTranslatedPersonalTexts();
                LoadPastWorkExperienceVisibility();

                OnProfileUpdated?.Invoke(this, null);
            }
        }

        public bool ShowPastWorkExperiences
        {
            get { return _showPastWorkExperiences; }
            private set
            {
                _showPastWorkExperiences = value;
                RaisePropertyChanged(() => ShowPastWorkExperiences);
            }
        }

        /// <summary>
        /// The Show* flags raise notifications by string name, so renaming a property means
        /// updating its string too.
        /// </summary>
        public bool ShowPreferences
        {
            get { return _showPreferences; }
            set
            {
                _showPreferences = value;
                RaisePropertyChanged("ShowPreferences");
            }
        }

        public bool ShowDisciplineNetwork
        {
            get { return _ShowDisciplineNetwork; }
            set
            {
                _ShowDisciplineNetwork = value;
                RaisePropertyChanged("ShowDisciplineNetwork");
            }
        }

        public bool ShowExpectFromNetwork
        {
            get { return _showExpectFromNetwork; }
            set
            {
                _showExpectFromNetwork = value;
                RaisePropertyChanged("ShowExpectFromNetwork");
            }
        }

        public bool ShowOfferToNetwork
        {
            get { return _showOfferToNetwork; }
            set
            {
                _showOfferToNetwork = value;
                RaisePropertyChanged("ShowOfferToNetwork");
            }
        }

        public bool IsCurrentUserProfile
        {
            get { return _isCurrentUserProfile; }
            private set
            {
                _isCurrentUserProfile = value;
                RaisePropertyChanged(() => IsCurrentUserProfile);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Commands are created on first access and cached, so bindings always get the same
        /// instance. Reload and save/unsave are async commands typed as IMvxCommand.
        /// </summary>
        public IMvxCommand ReloadNetworkContactProfileCommand
        {
            get
            {
                return _reloadNetworkContactProfileCommand ??
                       (_reloadNetworkContactProfileCommand =
                           new MvxAsyncCommand(ExecuteReloadNetworkContactProfileCommand));
            }
        }
       

        public IMvxCommand UpdateLocalContactCommand
        {
            get
            {
                return _updateLocalContactCommand ??
                (_updateLocalContactCommand =
                    new MvxAsyncCommand(ExecuteUpdateLocalContactCommand));
            }
        }

        public IMvxAsyncCommand SendMessageCommand
        {
            get
            {
                return _sendMessageCommand ?? (_sendMessageCommand = new MvxAsyncCommand(ExecuteSendMessageCommand));
            }
        }

        public IMvxCommand CallContactCommand
        {
            get { return _callContactCommand ?? (_callContactCommand = new MvxCommand(ExecuteCallContactCommand)); }
        }

        public IMvxCommand SendEmailCommand
        {
            get { return _sendEmailCommand ?? (_sendEmailCommand = new MvxCommand(ExecuteSendEmailCommand)); }
        }

        public IMvxCommand ShowLinkedInCommand
        {
            get
            {
                return _showLinkedInCommand ??
                       (_showLinkedInCommand = new MvxCommand(ExecuteShowLinkedInCommand));
            }
        }

        #endregion

        /// <summary>
        /// Toggles whether the profile is saved as a local contact. A local profile is deleted and
        /// any other is added; on success the matching added or deleted message is published and
        /// IsLocal flips. For example, a profile with IsLocal true sends
        /// networkcontactprofile.button.unsavecontact.click and ends with IsLocal false.
        /// </summary>
        public async Task ExecuteUpdateLocalContactCommand()
        {
            // Starts true, so with no profile loaded nothing is saved, yet the success steps below
            // still run.
            var succeeded = true;

            if (NetworkProfile != null)
            {
                if (NetworkProfile.IsLocal)
                {
                    try
                    {
                        await NetworkContactService.DeleteLocalContact(NetworkProfile);

                        var analyticsKey = string.Join(".",
                            AnalyticsComponentName,
                            AnalyticsControlTypeButton,
                            AnalyticsFunctionalityUnsaveContact,
                            AnalyticsActionType);
                        AnalyticsService.Send(analyticsKey);

                        // The added and deleted messages carry NetworkContact, while the update
                        // message below carries NetworkProfile.
                        DependencyUtils.Resolve<IMvxMessenger>()?.Publish(
                            new NetworkContactDeletedMessage(this, NetworkContact));
                    }
                    catch (Exception e)
                    {
                        LogTrace.TaggedTrace(nameof(NetworkContactProfileViewModel), "Failed to delete local contact", e);
                        succeeded = false;
                    }
                }
                else
                {
                    try
                    {
                        await NetworkContactService.AddLocalContact(NetworkProfile);
                        
                        var analyticsKey = string.Join(".",
                            AnalyticsComponentName,
                            AnalyticsControlTypeButton,
                            AnalyticsFunctionalitySaveContact,
                            AnalyticsActionType);
                        AnalyticsService.Send(analyticsKey);
                        
                        DependencyUtils.Resolve<IMvxMessenger>()?.Publish(
                            new NetworkContactAddedMessage(this, NetworkContact));
                    }
                    catch (Exception e)
                    {
                        LogTrace.TaggedTrace(nameof(NetworkContactProfileViewModel), "Failed to save local contact", e);
                        succeeded = false;
                    }
                }

                // IsLocal flips only after the service call succeeds, so a failed call leaves the
                // saved state unchanged.
                if (succeeded)
                {
                    NetworkProfile.IsLocal = !NetworkProfile.IsLocal;
                }
            }

            // On success the profile change is announced to bindings, to OnProfileUpdated and to
            // messenger subscribers. On failure only a short general error is shown.
            if (succeeded)
            {
                await RaisePropertyChanged(() => NetworkProfile);
                OnProfileUpdated?.Invoke(this, null);

                NetworkContactUpdateMessage message = new NetworkContactUpdateMessage(this, NetworkProfile);

                DependencyUtils.Resolve<IMvxMessenger>()
                               ?.Publish(message);
            }
            else
            {
                AppInteraction.PopTextShort(TranslatedGeneralErrorMessage);
            }
            
        }
        /// <summary>
        /// Copies visibility states from the loaded profile, which must be set. The three section
        /// flags are refreshed only while preferences are shown; otherwise they keep their earlier
        /// values.
        /// </summary>
        public void SetVisibilityValues()
        {
            ShowPreferences = NetworkProfile.GetShowPreferenceState;
            if (ShowPreferences)
            {
                ShowDisciplineNetwork = NetworkProfile.GetShowDisciplineNetworkState;
                ShowOfferToNetwork = NetworkProfile.GetShowOfferToNetworkState;
                ShowExpectFromNetwork = NetworkProfile.GetShowExpectFromNetworkState;
            }
        }

        #region Command executions

        /// <summary>
        /// Does nothing without a contact. Otherwise it shows the overlay loader, which each of the
        /// two callbacks hides again.
        /// </summary>
        private async Task ExecuteReloadNetworkContactProfileCommand()
        {
            if (NetworkContact != null)
            {
                LoadingManager.ShowOverlayLoader();
                await NetworkContactService.GetProfileData(GetProfileSuccess, OnServiceError,
                    NetworkContact.Identifier);
            }
        }

        /// <summary>
        /// Assigning the profile runs its setter's refreshes before the loader is hidden.
        /// </summary>
        private Task GetProfileSuccess(ProfileData profiledata)
        {
            NetworkProfile = profiledata.Profile;
            LoadingManager.HideOverlayLoader();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Hides the loader first, then passes the status to HandleErrorServiceResponse.
        /// </summary>
        private async Task OnServiceError(ServiceStatus status)
        {
            LoadingManager.HideOverlayLoader();

            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Analytics is sent before the self check, so a tap on the user's own profile is still
        /// counted. That case only shows a toast; otherwise it navigates to
        /// InboxSendMessageViewModel with the contact's Identifier and FullName.
        /// </summary>
        private async Task ExecuteSendMessageCommand()
        {
            if (NetworkContact != null)
            {
                var analyticsKey = string.Join(".",
                        AnalyticsComponentName,
                        AnalyticsControlTypeButton,
                        AnalyticsFunctionalityMessage,
                        AnalyticsActionType);
                
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                {
                    {"override.label", CreateAnalyticsContactOptionsLabel()}
                });
                
                if (NetworkContact.IsSelf)
                {
                    AppInteraction.PopTextShort(Text.Get(TranslationKeyCantMessageSelf));
                }
                else
                {
                    var parameters = new InboxSendMessageNavParams
                    {
                        AccountIdentifier = NetworkContact.Identifier,
                        Name = NetworkContact.FullName
                    };

                    await MvxNavigationService.Navigate<InboxSendMessageViewModel, InboxSendMessageNavParams>(parameters);
                }
            }
        }

        /// <summary>
        /// Sends analytics, then hands the profile's Mobile, which is null when no profile is
        /// loaded, to PhoneUtils.
        /// </summary>
        private void ExecuteCallContactCommand()
        {
            var analyticsKey = string.Join(".",
                AnalyticsComponentName,
                AnalyticsControlTypeButton,
                AnalyticsFunctionalityCall,
                AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
            {
                {"override.label", CreateAnalyticsContactOptionsLabel()}
            });
            Code.Common.Utils.PhoneUtils.MakePhoneCall(NetworkProfile?.Mobile);
        }

        /// <summary>
        /// Declared async void to fit MvxCommand's synchronous action. Nothing awaits it, so
        /// failures from Email.ComposeAsync are caught and logged here.
        /// </summary>
        private async void ExecuteSendEmailCommand()
        {
            var analyticsKey = string.Join(".",
                AnalyticsComponentName,
                AnalyticsControlTypeButton,
                AnalyticsFunctionalityEmail,
                AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
            {
                {"override.label", CreateAnalyticsContactOptionsLabel()}
            });
            // The recipient list holds the profile's Email, or a single null when no profile is
            // loaded.
            var message = new EmailMessage
            {
                To = new System.Collections.Generic.List<string> {NetworkProfile?.Email}
            };

            try
            {
                await Email.ComposeAsync(message);
            }
            catch (Exception e)
            {
                LogTrace.TaggedTrace(nameof(NetworkContactProfileViewModel), "Failed to compose email", e);
            }
        }

        /// <summary>
        /// Builds the label from the contact channels present: "app", then "_email" and "_phone"
        /// when non-empty. A profile with both gives app_email_phone, one with only Mobile gives
        /// app_phone, and no profile gives app.
        /// </summary>
        private string CreateAnalyticsContactOptionsLabel()
        {
            var label = "app";
            
            if (NetworkProfile != null)
            {
                label += !string.IsNullOrEmpty(NetworkProfile.Email) ? "_email" : string.Empty;
                label += !string.IsNullOrEmpty(NetworkProfile.Mobile) ? "_phone" : string.Empty;
            }

            return label;
        }

        private void ExecuteShowLinkedInCommand()
        {
            var analyticsKey = string.Join(".",
                AnalyticsComponentName,
                AnalyticsControlTypeButton,
                AnalyticsFunctionalityViewLinkedin,
                AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);
            ShowWebPage("https://www." + NetworkProfile?.LinkedIn);
        }

        #endregion
    }
}
