namespace MeltaVo.Core.ViewModels.Go
{
    #region Packages

    using System.Collections.Generic;
    using System.Threading.Tasks;
    using MvvmCross.Commands;
    using Code.Common.Services.Text;
    using MvvmCross.IoC;
    using Model.AppSettings;
    using Model.Go;
    using Model.GoRegistration;
    using Services;
    using Services.Rest.Responses.Go;
    using SubViewModels.GoJob.GoSettingsPopups;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using Utils;
    using GoStatus = MeltaVo.Core.Code.Go.Common.GoStatus;

    #endregion

    /// <summary>
    /// Go settings view model.
    /// </summary>
    [AllowedUserRole(UserRole.All)]
    public class GoSettingsViewModel : BaseViewModel, IMvxViewModel<GoSettingsNavigationDataInfo>
    {
        #region Fields

        /// <summary>
        /// Go settings analytics component name.
        /// </summary>
        public const string AnalyticsComponentName = "gosettings";

        /// <summary>
        /// Analytics components controls items.
        /// </summary>
        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsControlTypeSlidingAlert = "slidingalert";

        /// <summary>
        /// Analytics components desired action.
        /// </summary>
        private const string AnalyticsActionType = "click";

        /// <summary>
        /// Analytics component functionalities.
        /// </summary>
        private const string AnalyticsFunctionalityEdit = "edit";
        private const string AnalyticsFunctionalityClose = "close";
        private const string AnalyticsFunctionalityCancel = "cancel";
        private const string AnalyticsFunctionalitySend = "send";
        private const string AnalyticsFunctionalityStop = "stop";
        private const string AnalyticsFunctionalityActivate = "activate";
        private const string AnalyticsFunctionalityDeActivate = "deactivate";


        /// <summary>
        /// These stay empty until Prepare or GetGoSettingsData calls SetCorrectTexts.
        /// </summary>
        private string _textToggleGoTitle = string.Empty;
        private string _textToggleGoLabel = string.Empty;
        private string _toggleIcon = string.Empty;
        private bool _isActiveGoUser;

        private MvxSubscriptionToken _goActiveStatusChangedToken;

        private List<AllAppSettingItem> mSettingsItems = new List<AllAppSettingItem>();

        private GoSettingsData mGoSettingsData;

        #endregion

        #region Properties
        /// <summary>
        /// Gets the screen title.
        /// </summary>
        /// <value>The screen title.</value>
        public override string ScreenTitle => Text.Get("go.settings.header.title");

        /// <summary>
        /// Gets the text title.
        /// </summary>
        /// <value>The text title.</value>
        public string TextTitle => Text.Get("go.settings.title");

        /// <summary>
        /// Gets the text location title.
        /// </summary>
        /// <value>The text location title.</value>
        public string TextLocationTitle => Text.Get("go.settings.location");

        /// <summary>
        /// Gets the text other info title.
        /// </summary>
        /// <value>The text other info title.</value>
        public string TextOtherInfoTitle => Text.Get("go.settings.other.info");

        /// <summary>
        /// Gets the text stop go label.
        /// </summary>
        /// <value>The text stop go label.</value>
        public string TextStopGoLabel => Text.Get("go.settings.stop.label");

        /// <summary>
        /// Gets the text stop go title.
        /// </summary>
        /// <value>The text stop go title.</value>
        public string TextStopGoTitle => Text.Get("go.settings.stop.title");

        /// <summary>
        /// Gets the text category work profile title.
        /// </summary>
        /// <value>The text category work profile title.</value>
        public string TextCategoryWorkProfileTitle => Text.Get("go.settings.category.workprofile");

        /// <summary>
        /// Gets the text category skill title.
        /// </summary>
        /// <value>The text category skill title.</value>
        public string TextCategorySkillTitle => Text.Get("go.settings.category.skills");

        /// <summary>
        /// Gets the text category other title.
        /// </summary>
        /// <value>The text category other title.</value>
        public string TextCategoryOtherTitle => Text.Get("go.settings.category.others");

        /// <summary>
        /// Gets the text category location title.
        /// </summary>
        /// <value>The text category location title.</value>
        public string TextCategoryLocationTitle => Text.Get("go.settings.category.location");

        /// <summary>
        /// Gets the text action box title.
        /// </summary>
        /// <value>The text action box title.</value>
        public string TextActionBoxTitle => Text.Get("go.settings.actionbox.title");

        /// <summary>
        /// Gets the text action box subtitle.
        /// </summary>
        /// <value>The text action box subtitle.</value>
        public string TextActionBoxSubtitle => Text.Get("go.settings.actionbox.subtitle");

        /// <summary>
        /// Gets the text action box cancel.
        /// </summary>
        /// <value>The text action box cancel.</value>
        public string TextActionBoxCancel => Text.Get("go.settings.actionbox.cancel");

        /// <summary>
        /// Gets the text action box confirm.
        /// </summary>
        /// <value>The text action box confirm.</value>
        public string TextActionBoxConfirm => Text.Get("go.settings.actionbox.action");


        /// <summary>
        /// Gets or sets the text toggle go title.
        /// </summary>
        /// <value>The text toggle go title.</value>
        public string TextToggleGoTitle
        {
            get
            {
                return _textToggleGoTitle;
            }
            set
            {
                _textToggleGoTitle = value;
                RaisePropertyChanged(() => TextToggleGoTitle);
            }
        }

        /// <summary>
        /// Gets or sets the text toggle go label.
        /// </summary>
        /// <value>The text toggle go label.</value>
        public string TextToggleGoLabel
        {
            get
            {
                return _textToggleGoLabel;
            }
            set
            {
                _textToggleGoLabel = value;
                RaisePropertyChanged(() => TextToggleGoLabel);
            }
        }

        /// <summary>
        /// Gets or sets the toggle icon.
        /// </summary>
        /// <value>The toggle icon.</value>
        public string ToggleIcon
        {
            get
            {
                return _toggleIcon;
            }
            set
            {
                _toggleIcon = value;
                RaisePropertyChanged(() => ToggleIcon);
            }
        }

        /// <summary>
        /// Gets the analytics component name.
        /// </summary>
        /// <returns>The analytics component name.</returns>
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Gets the toggle go command.
        /// </summary>
        /// <value>The toggle go command.</value>
        public IMvxAsyncCommand ToggleGoCommand => new MvxAsyncCommand(ExecuteToggleGoCommand);

        /// <summary>
        /// Gets the stop go command.
        /// </summary>
        /// <value>The stop go command.</value>
        public IMvxAsyncCommand StopGoCommand => new MvxAsyncCommand(ExecuteStopGoCommand);

        /// <summary>
        /// Gets the edit go info command.
        /// </summary>
        /// <value>The edit go info command.</value>
        public IMvxCommand EditGoCommand => new MvxCommand(ExecuteEditGoCommand);

        /// <summary>
        /// Gets or sets the go registration service.
        /// </summary>
        /// <value>The go registration service.</value>
        [MvxInject]
        public IGoRegistrationService GoRegistrationService { get; set; }

        /// <summary>
        /// Gets or sets the settings items.
        /// </summary>
        /// <value>The settings items.</value>
        public List<AllAppSettingItem> SettingsItems
        {
            get
            {
                return mSettingsItems;
            }
            private set
            {
                mSettingsItems = value;
                RaisePropertyChanged(() => SettingsItems);
            }
        }

        /// <summary>
        /// Gets or sets the go settings data.
        /// </summary>
        /// <value>The go settings data.</value>
        public GoSettingsData GoSettingsData
        {
            get
            {
                return mGoSettingsData;
            }
            set
            {
                mGoSettingsData = value;
                RaisePropertyChanged(() => GoSettingsData);
            }
        }

        #endregion

        /// <summary>
        /// Prepare the specified parameter.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        public void Prepare(GoSettingsNavigationDataInfo parameter)
        {
            // Without a parameter the screen keeps its empty texts and empty item list until
            // GetGoSettingsData loads data. A parameter whose NavigationInfo is null throws on the
            // next line.
            if (parameter != null)
            {
                // Texts and icon must be set before GenerateSettingsItems runs. The items copy
                // TextToggleGoLabel, TextToggleGoTitle and ToggleIcon when they are built and do
                // not follow later changes to those properties.
                SetCorrectTexts(parameter.NavigationInfo.active);
                GoSettingsData = CreateSettingsList(parameter.NavigationInfo);
                // Replacing the whole list raises one PropertyChanged for SettingsItems, so the
                // view rebuilds both rows with the new toggle texts.
                SettingsItems = GenerateSettingsItems();
                // This flag decides which popup flow ExecuteToggleGoCommand opens, so it must
                // match the profile that was just shown.
                _isActiveGoUser = parameter.NavigationInfo.active;
            }
        }

        /// <summary>
        /// Raises the view created event.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();

            // ViewCreated can run more than once for the same view model. The null check stops a
            // second subscription, which would reload the data twice for each message.
            if (_goActiveStatusChangedToken == null)
            {
                // The token is kept in a field because the MvvmCross messenger holds subscribers
                // weakly by default. If the token were dropped, the handler could stop receiving
                // messages.
                _goActiveStatusChangedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<GoActiveStatusChangedMessage>(OnGoActiveStatusChanged);
            }
        }

        /// <summary>
        /// Views the destroy.
        /// </summary>
        /// <param name="viewFinishing">If set to <c>true</c> view finishing.</param>
        public override void ViewDestroy(bool viewFinishing = true) 
        {
            base.ViewDestroy(viewFinishing);

            // The token is unsubscribed, disposed and cleared so that a later ViewCreated can
            // subscribe again through the null check.
            if (_goActiveStatusChangedToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<GoActiveStatusChangedMessage>(_goActiveStatusChangedToken);
                _goActiveStatusChangedToken.Dispose();
                _goActiveStatusChangedToken = null;
            }
        }

        /// <summary>
        /// Generates the settings items.
        /// </summary>
        private List<AllAppSettingItem> GenerateSettingsItems()
        {
            var items = new List<AllAppSettingItem>
            {
                new AllAppSettingItem(TextToggleGoLabel, true, false, ToggleGoCommand, leftIconName: ToggleIcon, subtitleText: TextToggleGoTitle),
                new AllAppSettingItem(TextStopGoLabel, true, false, StopGoCommand, leftIconName: "ic_substract", subtitleText: TextStopGoTitle),
            };
            return items;
        }

        /// <summary>
        /// Called when Go Active Status Changed.
        /// </summary>
        /// <param name="message">Message.</param>
        private async void OnGoActiveStatusChanged(GoActiveStatusChangedMessage message)
        {
            // After a Quit no reload is requested. Every other status fetches the profile again,
            // so the toggle row shows the new state.
            if (message.UpdatedGoStatus != GoStatus.Quit)
            {
                await GetGoSettingsData();
            }
        }

        /// <summary>
        /// Gets the go settings data.
        /// </summary>
        /// <returns>The go settings data.</returns>
        public async Task GetGoSettingsData()
        {
            // The loader must be hidden on every path. Both the success callback and the error
            // callback hide it, so a new callback must do the same or the overlay stays up.
            LoadingManager.ShowOverlayLoader();

            await GoRegistrationService.GetGoSettingsDataAsync((GoProfileResponse goProfileResponse) =>
            {
				// A null response leaves the previous data on screen, but the loader is still
				// hidden below.
				if (goProfileResponse != null)
				{
					// Same order as in Prepare: texts first, then the data, then the items that
					// copy those texts, then the flag used by the toggle command.
					SetCorrectTexts(goProfileResponse.active);
					GoSettingsData = CreateSettingsList(goProfileResponse);
					SettingsItems = GenerateSettingsItems();
					_isActiveGoUser = goProfileResponse.active;
				}

                LoadingManager.HideOverlayLoader();
                return Task.CompletedTask;
            }, async status =>
            {
                // The loader is hidden before the error is handled, so any error UI is not covered
                // by the overlay.
                LoadingManager.HideOverlayLoader();
                await HandleErrorServiceResponse(status);
            });
        }

        /// <summary>
        /// Sets the correct texts.
        /// </summary>
        /// <param name="active">If set to <c>true</c> active.</param>
        private void SetCorrectTexts(bool active)
        {
            // An active profile shows pause texts and the pause icon. An inactive profile shows
            // play texts and the play icon.
            if (active)
            {
                TextToggleGoLabel = Text.Get("go.settings.deactivate.label");
                TextToggleGoTitle = Text.Get("go.settings.deactivate.title");
                ToggleIcon = "ic_pause";
                return;
            }

            TextToggleGoLabel = Text.Get("go.settings.activate.label");
            TextToggleGoTitle = Text.Get("go.settings.activate.title");
            ToggleIcon = "ic_play";
        }

        /// <summary>
        /// Creates the settings list.
        /// </summary>
        /// <returns>The settings list.</returns>
        /// <param name="data">Data.</param>
        private GoSettingsData CreateSettingsList(GoProfileResponse data)
        {
            // Categories are added in a fixed order: work profiles, then skills, then others. A
            // category with no items is left out, so the view never shows an empty heading.
            var categories = new List<GoCategoryItem>();
            
            // Each list from the response must be non-null. An empty list only drops that
            // category, but a null list throws inside the foreach.
            var workProfiles = SetOtherInfoCategoryItem(data.jobProfiles, TextCategoryWorkProfileTitle);
            var skills = SetOtherInfoCategoryItem(data.skills, TextCategorySkillTitle);
            var others = SetOtherInfoCategoryItem(data.others, TextCategoryOtherTitle);

			if (workProfiles.GoItems.Count != 0)
			{
				categories.Add(workProfiles);
			}

			if (skills.GoItems.Count != 0)
			{
				categories.Add(skills);
			}

			if (others.GoItems.Count != 0)
			{
				categories.Add(others);
			}

            // Locations are kept even when the list is empty, unlike the other categories.
            var settings = new GoSettingsData
            {
                GoLocations = CreateProfileLocations(data.locations, TextCategoryLocationTitle),
                GoOtherItems = categories,
                Active = data.active
            };
            return settings;
        }

        /// <summary>
        /// Creates the profile locations.
        /// </summary>
        /// <returns>The profile locations.</returns>
        /// <param name="data">Data.</param>
        /// <param name="category">Category.</param>
        private List<GoProfileLocation> CreateProfileLocations(List<GoLocationJson> data, string category)
        {
            var locations = new List<GoProfileLocation>();

            // A null locations list throws here. An empty list gives an empty result.
            foreach(var item in data)
            {
                var goLocation = new GoProfileLocation
                {
                    City = item.city,
                    PostalCode = item.postalCode,
                };
                // Every location gets the same category title so the view can label the group from
                // any element.
                goLocation.CategoryName = category;
                locations.Add(goLocation);
            }
            return locations;
        }

        /// <summary>
        /// Sets the other info category item.
        /// </summary>
        /// <returns>The other info category item.</returns>
        /// <param name="data">Data.</param>
        /// <param name="category">Category.</param>
        private GoCategoryItem SetOtherInfoCategoryItem(List<GoItemJson> data, string category)
        {
            var categoryItems = new GoCategoryItem();
            var items = new List<GoItemInfo>();

            // Add profile items represeting the profile code and description
            foreach (var item in data)
            {
                var otherInfoItem = new GoItemInfo
                {
                    Code = item.code,
                    Description = item.description
                };
                items.Add(otherInfoItem);
            }

			// CategoryName is set even when items is empty. CreateSettingsList decides whether to
			// drop the category by looking at GoItems.Count.
			categoryItems.CategoryName = category;
			categoryItems.GoItems = items;

            return categoryItems;
        }

        /// <summary>
        /// Executes the toggle go command.
        /// </summary>
        private async Task ExecuteToggleGoCommand()
        {
            GoSettingsPopupFlowType goSettingsPopupFlowType;

            // The popup flow is chosen from the state last loaded, not from the texts on screen.
            if (_isActiveGoUser) 
            {
                 goSettingsPopupFlowType = GoSettingsPopupFlowType.DeActivation;

                // The key joins its parts with dots, for example
                // "gosettings.item.deactivate.click".
                string analyticsKey = string.Join( ".", AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityDeActivate, AnalyticsActionType);
                AnalyticsService.Send(analyticsKey);
            }
            else 
            {
                 // Choosing activation sends no analytics event from this screen.
                 goSettingsPopupFlowType = GoSettingsPopupFlowType.Activation;
            }

            await MvxNavigationService.Navigate<GoSettingsPopupViewModel, GoSettingsPopupNavigationInfo>(
                    new GoSettingsPopupNavigationInfo(goSettingsPopupFlowType, false)
                );
        }

        /// <summary>
        /// Executes the stop go command.
        /// </summary>
        private async Task ExecuteStopGoCommand()
        {
            // This gives the key "gosettings.item.stop.click". The event is sent before the
            // confirmation popup opens, so it counts taps, not confirmed stops.
            string analyticsKey = string.Join( ".", AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityStop, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            await MvxNavigationService.Navigate<GoSettingsPopupViewModel, GoSettingsPopupNavigationInfo>(
                new GoSettingsPopupNavigationInfo(GoSettingsPopupFlowType.Quit, false)
            );
        }

        /// <summary>
        /// Executes the edit go command.
        /// </summary>
        private void ExecuteEditGoCommand()
        {
            // This gives the key "gosettings.button.edit.click".
            string analyticsKey = string.Join( ".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityEdit, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            var ok = new Plugins.AppInteraction.MessageOption(TextActionBoxConfirm, OnConfirmActionBox);
            var cancel = new Plugins.AppInteraction.MessageOption(TextActionBoxCancel, OnCancelEdit);

            // The confirm, cancel and close callbacks each log their own event, so the three ways
            // of leaving the action box can be told apart.
            AppInteraction.ShowActionBox(TextActionBoxTitle, TextActionBoxSubtitle, ok, cancel, OnCloseActionBox);
        }

        /// <summary>
        /// Called when confirm action box action.
        /// </summary>
        /// <returns>The confirm action box.</returns>
        private Task OnConfirmActionBox()
        {
            // This gives the key "gosettings.slidingalert.send.click".
            string analyticsKey = string.Join(".", AnalyticsComponentName ,AnalyticsControlTypeSlidingAlert ,AnalyticsFunctionalitySend ,AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            // The mailto scheme hands the address to the device's mail client. The address comes
            // from the environment service, so each environment can use its own address.
            ShowWebPage("mailto:" + EnvironmentService.EmailEditGoProfile);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Close slidingalert without sending anything.
        /// </summary>
        /// <returns>The action box.</returns>
        private Task OnCancelEdit()
        {
            // This gives the key "gosettings.slidingalert.cancel.click". Nothing else happens on
            // cancel.
            string analyticsKey = string.Join(".", AnalyticsComponentName ,AnalyticsControlTypeSlidingAlert ,AnalyticsFunctionalityCancel ,AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when close action box.
        /// </summary>
        /// <returns>The close action box.</returns>
        private Task OnCloseActionBox()
        {
            // This gives the key "gosettings.slidingalert.close.click".
            string analyticsKey = string.Join(".", AnalyticsComponentName ,AnalyticsControlTypeSlidingAlert ,AnalyticsFunctionalityClose, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey);

            return Task.CompletedTask;
        }
    } 

    #region Navigation Data Model

    /// <summary>
    /// Go settings navigation data info.
    /// </summary>
    public class GoSettingsNavigationDataInfo : Factories.NavigationParameters
    {
        /// <summary>
        /// Prepare reads this without a null check, so it must be set whenever the parameter object
        /// is passed.
        /// </summary>
        public GoProfileResponse NavigationInfo { get; set; }
    }

    #endregion
}
