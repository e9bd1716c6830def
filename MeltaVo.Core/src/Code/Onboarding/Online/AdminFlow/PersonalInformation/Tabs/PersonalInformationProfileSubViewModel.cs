/*
 * Loads the admin profile the first time the tab appears, shows its first name and social security
 * number, and lets the user edit only the fields the server lists as editable. The submit button
 * stays disabled while an editable field is empty. Submitting sends only the editable fields and
 * then either moves the tab flow to the next step or marks the fields the server rejected. A
 * "wrong information" dialog can restart identification or leave for the offline contact flow.
 * Field values, editability and content states are saved to the bundle and restored from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    public class PersonalInformationProfileSubViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Stays null until a profile load succeeds or a bundle restores it; TabAppeared checks for
        /// null, so a tab that reappears with a profile does not fetch it again.
        /// </summary>
        private AdminProfile _adminProfile;
        /// <summary>
        /// Replaced by CreateLoaderTask for each service call (profile load and update), so
        /// bindings follow only the latest request.
        /// </summary>
        private MvxNotifyTask _loaderTask;

        private bool _isButtonDisabled;
        private string _firstNameValue;
        private string _firstNameErrorText;
        private string _socialSecurityNumber;
        private string _bsnErrorText;
        private InputFieldContentState _contentStateFirstName;
        private InputFieldContentState _contentStateBsn;
        /// <summary>
        /// Both editable flags start false and are only ever set to true, by ProcessEditableFields.
        /// While a flag is false, its field never counts as empty and is left out of the update
        /// request.
        /// </summary>
        private bool _isFirstNameEditable;
        private bool _isSocialSecurityNumberEditable;

        public static string AnalyticsComponentName => ScreenAnalytics.PersonalInformationProfile;

        public string BodyText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_body, TextType.Body);

        public string ButtonText =>
            TextService.Format(Messages.Messages.onboarding_personalinformation_profile_button_action, TextType.Action);

        public string SomethingWrongText => TextService.Format(Messages.Messages
            .onboarding_personalinformation_profile_wrong_label, TextType.Action);

        public string FirstNameLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_firstname_label, TextType.Label);
        
        public string InitialsLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_initials_label, TextType.Label);

        public string LastNameLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_lastname_label, TextType.Label);

        public string BSNLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_bsn_label, TextType.Label);
        
        public string NationalityLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_nationality_label, TextType.Label);
        
        public string GenderLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_gender_label, TextType.Label);
        
        public string BirthDateLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_dob_label, TextType.Label);

        public string BsnExplanationLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_bsn_explanation_label, TextType.Label);
        
        public string UnknownErrorText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_validation_unknown_error_label, TextType.Label);

        public string RequiredErrorText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_validation_required_error_label, TextType.Label);
        
        public string InvalidBSNErrorText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_validation_invalidbsn_error_label, TextType.Label);
        
        public string NotAllowedErrorText => TextService.Format(Messages.Messages.onboarding_personalinformation_profile_validation_notallowed_error_label, TextType.Label);

        public string ListItemLeftImageResource { get; } = "basic_help";

        public string ListItemRightImageResource { get; } = string.Empty;

        public Color NavigationItemColor => ColorSets.BrandColor;

        public Color NavigationTextItemColor =>
            new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, ColorSets.BrandColor);

        public Color TextColorLabelTextFields =>
            new OpcoOverrideColor(ColorSets.SubtleBodyText, RalrenorColors.UIGrey60, ColorSets.SubtleBodyText);

        public AdminProfile AdminProfile
        {
            get => _adminProfile;
            set => SetProperty(ref _adminProfile, value);
        }

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// Unlike the other properties, this setter raises PropertyChanged on every assignment,
        /// even when the value is unchanged, because it does not go through SetProperty.
        /// </summary>
        public bool IsButtonDisabled
        {
            get => _isButtonDisabled;
            set
            {
                _isButtonDisabled = value;
                RaisePropertyChanged(() => IsButtonDisabled);
            }
        }

        public string FirstNameValue
        {
            get => _firstNameValue;
            // Passes UpdateButtonEnable to SetProperty as the after-change action, so editing the
            // first name recomputes both content states and the button state.
            set => SetProperty(ref _firstNameValue, value, UpdateButtonEnable);
        }

        public string FirstNameErrorText
        {
            // Falls back to the "required" text while no server message has been stored, which
            // matches the Error state UpdateButtonEnable sets for an empty editable field.
            get => string.IsNullOrEmpty(_firstNameErrorText) ? RequiredErrorText : _firstNameErrorText;
            set => SetProperty(ref _firstNameErrorText, value);
        }

        public string SocialSecurityNumber
        {
            get => _socialSecurityNumber;
            set => SetProperty(ref _socialSecurityNumber, value, UpdateButtonEnable);
        }

        public string BSNLabelError
        {
            // Same fallback as FirstNameErrorText: with no stored message, the required-field text
            // is shown.
            get => string.IsNullOrEmpty(_bsnErrorText) ? RequiredErrorText : _bsnErrorText;
            set => SetProperty(ref _bsnErrorText, value);
        }

        public InputFieldContentState ContentStateFirstName
        {
            get => _contentStateFirstName;
            set => SetProperty(ref _contentStateFirstName, value);
        }

        public InputFieldContentState ContentStateBsn
        {
            get => _contentStateBsn;
            set => SetProperty(ref _contentStateBsn, value);
        }

        public bool IsFirstNameEditable
        {
            get => _isFirstNameEditable;
            private set => SetProperty(ref _isFirstNameEditable, value);
        }

        public bool IsSocialSecurityNumberEditable
        {
            get => _isSocialSecurityNumberEditable;
            private set => SetProperty(ref _isSocialSecurityNumberEditable, value);
        }

        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);

        public IMvxAsyncCommand WrongInfoClickCommand => new MvxAsyncCommand(ExecuteWrongInfoClickCommandAsync);

        public IMvxAsyncCommand BsnExplanationCommand => new MvxAsyncCommand(NavigateToBsnExplanationAsyn);

        public PersonalInformationProfileSubViewModel(IMvxMessenger mvxMessenger,
            IOnboardingService onboardingService,
            IServiceErrorHandlingService serviceErrorHandlingService,
            IDialogService dialogService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _dialogService = dialogService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Fetches the profile only while AdminProfile is null. The service reports its outcome
        /// through the success and failure callbacks, and awaiting LoaderTask.Task keeps this
        /// method suspended until that call completes.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();
            if (AdminProfile == null)
            {
                CreateLoaderTask(_onboardingService.GetAdminProfileAsync(OnGetAdminProfileSuccess, OnGetAdminProfileFailure));
                await LoaderTask.Task;
            }
        }

        private Task OnGetAdminProfileSuccess(GetAdminProfileResult adminProfileResult)
        {
            AdminProfile = adminProfileResult.Profile;
            // These two assignments run UpdateButtonEnable while the editable flags may still be
            // false, so the empty checks ignore the fields at that moment. SetButtonState below
            // recomputes the button once ProcessEditableFields has set the flags.
            FirstNameValue = AdminProfile.FirstName;
            SocialSecurityNumber = AdminProfile.SocialSecurityNumber;
            ProcessEditableFields(adminProfileResult.EditableFields);
            // For example, if FirstName is editable and the profile has no first name, this sets
            // IsButtonDisabled to true.
            SetButtonState();
            return Task.CompletedTask;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Each value is stored under its property's name; ReloadFromBundle reads it back under
            // the same key.
            SaveStateToBundle(bundle, nameof(AdminProfile), AdminProfile);
            SaveStateToBundle(bundle, nameof(IsButtonDisabled), IsButtonDisabled);
            SaveStateToBundle(bundle, nameof(FirstNameValue), FirstNameValue);
            SaveStateToBundle(bundle, nameof(ContentStateFirstName), ContentStateFirstName);
            SaveStateToBundle(bundle, nameof(IsFirstNameEditable), IsFirstNameEditable);
            SaveStateToBundle(bundle, nameof(SocialSecurityNumber), SocialSecurityNumber);
            SaveStateToBundle(bundle, nameof(ContentStateBsn), ContentStateBsn);
            SaveStateToBundle(bundle, nameof(IsSocialSecurityNumberEditable), IsSocialSecurityNumberEditable);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Restoring FirstNameValue and SocialSecurityNumber goes through their setters, which
            // can run UpdateButtonEnable. That recomputes the content states and IsButtonDisabled
            // from whichever editable flags have been restored at that point, so the order of
            // these lines decides which values end up in effect.
            AdminProfile = ReloadFromBundle(state, nameof(AdminProfile), AdminProfile);
            IsButtonDisabled = ReloadFromBundle(state, nameof(IsButtonDisabled), IsButtonDisabled);
            FirstNameValue = ReloadFromBundle(state, nameof(FirstNameValue), FirstNameValue);
            ContentStateFirstName = ReloadFromBundle(state, nameof(ContentStateFirstName), ContentStateFirstName);
            IsFirstNameEditable = ReloadFromBundle(state, nameof(IsFirstNameEditable), IsFirstNameEditable);
            SocialSecurityNumber = ReloadFromBundle(state, nameof(SocialSecurityNumber), SocialSecurityNumber);
            ContentStateBsn = ReloadFromBundle(state, nameof(ContentStateBsn), ContentStateBsn);
            IsSocialSecurityNumberEditable = ReloadFromBundle(state, nameof(IsSocialSecurityNumberEditable), IsSocialSecurityNumberEditable);
        }

        /// <summary>
        /// Passes the failure to the shared error handler on the main thread, tagged with the
        /// service method's name.
        /// </summary>
        private async Task OnGetAdminProfileFailure(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus,
                    nameof(_onboardingService.GetAdminProfileAsync));
            }, true);
        }

        private async Task ExecuteButtonClickedCommandAsync()
        {
            // Records this onboarding analytics step before the request is sent, so the step is
            // recorded even when the update fails.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName,
                "4.2",
                AnalyticsEvents.value_step_flow_name_personal_information);

            // Only editable fields are copied; the others keep whatever defaults
            // AdminUpdateProfile has.
            AdminUpdateProfile profile = new AdminUpdateProfile();
            
            if(IsFirstNameEditable)
            {
                profile.FirstName = FirstNameValue;
            }

            if (IsSocialSecurityNumberEditable)
            {
                profile.SocialSecurityNumber = SocialSecurityNumber;
            }
            
            // The update request reports its outcome through the two callbacks, and LoaderTask
            // tracks the request for the view while it runs.
            CreateLoaderTask(_onboardingService.UpdateAdminProfile(profile, OnUpdateAdminProfileSuccess, OnUpdateAdminProfileFailure));
            await LoaderTask.Task;
        }

        /// <summary>
        /// A null or empty validation list means the server accepted the update, and the tab flow
        /// is told to advance to the next step. Otherwise nothing navigates, and each listed field
        /// is put into the Error state with a mapped message.
        /// </summary>
        private Task OnUpdateAdminProfileSuccess(List<AdminProfileValidation> result)
        {
            if (result == null || result.Count == 0)
            {
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.NextStep
                });
                return Task.CompletedTask;
            }

            // For example, [FirstName/FieldMissing,
            // SocialSecurityNumber/InvalidSocialSecurityNumber] leaves both fields in Error. First
            // name shows RequiredErrorText and the number field shows InvalidBSNErrorText. Other
            // field names match no case and are skipped, and fields not in the list keep their
            // current state.
            foreach (AdminProfileValidation validation in result)
            {
                switch (validation.FieldName)
                {
                    case AdminProfileFieldName.FirstName:
                        ContentStateFirstName = InputFieldContentState.Error;
                        FirstNameErrorText = GetErrorMessage(validation.ErrorCode);
                        break;

                    case AdminProfileFieldName.SocialSecurityNumber:
                        ContentStateBsn = InputFieldContentState.Error;
                        BSNLabelError = GetErrorMessage(validation.ErrorCode);
                        break;
                }
            }
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps a server error code to the localized message shown under a field; any unlisted code
        /// falls to UnknownErrorText.
        /// </summary>
        private string GetErrorMessage(AdminProfileErrorCode errorCode)
        {
            switch (errorCode)
            {
                case AdminProfileErrorCode.FieldMissing:
                    return RequiredErrorText;
                case AdminProfileErrorCode.InvalidSocialSecurityNumber:
                    return InvalidBSNErrorText;
                case AdminProfileErrorCode.NotAllowed:
                    return NotAllowedErrorText;
                default:
                    return UnknownErrorText;
            }
        }

        /// <summary>
        /// Same handling as the load failure, tagged with the update method's name.
        /// </summary>
        private async Task OnUpdateAdminProfileFailure(ServiceStatus serviceStatus)
        {
           await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus,
                    nameof(_onboardingService.UpdateAdminProfile));
            }, true);
        }
        
        /// <summary>
        /// Shows a three-button dialog built from localized texts. The four callbacks are the
        /// identification restart, two handlers that do nothing, and the hand-off to the offline
        /// contact flow.
        /// </summary>
        private async Task ExecuteWrongInfoClickCommandAsync()
        {
            await _dialogService.ShowTripleButtonDialog(new DialogSettings
                {
                    TitleText = TextService.Format(
                        Messages.Messages.onboarding_personalinformation_profie_dialog_title,
                        TextType.Title),
                    BodyText = TextService.Format(Messages.Messages.onboarding_personalinformation_profile_dialog_body,
                        TextType.Body),
                    PositiveButtonText = TextService.Format(
                        Messages.Messages.onboarding_personalinformation_profile_dialog_positive_action,
                        TextType.Action),
                    NeutralButtonText = TextService.Format(
                        Messages.Messages.onboarding_personalinformation_profile_dialog_neutral_action,
                        TextType.Action),
                    NegativeButtonText = TextService.Format(
                        Messages.Messages.onboarding_personalinformation_profile_dialog_negative_action,
                        TextType.Action)
                },
                OnRetakePhotos,
                OnCancelButtonClicked,
                OnContactButtonClicked,
                OnCloseButtonClicked);
        }
        
        /// <summary>
        /// Opens the explanation screen for the social security number field.
        /// </summary>
        private Task NavigateToBsnExplanationAsyn() => NavigationService.Navigate<BsnExplanationViewmodel>();

        /// <summary>
        /// The checkbox state passed by the dialog is not used; the restart outcome goes to the two
        /// callbacks below.
        /// </summary>
        private async Task OnRetakePhotos(bool isChecked)
        {
            await _onboardingService.RestartIdentificationAsync(OnRestartIdentificationSuccess,
                OnRestartIdentificationError);
        }
        
        /// <summary>
        /// Publishes Finish so the tab flow can wrap up before the offline preboarding screen opens
        /// in its Contact mode.
        /// </summary>
        private async Task OnContactButtonClicked()
        {
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.Finish
            });
            
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(
                OnboardingOfflineProcessType.Contact);
        }

        /// <summary>
        /// Do-nothing handlers, so these dialog actions cause no change in this view model.
        /// </summary>
        private Task OnCancelButtonClicked(bool isChecked) => Task.CompletedTask;
        
        private Task OnCloseButtonClicked() => Task.CompletedTask;
        
        /// <summary>
        /// Only IdentificationRestartResult.Success ends this tab flow and reopens document
        /// verification; any other result shows a general error toast and stays on this screen.
        /// </summary>
        private async Task OnRestartIdentificationSuccess(IdentificationRestartResult result)
        {
            if (result == IdentificationRestartResult.Success)
            {
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.Finish
                });

                await NavigationService.Navigate<DocumentVerificationTabBarViewModel>();
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnRestartIdentificationSuccess));
            }
        }
        
        /// <summary>
        /// A service failure during the restart goes to the shared error handler, tagged with the
        /// restart method's name.
        /// </summary>
        private async Task OnRestartIdentificationError(ServiceStatus serviceStatus)
        {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus,
                nameof(_onboardingService.RestartIdentificationAsync));
        }
        
        /// <summary>
        /// Wraps the task returned by a service call in an MvxNotifyTask, so the view can bind to
        /// its running, completed or faulted state. Callers then await LoaderTask.Task.
        /// </summary>
        private void CreateLoaderTask(Task asyncTask)
        {
            LoaderTask = MvxNotifyTask.Create(async () => await asyncTask);
        }

        /// <summary>
        /// Turns on the editable flag for each listed field. Fields not listed keep their current
        /// flag, and unknown enum values match no case and are ignored.
        /// </summary>
        private void ProcessEditableFields(IEnumerable<AdminProfileFieldName> editableFields)
        {
            foreach (AdminProfileFieldName editableField in editableFields)
            {
                switch (editableField)
                {
                    case AdminProfileFieldName.FirstName:
                        IsFirstNameEditable = true;
                        break;
                    case AdminProfileFieldName.SocialSecurityNumber:
                        IsSocialSecurityNumberEditable = true;
                        break;

                }
            }
        }

        /// <summary>
        /// Puts a field into Error when it is editable and empty, and into Normal otherwise.
        /// Editing a field that the server marked in error therefore returns it to Normal. The
        /// button state is then recomputed.
        /// </summary>
        private void UpdateButtonEnable()
        {
            ContentStateFirstName = FirstNameValueEmpty() ? InputFieldContentState.Error : InputFieldContentState.Normal;
            ContentStateBsn = SocialSecurityNumberValueEmpty()
                ? InputFieldContentState.Error
                : InputFieldContentState.Normal;

            SetButtonState();
        }

        private void SetButtonState()
        {
            // For example, with only FirstName editable and FirstNameValue "", this is true. With
            // both fields non-editable it is false, whatever the values are.
            IsButtonDisabled = FirstNameValueEmpty() || SocialSecurityNumberValueEmpty();
        }

        private bool FirstNameValueEmpty()
        {
            // A non-editable first name never counts as empty, so a missing read-only value does
            // not block submission.
            return IsFirstNameEditable && string.IsNullOrEmpty(FirstNameValue);
        }

        private bool SocialSecurityNumberValueEmpty()
        {
            // Same rule for the social security number: it counts as empty only when it is
            // editable and null or "".
            return IsSocialSecurityNumberEditable && string.IsNullOrEmpty(SocialSecurityNumber);
        }
    }
}
