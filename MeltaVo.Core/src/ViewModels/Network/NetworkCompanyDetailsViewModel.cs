/*
 * Shows one company's contacts, grouped into people working there now and people who worked there
 * before, and lets the user open or save each contact. Prepare(string) takes the company from JSON
 * and sets the screen title to its name. ExecuteReloadCompanyNetworkCommand fetches the company
 * network, and setting CompanyNetwork rebuilds CompanyContacts through UpdateContacts. Messenger
 * subscriptions run from ViewCreated to ViewDestroy: a language change reloads the translated
 * texts, and a contact update message syncs one contact's IsLocal flag. Saving or unsaving a
 * contact calls the contact service, publishes an added or deleted message, flips IsLocal in
 * memory and rebuilds the categories.
 */
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MeltaVo.Core.Base.MvxMessages.Network;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.ViewModels.Network
{
    /// <summary>
    /// The viewmodel fetches all the data of a Company. It's network, it's contact etc.
    /// </summary>
    [AllowedUserRole(UserRole.Employee)]
    public class NetworkCompanyDetailsViewModel : BaseViewModel, IMvxViewModel<string>
    {
        #region Analytics

        public const string AnalyticsComponentName = "networkcompanydetails";

        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityViewContact = "viewcontact";
        private const string AnalyticsFunctionalitySaveContact = "savecontact";
        private const string AnalyticsFunctionalityUnsaveContact = "unsavecontact";
        private const string AnalyticsLabelRemote = "remote";
        private const string AnalyticsLabelLocal = "local";
        #endregion

        /// <summary>
        /// Category names are translated when UpdateContacts builds the categories, which is why a
        /// language change has to rebuild them through LoadTranslations.
        /// </summary>
        private const string TranslationKeyCategoryCurrentWorking = "network.company.currentworking.message";
        private const string TranslationKeyCategoryWorkedInPast = "network.company.pastworking.message";
        private const string TranslationKeyContentTitle = "network.company.content.title.message";

        string _screenTitle;

        #region Services
        /// <summary>
        /// Filled in by MvvmCross property injection; it loads the company network and adds or
        /// deletes locally saved contacts.
        /// </summary>
        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }
        #endregion

        public override string ScreenTitle
        {
            get
            {
                return _screenTitle;
            }
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        #region Lifecycle

        /// <summary>
        /// Runs translation loading before any network is loaded, so ContentTitleText is set and
        /// CompanyContacts starts as an empty list.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
        }

        /// <summary>
        /// Null input, or JSON that deserializes to null, leaves Company unset, so the screen title
        /// stays null and a reload request does nothing.
        /// </summary>
        public void Prepare(string serializedNavigationInfo)
        {
            if (serializedNavigationInfo != null)
            {
                var data = DependencyUtils.Resolve<IMvxJsonConverter>().DeserializeObject<Company>(serializedNavigationInfo);
                if (data != null)
                {
                    Company = data;
                }
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            SubscribeForLanguageChanges();
            SubscribeForExternalContactUpdates();

        }

        /// <summary>
        /// The base teardown runs first, then both subscriptions are released in reverse order of
        /// creation.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            UnsubscribeForExternalContactUpdates();
            UnsubscribeForLanguageChanges();
        }
        #endregion

        #region Messaging

        /// <summary>
        /// Does nothing unless both the messenger and the token are present; the token is disposed
        /// after unsubscribing.
        /// </summary>
        private void Unsubscribe<T>(IMvxMessenger messenger, MvxSubscriptionToken token) where T : MvxMessage
        {
            if (messenger != null && token != null)
            {
                messenger.Unsubscribe<T>(token);
                token.Dispose();
            }
        }
        MvxSubscriptionToken _languageChangeSubscriptionToken;
        private void SubscribeForLanguageChanges()
        {
            IMvxMessenger messenger = DependencyUtils.Resolve<IMvxMessenger>();
            _languageChangeSubscriptionToken =
                messenger?.Subscribe<MvxLanguageChangedMessage>(OnLanguageChanged);
        }

        private void UnsubscribeForLanguageChanges()
        {
            IMvxMessenger messenger = DependencyUtils.Resolve<IMvxMessenger>();
            Unsubscribe<MvxLanguageChangedMessage>(messenger, _languageChangeSubscriptionToken);
        }

        MvxSubscriptionToken _networkContactUpdateSubscriptionToken;
        /// <summary>
        /// The null check keeps repeated ViewCreated calls from adding a second subscription while
        /// the first is still active.
        /// </summary>
        private void SubscribeForExternalContactUpdates()
        {
            if (_networkContactUpdateSubscriptionToken == null)
            {
                _networkContactUpdateSubscriptionToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<NetworkContactUpdateMessage>(OnReceivedNetworkContactUpdateMessag);
            }
        }

        private void UnsubscribeForExternalContactUpdates()
        {
            IMvxMessenger messenger = DependencyUtils.Resolve<IMvxMessenger>();
            Unsubscribe<NetworkContactUpdateMessage>(messenger, _networkContactUpdateSubscriptionToken);
            // Clearing the token lets a later ViewCreated subscribe again.
            _networkContactUpdateSubscriptionToken = null;
        }

        private void OnLanguageChanged(MvxLanguageChangedMessage languageChange)
        {
            LoadTranslations();
        }
        /// <summary>
        /// Stops at the first contact whose Identifier matches the profile in the message, in
        /// either category, copies its IsLocal flag and rebuilds the categories so bound views
        /// refresh; later matches are left unchanged.
        /// </summary>
        private void OnReceivedNetworkContactUpdateMessag(NetworkContactUpdateMessage message)
        {   
            if (CompanyContacts != null && message != null && message.NetworkProfile != null)
            {
                foreach(var category in CompanyContacts)
                {
                    foreach(var contact in category.Items)
                    {
                        if (contact.Identifier == message.NetworkProfile.Identifier)
                        {
                            contact.IsLocal = message.NetworkProfile.IsLocal;
                            UpdateContacts();
                            return;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Called from Prepare and on every language change; it also rebuilds the categories so
        /// their translated names follow the new language.
        /// </summary>
        private void LoadTranslations()
        {
            ContentTitleText = Text.Get(TranslationKeyContentTitle, TextType.Default);
            UpdateContacts();
        }

        private string _contentTitleText = string.Empty;
        public string ContentTitleText
        {
            get{ return _contentTitleText; }
            set
            {
                _contentTitleText = value;
                RaisePropertyChanged(() => ContentTitleText);
            }
        }
        private Company _company;
        /// <summary>
        /// Private, but it still raises property-changed; the setter reads Name at once, so it is
        /// only assigned a non-null company.
        /// </summary>
        private Company Company
        {
            get
            {
                return _company;
            }
            set
            {
                _company = value;
                RaisePropertyChanged(() => Company);
                _screenTitle = _company.Name;
            }
        }

        private CompanyNetwork _companyNetwork;
        /// <summary>
        /// Assigning it rebuilds CompanyContacts at once, so the success callback only needs to set
        /// this property.
        /// </summary>
        private CompanyNetwork CompanyNetwork
        {
            get
            {
                return _companyNetwork;
            }
            set
            {
                _companyNetwork = value;
                RaisePropertyChanged(() => CompanyNetwork);
                UpdateContacts();
            }
        }

        private List<NetworkContactCategory> _companyContacts = new List<NetworkContactCategory>();
        public List<NetworkContactCategory> CompanyContacts
        {
            get
            {
                return _companyContacts;
            }
            set
            {
                _companyContacts = value;
                RaisePropertyChanged(() => CompanyContacts);
            }
        }

        #region Commands

        private MvxCommand _reloadCompanyNetworkCommand;

        private MvxCommand<NetworkContact> _onItemClickCommand;

        private MvxCommand<NetworkContact> _updateLocalContactCommand;

        public IMvxCommand OnItemClickCommand
        {
            get
            {
                return _onItemClickCommand
                    ?? (_onItemClickCommand = new MvxCommand<NetworkContact>(OnItemClick));
            }
        }


        public IMvxCommand UpdateLocalContactCommand
        {
            get
            {
                return _updateLocalContactCommand
                    ?? (_updateLocalContactCommand = new MvxCommand<NetworkContact>(async (contact) => await ExecuteUpdateLocalContactCommand(contact)));
            }
        }

        public IMvxCommand ReloadCompanyNetworkCommand
        {
            get
            {
                return _reloadCompanyNetworkCommand
                    ?? (_reloadCompanyNetworkCommand = new MvxCommand(async () => await ExecuteReloadCompanyNetworkCommand()));
            }
        }

        #endregion

        /// <summary>
        /// Always assigns a new list instead of editing the old one, so the CompanyContacts setter
        /// raises property-changed. Without a loaded network the list is empty; with one it holds
        /// exactly two categories, current first and past second.
        /// </summary>
        private void UpdateContacts()
        {
            var categories = new List<NetworkContactCategory>();

            if (_companyNetwork != null)
            {
                categories.Add(new NetworkContactCategory
                {
                    Name = Text.Get(TranslationKeyCategoryCurrentWorking, TextType.Default),
                    Items = _companyNetwork.CurrentWorkingContacts
                });
                categories.Add(new NetworkContactCategory
                {
                    Name = Text.Get(TranslationKeyCategoryWorkedInPast, TextType.Default),
                    Items = _companyNetwork.PastWorkingContacts
                });
            }

            CompanyContacts = categories;
        }

        /// <summary>
        /// Only runs when a company is set. The overlay loader shown here is hidden by both the
        /// success and the error callback, so the service must call one of them for the loader to
        /// close.
        /// </summary>
        public async Task ExecuteReloadCompanyNetworkCommand()
        {
            if(Company != null)
            {
                LoadingManager.ShowOverlayLoader();
                await NetworkContactService.GetCompanyNetwork(Company.CompanyIdentifier, GetCompanyNetworkSuccess,
                    OnServiceError);
            }
        }

        /// <summary>
        /// Completes synchronously; the returned task exists only to fit the service's callback
        /// signature.
        /// </summary>
        private Task GetCompanyNetworkSuccess(CompanyNetwork networkdata)
        {
            LoadingManager.HideOverlayLoader();
            CompanyNetwork = networkdata;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Care this is a static world.
        /// </summary>
        /// <param name="networkData"></param>
        /// <returns></returns>
        public static string BuildAnalyticsAmountsLabel(CompanyNetwork networkData)
        {
            // build label with number of contacts being displayed
            long currentWorking = 0;
            // A null network or a null list counts as zero contacts.
            long workingHasBeenWorking = 0;
            if (networkData != null)
            {
                if (networkData.CurrentWorkingContacts != null)
                {
                    currentWorking = networkData.CurrentWorkingContacts.Count();
                }

                if (networkData.PastWorkingContacts != null)
                {
                    workingHasBeenWorking = networkData.PastWorkingContacts.Count();
                }
            }

            return BuildAnalyticsAmountsLabel(currentWorking, workingHasBeenWorking);
        }
        /// <summary>
        /// Care this is a static world.
        /// </summary>
        /// <param name="currentWorking"></param>
        /// <param name="workingHasBeenWorking"></param>
        /// <returns></returns>
        public static string BuildAnalyticsAmountsLabel(long currentWorking, long workingHasBeenWorking)
        {
            // For example, 3 current and 5 past contacts give current_3_past_5.
            string currentInfoKey = "current_" + currentWorking.ToString();
            string pastInfoKey = "past_" + workingHasBeenWorking.ToString();

            return currentInfoKey + "_" + pastInfoKey;
        }
        /// <summary>
        /// The loader is hidden before error handling runs, so any error UI it shows is not covered
        /// by the overlay.
        /// </summary>
        private async Task OnServiceError(ServiceStatus status)
        {
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Sends a view-contact event whose last segment says whether the contact is saved locally,
        /// for example networkcompanydetails.item.viewcontact.click.local, then passes the contact
        /// as a JSON string to the profile screen.
        /// </summary>
        private async void OnItemClick(NetworkContact item)
        {
            if (item != null)
            {
                string analyticsKey = string.Empty;
                if (item.IsLocal)
                {
                    analyticsKey = string.Join(".", new string[] { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityViewContact, AnalyticsActionType, AnalyticsLabelLocal });
                }
                else
                {
                    analyticsKey = string.Join(".", new string[] { AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityViewContact, AnalyticsActionType, AnalyticsLabelRemote });
                }
                AnalyticsService.Send(analyticsKey);
                

                var navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(item);
                

                await MvxNavigationService.Navigate<NetworkContactProfileViewModel, string>(navigationObject);
            }
        }

        /// <summary>
        /// Toggles whether a contact is saved locally: a local contact is deleted, any other is
        /// added. Analytics and the added or deleted message are sent only after the service call
        /// returns without throwing. On success IsLocal is inverted and the categories rebuilt; on
        /// failure the error is logged and a short general error message is shown. For example, a
        /// contact with IsLocal true is deleted, sends
        /// networkcompanydetails.button.unsavecontact.click and ends with IsLocal false.
        /// </summary>
        public async Task ExecuteUpdateLocalContactCommand(NetworkContact item)
        {
            bool succeeded = true;
            if (item != null)
            {
                if (item.IsLocal)
                {
                    try
                    {
                        await NetworkContactService.DeleteLocalContact(item);
                        string analyticsKey = string.Join(".", new string[] { AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityUnsaveContact, AnalyticsActionType });
                        AnalyticsService.Send(analyticsKey);

                        // Other screens that hold the same contact can react to this message; the
                        // in-memory IsLocal flip happens only after it is published.
                        DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new NetworkContactDeletedMessage(this, item));
                    }
                    catch (Exception ex)
                    {
                        LogTrace.TaggedTrace(nameof(NetworkCompanyDetailsViewModel), "Failed to delete local contact", ex);
                        succeeded = false;
                    }
                }
                else
                {
                    try
                    {
                        await NetworkContactService.AddLocalContact(item);
                        string analyticsKey = string.Join(".", new string[] { AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalitySaveContact, AnalyticsActionType });
                        AnalyticsService.Send(analyticsKey);

                        DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new NetworkContactAddedMessage(this, item));
                    }
                    catch (Exception ex)
                    {
                        LogTrace.TaggedTrace(nameof(NetworkCompanyDetailsViewModel), "Failed to save contact", ex);
                        succeeded = false;
                    }
                }
                if (succeeded)
                {
                    // updates the isLocal flag in memory, to avoid reload from service
                    item.IsLocal = !item.IsLocal;
                }

            }
            // A null item leaves succeeded true, so the categories are still rebuilt and no error
            // is shown.
            if (succeeded)
            {
                UpdateContacts();
            }
            else
            {
                AppInteraction.PopTextShort(TranslatedGeneralErrorMessage);
            }
        }
    }

    /// <summary>
    /// One titled group of contacts as shown on the company screen; UpdateContacts creates the
    /// groups and OnReceivedNetworkContactUpdateMessag edits the contacts in them.
    /// </summary>
    public class NetworkContactCategory
    {
        private string name;
        public string Name
        {
            get
            {
                // The getter appends the item count, so a name of Current with 4 items reads
                // Current (4). With null Items the formatted null is empty, giving Current (), and
                // the stored name itself is never changed.
                return name + string.Format(" ({0})", Items?.Count);
            }
            set
            {
                name = value;
            }
        }

        public List<NetworkContact> Items { get; set; }
    }
}
