/*
 * Shows a read-only summary of the admin's personal information at the end of the onboarding
 * personal-information tabs, and lets the user confirm it or jump back to one tab to edit it. When
 * the tab appears, it requests contact, address, bank, SROI and profile data through the
 * onboarding service one after another. Each success callback stores its result in a backing field
 * without notifying bindings. UpdateViewAndHideLoaderWhenAllDataIsLoaded pushes every field to the
 * view once all pieces are present, while failure callbacks hide the blocking loader and pass the
 * status to the error-handling service on the main thread. Edit and back buttons publish tab
 * navigation messages naming a target sub view model, and continue submits the step and publishes
 * a finish message when the submit result is a success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    public class PersonalInformationConfirmationSubViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Set by both profile callbacks and used as the profile's part of the all-loaded check,
        /// because a retrieved profile may leave every profile field unset and so cannot be
        /// detected by a null test.
        /// </summary>
        private bool _profileRetrieved;

        /// <summary>
        /// Backs SroiValue; once the SROI success callback has run it is never null, since a null
        /// response is replaced by a NoAnswer default.
        /// </summary>
        private AdminSroi _adminSroi;

        #region Binding

        private AdminContact _adminContact;
        /// <summary>
        /// The success callback writes _adminContact directly, so bindings only see the value when
        /// the all-loaded step reassigns it through this setter; the same holds for
        /// AdminAddressResult and AdminBank.
        /// </summary>
        public AdminContact AdminContact
        {
            get => _adminContact;
            set
            {
                _adminContact = value;
                RaisePropertyChanged(nameof(AdminContact));
            }
        }

        private string _incomeType;
        public string incomeType
        {
            get => _incomeType;
            set => SetProperty(ref _incomeType, value);
        }

        private string _sroiValue;
        public string SroiValue
        {
            get => _sroiValue;
            set => SetProperty(ref _sroiValue, value);
        }

        private AdminAddressResult _adminAddressResult;
        public AdminAddressResult AdminAddressResult
        {
            get => _adminAddressResult;
            set
            {
                _adminAddressResult = value;
                RaisePropertyChanged(nameof(AdminAddressResult));
            }
        }

        private AdminBank _adminBank;
        public AdminBank AdminBank
        {
            get => _adminBank;
            set
            {
                _adminBank = value;
                RaisePropertyChanged(nameof(AdminBank));
            }
        }

        /// <summary>
        /// The profile callback fills the backing field and the all-loaded step copies it through
        /// this setter; it becomes true only when a profile came back with at least one editable
        /// field.
        /// </summary>
        private bool _showProfileSection;
        public bool ShowProfileSection
        {
            get => _showProfileSection;
            set
            {
                _showProfileSection = value;
                RaisePropertyChanged(nameof(ShowProfileSection));
            }
        }

        private string _firstName;
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                RaisePropertyChanged(nameof(FirstName));
                // ShowFirstName is computed from FirstName, so it has to be re-raised here or the
                // view keeps the old visibility.
                RaisePropertyChanged(nameof(ShowFirstName));
            }
        }

        /// <summary>
        /// A null or empty name hides the row; for example, when FirstName is not among the
        /// editable fields the backing field stays null and this is false.
        /// </summary>
        public bool ShowFirstName
        {
            get => !string.IsNullOrEmpty(FirstName);
        }

        private string _socialSecurityNumber;
        public string SocialSecurityNumber
        {
            get => _socialSecurityNumber;
            set
            {
                _socialSecurityNumber = value;
                RaisePropertyChanged(nameof(SocialSecurityNumber));
                // Re-raised for the same reason as ShowFirstName, since its value is derived from
                // this property.
                RaisePropertyChanged(nameof(ShowSocialSecurityNumber));
            }
        }

        public bool ShowSocialSecurityNumber
        {
            get => !string.IsNullOrEmpty(SocialSecurityNumber);
        }

        private bool _showBlockingLoader;
        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                SetProperty(ref _showBlockingLoader, value);
            }
        }


        /// <summary>
        /// Each label is formatted again on every read from its message resource and text type.
        /// </summary>
        public string BodyText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_body, TextType.Body);
        public string ProfileLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_profile_label, TextType.Label);
        public string ContactLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_contact_label, TextType.Label);
        public string AddressLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_address_label, TextType.Label);
        public string SROILabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_sroi_label, TextType.Label);
        public string BankNumberLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_banknumber_label, TextType.Label);
        public string CorrectValuesLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_correctvalue_label, TextType.Label);
        public string ButtonBackText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_button_no_action, TextType.Action);
        public string ButtonContinueText => TextService.Format(Messages.Messages.onboarding_personalinformation_confirmation_button_yes_action, TextType.Action);
        public string ImageResourceButtonChange => "basic_edit";
        public Color ImageResourceButtonTintColor => ColorSets.BrandColor;
        /// <summary>
        /// Chooses the label colour per brand; the RALRENOR variant uses a fixed grey while the
        /// others use the subtle body-text colour.
        /// </summary>
        public Color TextColorLabelTextFields => new OpcoOverrideColor(
            ColorSets.SubtleBodyText,
            MileFen.Core.Resources.OpcoColors.RalrenorColors.UIGrey60,
            ColorSets.SubtleBodyText);

        #endregion

        #region Commands

        /// <summary>
        /// Back goes to the contact tab, the same target as the contact edit button, but it sends
        /// no edit analytics event.
        /// </summary>
        public IMvxAsyncCommand ButtonBackClickedCommand => new MvxAsyncCommand(ExecuteButtonBackClickedCommandAsync);

        public IMvxAsyncCommand ButtonContinueClickedCommand => new MvxAsyncCommand(ExecuteButtonContinueClickedCommandAsync);

        public IMvxAsyncCommand ButtonChangeProfileClickedCommand => new MvxAsyncCommand(ExecuteButtonChangeProfileClickedCommandAsync);

        public IMvxAsyncCommand ButtonChangeContactClickedCommand => new MvxAsyncCommand(ExecuteButtonChangeContactClickedCommandAsync);

        public IMvxAsyncCommand ButtonChangeAddressClickedCommand => new MvxAsyncCommand(ExecuteButtonChangeAddressClickedCommandAsync);

        public IMvxAsyncCommand ButtonChangeBankNumberClickedCommand => new MvxAsyncCommand(ExecuteButtonChangeBankNumberClickedCommandAsync);

        public IMvxAsyncCommand ButtonChangeSROIlickedCommand => new MvxAsyncCommand(ExecuteButtonChangeSROIClickedCommandAsync);

        #endregion

        /// <summary>
        /// Returned by the analytics name override and also passed as the component name to the
        /// general error toast after a rejected submit.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.PersonalInformationConfirmation;

        private AdminSroi adminSroi = null;

        public PersonalInformationConfirmationSubViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// The override is async void, so its caller does not wait for the loading below; the
        /// loader is raised first and the five requests are awaited in sequence, and nothing here
        /// branches on a failure, so later requests are still made.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();

            ShowBlockingLoader = true;

            await _onboardingService.GetAdminContactAsync(
                onSuccessAsync: OnGetAdminContactSuccess,
                onFailureAsync: OnGetAdminContactFailure);

            await _onboardingService.GetAdminAddressAsync(
                onSuccessAsync: OnGetAdminAddressSuccess,
                onFailureAsync: OnGetAdminAddressFailure);

            await _onboardingService.GetAdminBankAsync(
                onSuccessAsync: OnGetAdminBankSuccess,
                onFailureAsync: OnGetAdminBankFailure);

            await _onboardingService.GetAdminSroiAsync(
                onSuccessAsync: OnGetAdminSRIOSucces,
                onFailureAsync: OnGetAdminSRIOFailure);

            // The profile is requested last; if the callbacks run in call order, the four earlier
            // all-loaded checks see _profileRetrieved still false, and this callback is the one
            // whose check passes.
            await _onboardingService.GetAdminProfileAsync(
                onSuccessAsync: OnGetAdminProfileSuccess,
                onFailureAsync: OnGetAdminProfileFailure);
        }

        /// <summary>
        /// Stores the value without raising PropertyChanged, so the view changes only when the
        /// all-loaded check passes; it returns a completed task because nothing is awaited.
        /// </summary>
        private Task OnGetAdminContactSuccess(AdminContact adminContact)
        {
            _adminContact = adminContact;
            UpdateViewAndHideLoaderWhenAllDataIsLoaded();
            return Task.CompletedTask;
        }

        private async Task OnGetAdminContactFailure(ServiceStatus serviceStatus)
        {
            // The loader is hidden here because the all-loaded check that would otherwise hide it
            // cannot pass while the contact is missing; the same holds in the other failure
            // callbacks.
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetAdminContactAsync");
            });
        }

        private Task OnGetAdminAddressSuccess(AdminAddressResult adminAddressResult)
        {
            _adminAddressResult = adminAddressResult;
            UpdateViewAndHideLoaderWhenAllDataIsLoaded();
            return Task.CompletedTask;
        }

        private async Task OnGetAdminAddressFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetAdminAddressAsync");
            });
        }

        private Task OnGetAdminBankSuccess(AdminBank adminBank)
        {
            _adminBank = adminBank;
            UpdateViewAndHideLoaderWhenAllDataIsLoaded();
            return Task.CompletedTask;
        }

        private async Task OnGetAdminBankFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetAdminBankAsync");
            });
        }

        private Task OnGetAdminSRIOSucces(AdminSroi adminSroi)
        {
            // A missing SROI answer becomes a NoAnswer record so the all-loaded check, which needs
            // _adminSroi to be non-null, can still pass and the summary shows the NoAnswer text.
            if (adminSroi == null)
            {
                _adminSroi = new AdminSroi()
                {
                    IncomePosition = IncomePositionType.NoAnswer
                };
            }
            else
            {
                _adminSroi = adminSroi;
            }

            // Unlike the other fields, SroiValue raises its change right away through SetProperty
            // instead of waiting for the all-loaded step.
            SroiValue = MessageUtils.GetText(_adminSroi.IncomePosition, TextService);
            UpdateViewAndHideLoaderWhenAllDataIsLoaded();
            return Task.CompletedTask;
        }

        private async Task OnGetAdminSRIOFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetAdminSroiAsync");
            });
        }

        private Task OnGetAdminProfileSuccess(GetAdminProfileResult getAdminProfileResult)
        {
            // Marked before the payload is inspected, so a profile with no editable fields still
            // counts as loaded.
            _profileRetrieved = true;

            var adminProfile = getAdminProfileResult.Profile;
            // With EditableFields null, the lifted comparison yields false, so a null profile or a
            // null or empty list leaves the profile section hidden.
            if (adminProfile != null && getAdminProfileResult.EditableFields?.Count > 0)
            {
                _showProfileSection = true;

                // Only fields listed as editable are copied; for example, EditableFields
                // containing just FirstName sets the name and leaves the social security number as
                // it was, so its row stays hidden if it was never set.
                if (getAdminProfileResult.EditableFields.Contains(AdminProfileFieldName.FirstName))
                {
                    _firstName = getAdminProfileResult.Profile.FirstName;
                }

                if (getAdminProfileResult.EditableFields.Contains(AdminProfileFieldName.SocialSecurityNumber))
                {
                    _socialSecurityNumber = getAdminProfileResult.Profile.SocialSecurityNumber;
                }
            }

            UpdateViewAndHideLoaderWhenAllDataIsLoaded();
            return Task.CompletedTask;
        }

        private async Task OnGetAdminProfileFailure(ServiceStatus serviceStatus)
        {
            // The profile counts as retrieved even on failure, so any later all-loaded check does
            // not wait on it.
            _profileRetrieved = true;
            ShowBlockingLoader = false;
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetAdminProfileAsync");
            });
        }

        private Task ExecuteButtonBackClickedCommandAsync()
        {
            _mvxMessenger.Publish(
                message: new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
                    PreviousStepToNavigateTo = typeof(PersonalInformationContactSubViewModel)
                });

            return Task.CompletedTask;
        }

        private async Task ExecuteButtonContinueClickedCommandAsync()
        {
            // The loader stays up until one of the submit callbacks hides it.
            ShowBlockingLoader = true;

            //Analytics
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "4.7",
                stepFlowName: AnalyticsEvents.value_step_flow_name_personal_information);

            // Submits the PersonalInformation step; the service reports back through the success
            // callback with a result value or through the failure callback with a status.
            await _onboardingService.SubmitAdminStepAsync(
                adminSubmitType: AdminSubmitType.PersonalInformation,
                onSuccessAsync: OnSubmitAdminStepSuccess,
                onFailureAsync: OnSubmitAdminStepFailure);
        }

        private Task ExecuteButtonChangeProfileClickedCommandAsync()
        {
            // The link title parameter carries the formatted label of the section being edited, so
            // the edit buttons are told apart in analytics only by that label text.
            SendAnalytics(AnalyticsEvents.event_tap_edit_on_info_check, new Dictionary<string, object>
            {
                {AnalyticsEvents.parameter_link_title, ProfileLabelText}
            });

            _mvxMessenger.Publish(
                message: new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
                    PreviousStepToNavigateTo = typeof(PersonalInformationProfileSubViewModel)
                });

            return Task.CompletedTask;
        }

        private Task ExecuteButtonChangeContactClickedCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_edit_on_info_check, new Dictionary<string, object>
            {
                {AnalyticsEvents.parameter_link_title, ContactLabelText}
            });

            _mvxMessenger.Publish(
                message: new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
                    PreviousStepToNavigateTo = typeof(PersonalInformationContactSubViewModel)
                });

            return Task.CompletedTask;
        }

        private Task ExecuteButtonChangeAddressClickedCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_edit_on_info_check, new Dictionary<string, object>
            {
                {AnalyticsEvents.parameter_link_title, AddressLabelText}
            });

            _mvxMessenger.Publish(
                message: new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
                    PreviousStepToNavigateTo = typeof(PersonalInformationAddressSubViewModel)
                });

            return Task.CompletedTask;
        }

        private Task ExecuteButtonChangeBankNumberClickedCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_edit_on_info_check, new Dictionary<string, object>
            {
                {AnalyticsEvents.parameter_link_title, BankNumberLabelText}
            });

            _mvxMessenger.Publish(
                message: new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
                    PreviousStepToNavigateTo = typeof(PersonalInformationBankSubViewModel)
                });

            return Task.CompletedTask;
        }

        private Task ExecuteButtonChangeSROIClickedCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_edit_on_info_check, new Dictionary<string, object>
            {
                {AnalyticsEvents.parameter_link_title, SROILabelText}
            });

            _mvxMessenger.Publish(
                message: new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.PreviousStep,
                    PreviousStepToNavigateTo = typeof(PersonalInformationSROISubViewModel)
                });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called when the service call itself succeeded; the result value still decides the
        /// outcome: only AdminSubmitResult.Success publishes Finish, and any other value shows a
        /// general error toast tagged with this component and method name.
        /// </summary>
        private async Task OnSubmitAdminStepSuccess(AdminSubmitResult adminSubmitResult)
        {
            ShowBlockingLoader = false;
            if (adminSubmitResult == AdminSubmitResult.Success)
            {
                _mvxMessenger.Publish(
                    message: new OnlineOnboardingTabNavigationMessage(this)
                    {
                        NavigationType = OnlineOnboardingTabNavigationType.Finish
                    });
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSubmitAdminStepSuccess));
            }
        }

        private async Task OnSubmitAdminStepFailure(ServiceStatus serviceStatus)
        {
            ShowBlockingLoader = false;
            // The handler runs on the main thread through InvokeOnMainThreadAsync and is awaited,
            // so this callback completes only after the handler does.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "SubmitAdminStepAsync");
            });
        }

        /// <summary>
        /// Acts as a gate that does nothing until contact, address, bank, SROI and profile are all
        /// in. It then hides the loader and reassigns each backing field through its property, so
        /// bindings get one PropertyChanged per property, including ShowFirstName and
        /// ShowSocialSecurityNumber through their source setters. Callers ignore the returned task.
        /// </summary>
        private Task UpdateViewAndHideLoaderWhenAllDataIsLoaded()
        {
            // These property getters read the same backing fields the callbacks filled, so no
            // notification has fired for them before this point.
            if (AdminContact != null
                && AdminAddressResult != null
                && AdminBank != null
                && _profileRetrieved
                && _adminSroi != null)
            {
                ShowBlockingLoader = false;

                // Assigning each field's own value back through its setter is what raises
                // PropertyChanged, which the callbacks skipped.
                AdminContact = _adminContact;
                AdminAddressResult = _adminAddressResult;
                AdminBank = _adminBank;
                FirstName = _firstName;
                SocialSecurityNumber = _socialSecurityNumber;
                ShowProfileSection = _showProfileSection;
            }

            return Task.CompletedTask;
        }
    }
}
