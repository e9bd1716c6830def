/*
 * Backs the Go settings screen. On initialize it asks the registration service for profile data
 * through success and failure callbacks, converts the response into location and category lists
 * bound to the view, and sets the toggle texts from the active flag. The toggle command subscribes
 * to GoActivateMvxMessage before opening an activation or deactivation modal. When that message
 * arrives the data reloads and the subscription is dropped; view destroy also drops it. The other
 * commands open a stop modal or a two-button dialog that composes an email to an address from the
 * environment service, showing an error toast if composing fails.
 */
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.Communication;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Settings.SettingsGo.Common;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoActivate;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest.Responses.Go;
using CollectionModels = System.Collections.Generic;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

namespace MeltaVo.Core.Code.Settings.SettingsGo
{
    /// <summary>
    /// Message this view model listens for after the toggle command; receiving one triggers a
    /// reload and ends the subscription.
    /// </summary>
    public class GoActivateMvxMessage : MvxMessage
    {
        public GoActivateMvxMessage(object sender)
            : base(sender) { }
    }

    public class SettingsGoViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so all instances share it; it is returned as the analytics component name and
        /// passed to the general error toast.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.GoSettings;

        private readonly IGoRegistrationService _goRegistrationService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IDialogService _dialogService;
        private readonly IEnvironmentService _environmentService;

        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Non-null only while a subscription for GoActivateMvxMessage is live;
        /// ExecuteToggleGoCommand creates it and RemoveToken clears it.
        /// </summary>
        private MvxSubscriptionToken _activateToken;

        private string _activateToggleTitle = string.Empty;
        private string _activateToggleButtonText = string.Empty;
        private string _activateToggleImageResource = string.Empty;
        /// <summary>
        /// Active flag from the last non-null successful load; it picks the toggle texts on
        /// ViewAppeared and which modal flow the toggle opens.
        /// </summary>
        private bool _isActiveGoUser;
        private bool _hasData;

        /// <summary>
        /// The bound lists are replaced wholesale from the GoSettingsData setter rather than edited
        /// item by item.
        /// </summary>
        public MvxObservableCollection<GoProfileLocation> GoLocations { get; } = new MvxObservableCollection<GoProfileLocation>();

        public MvxObservableCollection<GoCategoryItem> GoOtherItems { get; } = new MvxObservableCollection<GoCategoryItem>();

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public string ScreenTitle => TextService.Format(Core.Messages.Messages.settingsoverview_menuitem_go_action, TextType.Title);

        public string ContentTitle => TextService.Format(Core.Messages.Messages.settingsgo_content_body, TextType.Body);

        public string StopTitle => TextService.Format(Core.Messages.Messages.settingsgo_stop_body, TextType.Body);

        public string StopButtonText => TextService.Format(Core.Messages.Messages.settingsgo_stop_action, TextType.Action);

        public string TextLocationTitle => TextService.Format(Core.Messages.Messages.settingsgo_location_title_label, TextType.Label);

        public string TextOtherInfoTitle => TextService.Format(Core.Messages.Messages.settingsgo_other_info_label, TextType.Label);

        public string TextCategoryWorkProfileTitle => TextService.Format(Core.Messages.Messages.settingsgo_category_workprofile_label, TextType.Label);

        public string TextCategorySkillTitle => TextService.Format(Core.Messages.Messages.settingsgo_category_skills_label, TextType.Label);

        public string TextCategoryOtherTitle => TextService.Format(Core.Messages.Messages.settingsgo_category_others_label, TextType.Label);

        public string TextCategoryLocationTitle => TextService.Format(Core.Messages.Messages.settingsgo_category_location_label, TextType.Label);

        public string TextActionBoxTitle => TextService.Format(Core.Messages.Messages.settingsgo_edit_dialog_title, TextType.Title);

        public string TextActionBoxSubtitle => TextService.Format(Core.Messages.Messages.settingsgo_edit_dialog_subtitle_body, TextType.Body);

        public string TextActionBoxCancel => TextService.Format(Core.Messages.Messages.settingsgo_edit_dialog_cancel_action, TextType.Action);

        public string TextActionBoxConfirm => TextService.Format(Core.Messages.Messages.settingsgo_edit_dialog_action, TextType.Action);

        public string StopImageResource => "basic_minus_circle";

        public string NavigationItemRightImageResource => "arrows_chevron_right";

        public string ImageResourceLocations => "basic_marker";

        public string ImageResourceOtherInfo => "basic_info";

        public string ImageResourceEdit => "basic_edit";

        public System.Drawing.Color NavigationItemLeftImageTintColor => MileFen.Core.Resources.ColorSets.ColorSets.BrandColor;

        public System.Drawing.Color NavigationItemTextTintColor
            => (System.Drawing.Color)new MileFen.Core.Common.Models.OpcoOverrideColor(
                MileFen.Core.Resources.ColorSets.ColorSets.BrandColor,
                MileFen.Core.Resources.OpcoColors.RalrenorColors.UIGrey60,
                MileFen.Core.Resources.ColorSets.ColorSets.BrandColor);

        /// <summary>
        /// Each get builds a new command instance that wraps the same handler.
        /// </summary>
        public IMvxAsyncCommand ToggleGoCommand => new MvxAsyncCommand(ExecuteToggleGoCommand);

        public IMvxAsyncCommand StopGoCommand => new MvxAsyncCommand(ExecuteStopGoCommand);

        public IMvxAsyncCommand EditGoCommand => new MvxAsyncCommand(ExecuteEditGoCommand);

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool HasData
        {
            get { return _hasData; }
            set
            {
                _hasData = value;
                RaisePropertyChanged(() => HasData);
            }
        }

        public string ActivateToggleTitle
        {
            get { return _activateToggleTitle; }
            set
            {
                _activateToggleTitle = value;
                RaisePropertyChanged(() => ActivateToggleTitle);
            }
        }

        public string ActivateToggleButtonText
        {
            get { return _activateToggleButtonText; }
            // SetProperty stores the value and notifies, as the other setters here do by hand.
            set => SetProperty(ref _activateToggleButtonText, value);
        }

        public string ActivateToggleImageResource
        {
            get { return _activateToggleImageResource; }
            set
            {
                _activateToggleImageResource = value;
                RaisePropertyChanged(() => ActivateToggleImageResource);
            }
        }

        private GoSettingsData _goSettingsData;

        /// <summary>
        /// A null value or a null list leaves the matching collection as it was. For example, data
        /// with 2 locations and null other items replaces the locations, keeps the old categories,
        /// and gives HasData true.
        /// </summary>
        public GoSettingsData GoSettingsData
        {
            get { return _goSettingsData; }
            set
            {
                _goSettingsData = value;
                if (_goSettingsData is not null)
                {
                    if (_goSettingsData.GoLocations != null)
                    {
                        GoLocations.ReplaceWith(_goSettingsData.GoLocations);
                    }

                    if (_goSettingsData.GoOtherItems != null)
                    {
                        GoOtherItems.ReplaceWith(_goSettingsData.GoOtherItems);
                    }
                }

                // True when either list has entries: 0 locations and 1 category gives true, and
                // both empty gives false.
                HasData = GoOtherItems.Count != 0 || GoLocations.Count != 0;

                RaisePropertyChanged(() => GoSettingsData);
            }
        }

        public SettingsGoViewModel(IMvxMessenger messenger, IGoRegistrationService goRegistrationService, IServiceErrorHandlingService serviceErrorHandlingService, IDialogService dialogService, IEnvironmentService environmentService)
        {
            _messenger = messenger;
            _goRegistrationService = goRegistrationService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _dialogService = dialogService;
            _environmentService = environmentService;
        }

        /// <summary>
        /// Loads data once at initialization; later loads come only from OnActivateClose.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            await ReloadData();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Skipped until a load has built GoSettingsData; after that it reapplies the texts
            // from the stored flag.
            if (GoSettingsData != null)
            {
                SetCorrectTexts(_isActiveGoUser);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Unsubscribes any pending activation subscription before the base teardown, so the
            // messenger stops delivering to this instance.
            RemoveToken();

            base.ViewDestroy(viewFinishing);
        }

        private async Task ReloadData()
        {
            // The service reports its outcome through these two callbacks, not through a return
            // value.
            await _goRegistrationService.GetGoSettingsDataAsync(OnGetGoSettingsDataSuccess, OnGetGoSettingsDataFailed);
        }

        private Task OnGetGoSettingsDataSuccess(GoProfileResponse goProfileResponse)
        {
            // A null response changes nothing: the texts, the active flag and the lists keep their
            // previous values.
            if (goProfileResponse == null)
            {
                return Task.CompletedTask;
            }

            // Texts follow the fresh response, and ViewAppeared uses the active flag set below,
            // so returning to the screen shows the latest loaded state.
            SetCorrectTexts(goProfileResponse.active);

            _isActiveGoUser = goProfileResponse.active;

            // The lists are built only on the first load. A reload after activation updates the
            // texts and the flag but leaves the lists as they were.
            if (GoSettingsData == null)
            {
                GoSettingsData = CreateSettingsList(goProfileResponse);
            }

            return Task.CompletedTask;
        }

        private async Task OnGetGoSettingsDataFailed(ServiceStatus serviceStatus)
        {
            // The service method name is passed along as context for the error handling.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_goRegistrationService.GetGoSettingsDataAsync));
        }

        /// <summary>
        /// true shows the deactivate action with a pause icon; false shows the activate action with
        /// a play icon.
        /// </summary>
        private void SetCorrectTexts(bool active)
        {
            if (active)
            {
                ActivateToggleButtonText = TextService.Format(Core.Messages.Messages.settingsgo_deactivate_action, TextType.Action);
                ActivateToggleTitle = TextService.Format(Core.Messages.Messages.settingsgo_deactivate_body, TextType.Body);
                ActivateToggleImageResource = "media_pause_circle";
            }
            else
            {
                ActivateToggleButtonText = TextService.Format(Core.Messages.Messages.settingsgo_activate_action, TextType.Action);
                ActivateToggleTitle = TextService.Format(Core.Messages.Messages.settingsgo_activate_body, TextType.Body);
                ActivateToggleImageResource = "media_play_circle";
            }
        }

        /// <summary>
        /// Empty categories are left out, and the order stays work profile, skills, others. For
        /// example, 2 job profiles, 0 skills and 1 other give two categories: work profile, then
        /// others.
        /// </summary>
        private GoSettingsData CreateSettingsList(GoProfileResponse data)
        {
            CollectionModels.List<GoCategoryItem> otherItems = new();

            GoCategoryItem workOtherItems = SetOtherInfoCategoryItem(data.jobProfiles, TextCategoryWorkProfileTitle);
            GoCategoryItem skillOtherItems = SetOtherInfoCategoryItem(data.skills, TextCategorySkillTitle);
            GoCategoryItem otherOtherItems = SetOtherInfoCategoryItem(data.others, TextCategoryOtherTitle);

            if (workOtherItems.GoItems.Count != 0)
            {
                otherItems.Add(workOtherItems);
            }

            if (skillOtherItems.GoItems.Count != 0)
            {
                otherItems.Add(skillOtherItems);
            }

            if (otherOtherItems.GoItems.Count != 0)
            {
                otherItems.Add(otherOtherItems);
            }

            // Locations carry the location category label, and Active is copied straight from the
            // response.
            GoSettingsData goSettingsData = new()
            {
                GoLocations = CreateProfileLocations(data.locations, TextCategoryLocationTitle),
                GoOtherItems = otherItems,
                Active = data.active,
            };

            return goSettingsData;
        }

        /// <summary>
        /// Maps each location, in order, to a view item tagged with the same category label; an
        /// empty list gives an empty result.
        /// </summary>
        private CollectionModels.List<GoProfileLocation> CreateProfileLocations(CollectionModels.List<GoLocationJson> data, string category)
        {
            CollectionModels.List<GoProfileLocation> goProfileLocations = new();

            foreach (GoLocationJson item in data)
            {
                GoProfileLocation goProfileLocation = new()
                {
                    City = item.city,
                    PostalCode = item.postalCode,
                    CategoryName = category,
                };

                goProfileLocations.Add(goProfileLocation);
            }

            return goProfileLocations;
        }

        /// <summary>
        /// Copies the code and description of each item, in order, into one category that carries
        /// the given label, even when there are no items.
        /// </summary>
        private GoCategoryItem SetOtherInfoCategoryItem(CollectionModels.List<GoItemJson> data, string category)
        {
            GoCategoryItem goCategoryItem = new GoCategoryItem();
            CollectionModels.List<GoItemInfo> items = new CollectionModels.List<GoItemInfo>();
            foreach (GoItemJson item in data)
            {
                GoItemInfo goItemInfo = new GoItemInfo()
                {
                    Code = item.code,
                    Description = item.description
                };
                items.Add(goItemInfo);
            }

            goCategoryItem.CategoryName = category;
            goCategoryItem.GoItems = items;

            return goCategoryItem;
        }

        private async Task ExecuteToggleGoCommand()
        {
            // Subscribes only once, so repeated taps before the message arrives reuse the same
            // token instead of stacking handlers.
            if (_activateToken == null)
            {
                _activateToken = _messenger.Subscribe<GoActivateMvxMessage>(OnActivateClose);
            }

            // The flag from the last load picks the flow: active opens deactivation, inactive
            // opens activation. The early return keeps the activation navigation from running as
            // well.
            if (_isActiveGoUser)
            {
                await NavigationService.Navigate<SettingsGoMainModalViewModel, GoSettingsPopupFlowType>(GoSettingsPopupFlowType.DeActivation);

                return;
            }

            await NavigationService.Navigate<SettingsGoMainModalViewModel, GoSettingsPopupFlowType>(GoSettingsPopupFlowType.Activation);
        }

        private void OnActivateClose(GoActivateMvxMessage a)
        {
            // The reload is not awaited. The token is removed at once, so the next toggle has to
            // subscribe again.
            ReloadData().Forget();

            RemoveToken();
        }

        private async Task ExecuteStopGoCommand()
        {
            await NavigationService.Navigate<SettingsGoStopModalViewModel>();
        }

        private async Task ExecuteEditGoCommand()
        {
            // Only the confirm callback does work; cancel and close complete immediately.
            await _dialogService.ShowDoubleButtonDialog(new DialogSettings
            {
                TitleText = TextActionBoxTitle,
                BodyText = TextActionBoxSubtitle,
                PositiveButtonText = TextActionBoxConfirm,
                NegativeButtonText = TextService.Format(Core.Messages.Messages.actions_cancel_message, TextType.Action),
            }, OnConfirmActionBox, OnCancelEdit, OnCloseActionBox, false);
        }

        private async Task OnConfirmActionBox(bool ignore)
        {
            // A false result from ComposeEmailAsync shows the general error toast, tagged with
            // this screen and method name.
            if (!await PhoneUtils.ComposeEmailAsync(new EmailMessage
            {
                To = new CollectionModels.List<string>
                {
                    _environmentService.EmailEditGoProfile,
                },
            }, nameof(OnConfirmActionBox)))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnConfirmActionBox));
            }
        }

        /// <summary>
        /// Does nothing, but is needed to fill the dialog's negative-button callback;
        /// OnCloseActionBox below plays the same role for close.
        /// </summary>
        private Task OnCancelEdit(bool ignore)
        {
            return Task.CompletedTask;
        }

        private Task OnCloseActionBox()
        {
            return Task.CompletedTask;
        }

        private void RemoveToken()
        {
            // Does nothing when there is no subscription, so both OnActivateClose and ViewDestroy
            // can call it in any order.
            if (_activateToken != null)
            {
                _messenger.Unsubscribe<GoActivateMvxMessage>(_activateToken);
                _activateToken.Dispose();
                _activateToken = null;
            }
        }
    }
}
