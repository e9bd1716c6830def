/*
 * Backs the account settings screen: it loads the registered user and the current profile, exposes
 * username, phone and email for binding, and runs three flows from commands. Editing the profile
 * goes through a confirmation dialog, fetches an external URL and opens it in a browser. Logging
 * out goes through a confirmation dialog, unregisters the user and navigates to home. Deleting
 * asks the account service whether deletion is allowed and navigates to the delete-account screen
 * with the answer. ShowBlockingLoader is the shared busy flag: each flow sets it before a service
 * call, and the success callback or HandleError clears it.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Common.Utils.ExternalNavigation;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Services;
using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;
using NavigationType = MeltaVo.Core.Code.Common.Utils.ExternalNavigation.NavigationType;

namespace MeltaVo.Core.Code.Settings.SettingsAccount
{
    public class SettingsAccountViewModel : BaseViewModel
    {
        #region Services
        
        private readonly IUserProfileService _userProfileService;
        private readonly IUserService _userService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IDialogService _dialogService;
        private readonly IAccountService _accountService;

        #endregion

        #region Private fields

        /// <summary>
        /// Cached user and profile; null means not loaded yet. Initialize fetches only while these
        /// are null, so values restored by ReloadFromBundle are not fetched again.
        /// </summary>
        private User _user;
        private UserProfile _userProfile;
        /// <summary>
        /// Start as empty strings, but Initialize and ReloadFromBundle may assign null through the
        /// null-conditional reads; the hidden flags treat null and empty alike.
        /// </summary>
        private string userNameValue = string.Empty;
        private string telephoneValue = string.Empty;
        private string emailAddressValue = string.Empty;
        private bool _emailAddressHidden;
        private bool _showBlockingLoader;
        private bool _phoneNumberHidden;
            
        #endregion

        #region Public properties

        public string ImageResourceEdit => "basic_edit";
        public string ImageResourceAccount => "basic_account";
        public string ImageResourceLogout => "basic_logout";
        public string ImageResourceDeleteAccount => "basic_trash";
        public Color BrandColor => 
            new OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, PrinoraColors.Grey80);
        public Color TextTintColor => 
            new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, PrinoraColors.Grey80);
        public Color LeftIconTintColor => 
            new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.BrandPrimary1, PrinoraColors.BrandPrimary4Shade20);
        public string ScreenTitle => TextService.Format(Messages.Messages.settingsoverview_menuitem_account_action, TextType.Title);
        public string TextActionBoxTitle => TextService.Format(Messages.Messages.settingsaccount_actionbox_title, TextType.Title);
        public string TextActionBoxSubtitle => TextService.Format(Messages.Messages.settingsaccount_actionbox_subtitle, TextType.Body);
        public string TextActionBoxConfirm => TextService.Format(Messages.Messages.settingsaccount_actionbox_action, TextType.Action);
        public string UserLabelText => TextService.Format(Messages.Messages.settingsaccount_user, TextType.Title);
        public string TelephoneNumerLabelText => TextService.Format(Messages.Messages.settingsaccount_phone_number, TextType.Title);
        public string EmailAddressLabelText => TextService.Format(Messages.Messages.settingsaccount_email, TextType.Title);
        public string UsernameLabelText => TextService.Format(Messages.Messages.settingsaccount_username, TextType.Title);
        public string LogOutButtonText => TextService.Format(Messages.Messages.navigation_security_unregister_message, TextType.Action);
        public string DeleteAccountButtonText => TextService.Format(Messages.Messages.navigation_delete_account_message, TextType.Action);

        /// <summary>
        /// Each property read builds a new MvxAsyncCommand, so a binding that reads a command twice
        /// gets two distinct instances.
        /// </summary>
        public IMvxAsyncCommand EditProfileCommand => new MvxAsyncCommand(ExecuteEditProfileCommand);
        public IMvxAsyncCommand LogOutClickedCommand => new MvxAsyncCommand(LogOutClicked);
        public IMvxAsyncCommand DeleteAccountClickedCommand => new MvxAsyncCommand(DeleteAccountClicked);
        
        public string UserNameValue
        {
            get => userNameValue;
            set
            {
                userNameValue = value;
                RaisePropertyChanged(() => UserNameValue);
            }
        }

        public string TelephoneValue
        {
            get => telephoneValue;
            set
            {
                // The hidden flag is recomputed, and raises its own change notification, before
                // TelephoneValue's notification goes out.
                telephoneValue = value;
                UpdatePhoneNumberHiddenValue();
                RaisePropertyChanged(() => TelephoneValue);
            }
        }

        public string EmailAddressValue
        {
            get => emailAddressValue;
            set
            {
                // Same order as TelephoneValue: EmailAddressHidden is refreshed before this
                // property's change is raised.
                emailAddressValue = value;
                UpdateEmailAddressHiddenValue();
                RaisePropertyChanged(() => EmailAddressValue);
            }
        }

        public bool EmailAddressHidden
        {
            get => _emailAddressHidden;
            set
            {
                _emailAddressHidden = value;
                RaisePropertyChanged(() => EmailAddressHidden);
            }
        }
        
        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                _showBlockingLoader = value;
                RaisePropertyChanged(() => ShowBlockingLoader);
            }
        }

        public bool PhoneNumberHidden
        {
            get => _phoneNumberHidden;
            set
            {
                _phoneNumberHidden = value;
                RaisePropertyChanged(() => PhoneNumberHidden);
            }
        }
        
        /// <summary>
        /// Static and assignable; besides analytics, it is passed as the component name when the
        /// edit-profile flow shows a general error toast.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.AccountSettings;
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #endregion

        #region Constructor and lifecycle overrides

        public SettingsAccountViewModel(IUserProfileService userProfileService, 
            IUserService userService, 
            IServiceErrorHandlingService serviceErrorHandlingService, 
            IDialogService dialogService,
            IAccountService accountService)
        {
            _userProfileService = userProfileService;
            _userService = userService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _dialogService = dialogService;
            _accountService = accountService;
        }

        /// <summary>
        /// The user comes from an awaited service call and the profile from a synchronous
        /// CurrentUserProfile call. If either returns null, the matching values become null, which
        /// sets the hidden flags to true.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            if (_user == null)
            {
                _user = await _userService.GetRegisteredUserAsync();
                UserNameValue = _user?.Username;
            }

            if (_userProfile == null)
            {
                _userProfile = _userProfileService.CurrentUserProfile();
                TelephoneValue = _userProfile?.Telephone;
                EmailAddressValue = _userProfile?.Email;
            }
        }

        /// <summary>
        /// Only the user and profile model objects are saved; the display strings and hidden flags
        /// are rebuilt from them on reload.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(_user), _user);
            SaveStateToBundle(bundle, nameof(_userProfile), _userProfile);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            _user = ReloadFromBundle(state, nameof(_user), _user);
            _userProfile = ReloadFromBundle(state, nameof(_userProfile), _userProfile);

            // Assigning through the property setters rather than the fields recomputes
            // PhoneNumberHidden and EmailAddressHidden and notifies bindings.
            UserNameValue = _user?.Username;
            TelephoneValue = _userProfile?.Telephone;
            EmailAddressValue = _userProfile?.Email;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// For OperationCompany.YACHT the phone is hidden whatever its value. Otherwise it is
        /// hidden only when null or empty: "" gives true and "0612" gives false.
        /// </summary>
        private void UpdatePhoneNumberHiddenValue()
        {
            if (CompanyUtils.Current == OperationCompany.YACHT)
            {
                PhoneNumberHidden = true;
            }
            else
            {
                PhoneNumberHidden = string.IsNullOrEmpty(TelephoneValue);
            }
        }

        private void UpdateEmailAddressHiddenValue()
        {
            EmailAddressHidden = string.IsNullOrEmpty(EmailAddressValue);
        }

        /// <summary>
        /// Only the positive button leads to unregistering. Cancel and close run no-op handlers, so
        /// the loader is never turned on in those cases.
        /// </summary>
        private async Task LogOutClicked()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_logout);

            var dialogSettings = new DialogSettings()
            {
                TitleText = TextService.Format(Messages.Messages.unregister_title, TextType.Title),
                BodyText = TextService.Format(Messages.Messages.unregister_message, TextType.Body),
                PositiveButtonText = TextService.Format(Messages.Messages.unregister_confirm_text, TextType.Action),
                NegativeButtonText = TextService.Format(Messages.Messages.actions_cancel_message, TextType.Action)
            };

            await _dialogService.ShowDoubleButtonDialog(dialogSettings, HandleUnregister, HandleCancelUnregister, HandleCloseAlert);
        }

        /// <summary>
        /// The loader is turned on before the eligibility check. OnMayDeleteAccountSuccess or
        /// HandleError turns it off again.
        /// </summary>
        private async Task DeleteAccountClicked()
        {
            ShowBlockingLoader = true;
            await _accountService.MayDeleteAccountAsync(OnMayDeleteAccountSuccess, HandleError);
        }

        /// <summary>
        /// The screen is opened whether or not deletion is allowed. MayDelete only selects
        /// CanDeleteAccount or CannotDeleteAccount, and the service's BodyText is passed through
        /// unchanged.
        /// </summary>
        private async Task OnMayDeleteAccountSuccess(MayDeleteAccountResult result)
        {
            ShowBlockingLoader = false;
            
            var deleteAccountNavigationParameter = new DeleteAccountNavigationParameter()
            {
                BodyText = result.BodyText,
                DeleteAccountType = result.MayDelete ? DeleteAccountType.CanDeleteAccount : DeleteAccountType.CannotDeleteAccount
            };
            
            await NavigationService.Navigate<DeleteAccountViewModel, DeleteAccountNavigationParameter>(deleteAccountNavigationParameter);
        }

        /// <summary>
        /// The bool from the dialog is ignored. On success NavigateToHome clears the loader; on
        /// failure HandleError does.
        /// </summary>
        private async Task HandleUnregister(bool ignore)
        {
            // Delay a bit to have the shadow framework time to show loader before blocking UI thread
            ShowBlockingLoader = true;
            await Task.Delay(200);

            await _userService.UnregisterUserAsync(NavigateToHome, HandleError);
        }

        /// <summary>
        /// A no-op kept so the dialog has a handler for the negative button.
        /// </summary>
        private Task HandleCancelUnregister(bool ignore)
        {
            // Do nothing
            return Task.CompletedTask;
        }

        /// <summary>
        /// A no-op handler for the dialog being closed without choosing a button.
        /// </summary>
        private Task HandleCloseAlert() 
        {
            // Do nothing
            return Task.CompletedTask;
        }

        /// <summary>
        /// Success path after unregistering. It records the logout event, clears the loader, resets
        /// the shortcuts and then navigates to HomeSubViewModel with CleanNavigate.
        /// </summary>
        private async Task NavigateToHome()
        {
            SendAnalytics(AnalyticsEvents.event_logout);
            ShowBlockingLoader = false;

            await ShortcutUtils.SetShortcutsAsync();
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        /// <summary>
        /// Unlike LogOutClicked, this passes no close handler, and the negative button is an inline
        /// no-op lambda. The dialog reuses the action box texts exposed as properties.
        /// </summary>
        private async Task ExecuteEditProfileCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_edit_personal_details);

            var dialogSettings = new DialogSettings()
            {
                TitleText = TextActionBoxTitle,
                BodyText = TextActionBoxSubtitle,
                PositiveButtonText = TextActionBoxConfirm,
                NegativeButtonText = TextService.Format(Messages.Messages.actions_cancel_message, TextType.Action)
            };

            await _dialogService.ShowDoubleButtonDialog(dialogSettings, OnConfirmActionBox, _ => Task.CompletedTask);
        }
        
        /// <summary>
        /// The loader covers the URL lookup. The URL goes to OnGetEditProfileUrlSuccess, and any
        /// failure status goes to HandleError.
        /// </summary>
        private async Task OnConfirmActionBox(bool ignore)
        {
            ShowBlockingLoader = true;
            
            await ExternalNavigationUtils.GetExternalUrlAsync(NavigationType.EditProfile, OnGetEditProfileUrlSuccess, HandleError);
        }

        /// <summary>
        /// Both branches clear the loader before anything is awaited, so it is not left on while
        /// the browser is open or a toast is shown. A null or empty URL, or BrowserUtils.OpenAsync
        /// returning false, ends in the same general error toast.
        /// </summary>
        private async Task OnGetEditProfileUrlSuccess(string editProfileUrl)
        {
            if (!string.IsNullOrEmpty(editProfileUrl))
            {
                ShowBlockingLoader = false;
                bool success = await BrowserUtils.OpenAsync(editProfileUrl, null);
                if (!success)
                {
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetEditProfileUrlSuccess));
                }
            }
            else
            {
                ShowBlockingLoader = false;
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetEditProfileUrlSuccess));
            }
        }

        /// <summary>
        /// Shared failure callback for the delete-account check, unregistering and the edit-profile
        /// URL lookup. It always clears the loader first. It then passes
        /// nameof(ExternalNavigationUtils.GetExternalUrlAsync) as the context name, whichever of
        /// those flows failed.
        /// </summary>
        private async Task HandleError(ServiceStatus status)
        {
            ShowBlockingLoader = false;
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(ExternalNavigationUtils.GetExternalUrlAsync));
        }

        #endregion
    }
}
