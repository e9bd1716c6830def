/*
 * Loads the signed-in user's username, email and telephone during Initialize and turns each
 * non-empty value into a read-only settings row, followed by an unregister row bound to
 * UnregisterClickedCommand. Unregistering goes through a confirm/cancel action box. Confirming
 * shows a loader and calls UserService.UnregisterUserAsync, whose success or error callback hides
 * the loader before navigating to a clean MainViewModel or handling the error status. Editing the
 * profile also asks for confirmation, then asks NavigationService for an external URL and opens it
 * as a web page, treating an empty URL like a failed request. Each unregister dialog step sends an
 * analytics key made by dot-joining component, control type, functionality and action.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.ViewModels.Main;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.ViewModels.Account.AccountSettings
{
    [AllowedUserRole(UserRole.LoggedIn)]
    public class AccountSettingsViewModel : BaseViewModel
    {
        #region AnalyticsConstants

        /// <summary>
        /// Leads every analytics key built below, for example "accountsettings.item.logout.click"
        /// in UnregisterClicked.
        /// </summary>
        public const string AnalyticsComponentName = "accountsettings";
        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsControlTypeSlidingAlert = "slidingalert";
        private const string AnalyticsActionType = "click";

        private const string AnalyticsFunctionalityLogout = "logout";
        private const string AnalyticsFunctionalityCancelLogout = "cancellogout";
        private const string AnalyticsFunctionalityCloseLogout = "closelogout";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsFunctionalityEdit = "edit";
        private const string AnalyticsFunctionalityClose = "close";
        private const string AnalyticsFunctionalityCancel = "cancel";
        private const string AnalyticsFunctionalitySend = "send";
        private const string AnalyticsFunctionalityStop = "stop";

        public string TextActionBoxTitle => Text.Get("settings.account.actionbox.title");
        public string TextActionBoxSubtitle => Text.Get("settings.account.actionbox.subtitle");
        public string TextActionBoxConfirm => Text.Get("settings.account.actionbox.action");

        #endregion

        #region Members

        /// <summary>
        /// Filled by SetProfile; while they stay empty, GenerateSettingsItems leaves their rows
        /// out.
        /// </summary>
        private string mTelephoneNumer = string.Empty;
        private string mEmailAddress = string.Empty;
        private string mUsername = string.Empty;
        private List<AllAppSettingItem> mSettingsItems = new List<AllAppSettingItem>();

        [MvxInject] public INavigationCommandFactory NavigationCommandFactory { get; set; }
        [MvxInject] public ISecuredNavigator SecuredNavigator { get; set; }
        [MvxInject] public INavigationService NavigationService { get; set; }

        #endregion
        #region Overrides of BaseViewModel

        public override string ScreenTitle => Text.Get("settings.main.account");

        #region Overrides of BaseViewModel

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        #endregion

        /// <summary>
        /// Each read builds a new MvxCommand, so the unregister row keeps the instance it captured
        /// when the list was generated.
        /// </summary>
        public IMvxCommand EditProfileCommand => new MvxCommand(ExecuteEditProfileCommand);
        public IMvxCommand UnregisterClickedCommand => new MvxCommand(UnregisterClicked);


        /// <summary>
        /// SetProfile must run before GenerateSettingsItems, because the rows are built from the
        /// fields it sets. Assigning through SettingsItems raises the change notification for bound
        /// views.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            var user = await UserService.GetRegisteredUserAsync();
            var profile = UserProfileService.CurrentUserProfile();

            SetProfile(profile, user);

            SettingsItems = GenerateSettingsItems();
        }

        public List<AllAppSettingItem> SettingsItems
        {
            get => mSettingsItems;
            private set
            {
                mSettingsItems = value;
                RaisePropertyChanged(() => SettingsItems);
            }
        }

        /// <summary>
        /// Rows come in a fixed order: username, email, phone, then unregister. For a user with
        /// only an email, the list holds two rows: email and unregister. A null or empty value
        /// drops its row. The unregister row is added in every case.
        /// </summary>
        private List<AllAppSettingItem> GenerateSettingsItems()
        {
            var settings = new List<AllAppSettingItem>();
            if (!string.IsNullOrEmpty(mUsername))
            {
                settings.Add(new AllAppSettingItem(Text.Get("settings.account.username"), false, false, null, null, null, mUsername,null));
            }

            if (!string.IsNullOrEmpty(mEmailAddress))
            {
                settings.Add(new AllAppSettingItem(Text.Get("settings.account.email"), false, false, null, null, null, mEmailAddress, null));
            }

            if (!string.IsNullOrEmpty(mTelephoneNumer))
            {
                settings.Add(new AllAppSettingItem(Text.Get("settings.account.phone.number"), false, false, null, null, null, mTelephoneNumer, null));
            }

            // The true argument and the command make this the one actionable row. The other rows
            // pass a display value instead.
            settings.Add(new AllAppSettingItem(Text.Get("navigation.security.unregister.message"), true, false, UnregisterClickedCommand));

            return settings;
        }

        private void UnregisterClicked()
        {
            // Yields "accountsettings.item.logout.click" for the tap on the unregister row.
            string key = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityLogout, AnalyticsActionType);
            AnalyticsService.Send(key, null);

            var messageOption1 = new MessageOption(Text.Get("unregister.confirm.text"), HandleUnregister);
            var messageOption2 = new MessageOption(Text.Get("actions.cancel.message"), HandleCancelUnregister);

            // HandleCloseAlert is passed as the close callback, so dismissing the box is tracked
            // apart from pressing cancel.
            AppInteraction.ShowActionBox(Text.Get("unregister.title"), Text.Get("unregister.message"), messageOption1, messageOption2, HandleCloseAlert);
        }

        private async Task HandleUnregister()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityLogout, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, null);

            // Both the overlay and the loading state are switched off again in NavigateToHome on
            // success and in HandleError on failure.
            LoadingManager.ShowOverlayLoader();
            ToggleLoadingState(true);

            await Task.Delay(200);
            await UserService.UnregisterUserAsync(NavigateToHome, HandleError);
        }

        private Task HandleCancelUnregister()
        {
            string key = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert, AnalyticsFunctionalityCancelLogout, AnalyticsActionType) ;
            AnalyticsService.Send(key, null);

            return Task.CompletedTask;
        }

        private Task HandleCloseAlert()
        {
            string key = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeSlidingAlert , AnalyticsFunctionalityCloseLogout, AnalyticsActionType);
            AnalyticsService.Send(key, null);

            return Task.CompletedTask;
        }

        private async Task NavigateToHome()
        {
            ToggleLoadingState(false);
            LoadingManager.HideOverlayLoader();
            // The navigator is told about the unregistration before the navigation to a clean
            // MainViewModel.
            SecuredNavigator.OnUserUnregistered();
            await SecuredNavigator.NavigateToCleanViewModel<MainViewModel>();
        }

        private async Task HandleError(ServiceStatus status)
        {
            ToggleLoadingState(false);
            LoadingManager.HideOverlayLoader();
            // Any error UI is left to the shared base handling once the loader is gone.
            await HandleErrorServiceResponse(status);
        }


        #endregion

        /// <summary>
        /// Both arguments are used directly, so the user and the profile are expected to be
        /// non-null.
        /// </summary>
        private void SetProfile(UserProfile userProfile, User user)
        {
            var profile = userProfile;

            mUsername = user.Username;
            mEmailAddress = profile.Email;
            mTelephoneNumer = profile.Telephone;
        }

        private void ExecuteEditProfileCommand()
        {
            var option1 = new MessageOption(TextActionBoxConfirm, OnConfirmActionBox);
            // The cancel option has no handler, so nothing in this class runs when it is chosen.
            var option2 = new MessageOption(StrCancel, null);

            AppInteraction.ShowActionBox(TextActionBoxTitle, TextActionBoxSubtitle, option1, option2);
        }

        private async Task OnConfirmActionBox()
        {

            LoadingManager.ShowOverlayLoader();
            // The overlay shown here is hidden in both the success callback and the failure
            // callback.
            await NavigationService.GetExternalUrl(NavigationType.EditProfile,OnGetEditProfileUrlSuccess,OnGetEditProfileUrlFailure);
        }

        private async Task OnGetEditProfileUrlSuccess(string editProfileUrl)
        {
            LoadingManager.HideOverlayLoader();
            // An empty or null URL counts as a failure and is reported as ServiceStatus.Error.
            if (!string.IsNullOrEmpty(editProfileUrl))
            {
                ShowWebPage(editProfileUrl);
                return;
            }

            await HandleErrorServiceResponse(ServiceStatus.Error);
        }

        private async Task OnGetEditProfileUrlFailure(ServiceStatus serviceStatus)
        {
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(serviceStatus);
        }
    }
}
