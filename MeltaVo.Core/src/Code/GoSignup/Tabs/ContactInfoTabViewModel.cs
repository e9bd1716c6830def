/*
 * Drives the phone-number step of the Go signup tab flow. It keeps the entered number, the field's
 * validation look and the shared Next button in step, then sends the number to the server for
 * validation. Typing only checks that the field is non-empty. Leaving the field or pressing Next
 * runs the full format check in IsValidInput, which also sets the field's content state. Next
 * presses arrive as NextButtonClickedMessage broadcasts and are heard only while the view is
 * shown. The service callbacks then publish navigation, disabled-state or toast outcomes, and the
 * number is shared with other tabs through GoSignupTabBarViewModel.CurrentFormData.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Code.GoSignup.Tabs.Messages;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using static MeltaVo.Core.Code.Common.ScreenAnalytics;

namespace MeltaVo.Core.Code.GoSignup.Tabs;

public class ContactInfoTabViewModel : BaseTabViewModel
{
    /// <summary>
    /// Also passed as the screen name for toasts and as the step name in analytics events.
    /// </summary>
    public static string AnalyticsComponentName = ScreenAnalytics.ContactInfoTabGoRegistration;

    private readonly IMvxMessenger _mvxMessenger;
    private readonly IGoRegistrationService _goRegistrationService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

    public string TitleText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_contact_title, TextType.Title);
    public string BodyText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_contact_body, TextType.Body);
    public string HintText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_contact_input_placeholder_label, TextType.Label);
    public string ErrorText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_contact_input_error_invalid_label, TextType.Label);
    private string _errorServerAlreadyRegisteredText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_serveralreadyregistered_error_label, TextType.Label);

    private string _phoneNumber;
    public string PhoneNumber
    {
        get => _phoneNumber;
        // A change only re-evaluates Next through IsButtonEnabled, which checks that the field is
        // non-empty and ignores the format. For example, typing "12" enables Next until the field
        // loses focus or Next is pressed, and then IsValidInput marks it Invalid and disables Next
        // again.
        set => SetProperty(ref _phoneNumber, value, UpdateNextButtonDisabledState);
    }
    
    /// <summary>
    /// Written by IsValidInput, by the focus handling below and by the service result handler, and
    /// restored from the bundle.
    /// </summary>
    private InputFieldContentState _phoneNumberContentState = InputFieldContentState.Default;
    public InputFieldContentState PhoneNumberContentState
    {
        get => _phoneNumberContentState;
        set => SetProperty(ref _phoneNumberContentState, value);
    }
    
    private InputFieldInteractionState _phoneNumberInteractionState;
    public InputFieldInteractionState PhoneNumberInteractionState
    {
        get => _phoneNumberInteractionState;
        // Focusing resets the look to Default, hiding any Invalid mark while the user edits.
        // Unfocusing runs the full validation. PropertyChanged is raised on every set, even when
        // the value is unchanged.
        set
        {
            _phoneNumberInteractionState = value;
            if (PhoneNumberInteractionState == InputFieldInteractionState.Focused)
            {
                PhoneNumberContentState = InputFieldContentState.Default;
            }

            if (PhoneNumberInteractionState == InputFieldInteractionState.Unfocused)
            {
                IsValidInput();
            }
            RaisePropertyChanged(() => PhoneNumberInteractionState);
        }
    }
    
    /// <summary>
    /// Holds the notify task of the latest Next press; MvxNotifyTask exposes its completion and
    /// error state for binding.
    /// </summary>
    private MvxNotifyTask _loaderTask;
    public MvxNotifyTask LoaderTask
    {
        get => _loaderTask;
        set => SetProperty(ref _loaderTask, value);
    }
    
    /// <summary>
    /// Non-null only while subscribed. MvvmCross messenger subscriptions are held weakly by
    /// default, so keeping the token in this field keeps the handler alive.
    /// </summary>
    private MvxSubscriptionToken _tokenNextButtonClicked;

    public ContactInfoTabViewModel(
        IMvxMessenger mvxMessenger,
        IGoRegistrationService goRegistrationService,
        IServiceErrorHandlingService serviceErrorHandlingService
    )
    {
        _mvxMessenger = mvxMessenger;
        _goRegistrationService = goRegistrationService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    /// <summary>
    /// Only the number and its content state are saved; the interaction state starts over after a
    /// restore.
    /// </summary>
    protected override void SaveStateToBundle(MvvmCross.ViewModels.IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        SaveStateToBundle(bundle, nameof(PhoneNumber), PhoneNumber);
        SaveStateToBundle(bundle, nameof(PhoneNumberContentState), PhoneNumberContentState);
    }

    protected override void ReloadFromBundle(MvvmCross.ViewModels.IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        // Assigning through the property also republishes the Next button state for the restored
        // number.
        PhoneNumber = ReloadFromBundle(state, nameof(PhoneNumber), PhoneNumber);
        PhoneNumberContentState = ReloadFromBundle(state, nameof(PhoneNumberContentState), PhoneNumberContentState);
    }

    public override void TabAppeared()
    {
        base.TabAppeared();

        // The field is filled from the shared form data only when it is blank, so a number typed
        // or restored earlier is not overwritten when the user comes back to this tab. The
        // IsValidInput call that follows then sets the field look and Next to match.
        if (string.IsNullOrWhiteSpace(PhoneNumber))
        {
            PhoneNumber = GoSignupTabBarViewModel.CurrentFormData?.PhoneNumber;
        }
            
        IsValidInput();
    }

    public override async void ViewAppeared()
    {
        base.ViewAppeared();

        await SubscribeToTabBarMessages();
    }

    public override void ViewDisappeared()
    {
        UnsubscribeFromTabBarMessages();

        base.ViewDisappeared();
    }
    
    private Task SubscribeToTabBarMessages()
    {
        // The null check stops repeated ViewAppeared calls from adding a second handler.
        if (_tokenNextButtonClicked == null)
        {
            _tokenNextButtonClicked =
                _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);
        }

        return Task.CompletedTask;
    }

    private Task UnsubscribeFromTabBarMessages()
    {
        if (_tokenNextButtonClicked != null)
        {
            _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
            // Cleared so that the next ViewAppeared subscribes again.
            _tokenNextButtonClicked = null;
        }

        return Task.CompletedTask;
    }
    
    private void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
    {
        // Next presses are broadcast to every tab, so each tab ignores messages meant for another
        // runtime type.
        if (message.ForTabType != GetType())
            return;

        // Going through the setter runs IsValidInput at once, before the async work starts, so the
        // field look updates immediately.
        PhoneNumberInteractionState = InputFieldInteractionState.Unfocused;
        LoaderTask = MvxNotifyTask.Create(async () =>
        {
            // A true result also means CurrentFormData was non-null, which the write below relies
            // on.
            if (IsValidInput())
            {
                GoSignupTabBarViewModel.CurrentFormData.PhoneNumber = PhoneNumber;
                await _goRegistrationService.ValidateRegistrationContactAsync(
                    new RegistrationData {Phone = GoSignupTabBarViewModel.CurrentFormData.PhoneNumber},
                    OnValidateRegistrationContactSuccess, OnValidateRegistrationContactError);
            }
        });
    }
    
    private void UpdateNextButtonDisabledState()
    {
        _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, !IsButtonEnabled()));
    }
    
    private bool IsButtonEnabled()
    {
        return GoSignupTabBarViewModel.CurrentFormData != null && !string.IsNullOrEmpty(PhoneNumber);
    }
    
    /// <summary>
    /// Besides returning the result, this sets PhoneNumberContentState and publishes the Next
    /// disabled state. Missing form data disables Next and leaves the field as it is. A blank
    /// number resets the field to Default. Otherwise the ValidationUtils result decides: Valid with
    /// Next enabled, or Invalid with Next disabled.
    /// </summary>
    private bool IsValidInput()
    {
        if (GoSignupTabBarViewModel.CurrentFormData == null)
        {
            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
            return false;
        }
        
        // Whitespace counts as blank here but not in IsButtonEnabled. Typing "   " first enables
        // Next through the setter, and the next validation disables it again.
        if (string.IsNullOrWhiteSpace(PhoneNumber))
        {
            PhoneNumberContentState = InputFieldContentState.Default;
            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
            return false;
        }
        
        bool isValid = ValidationUtils.MobilePhoneValidationResult(PhoneNumber) == PhoneValidationResult.Success;
        if (isValid)
        {
            PhoneNumberContentState = InputFieldContentState.Valid;
            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, false));
            return true;
        }

        PhoneNumberContentState = InputFieldContentState.Invalid;
        _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
        return false;
    }
    
    /// <summary>
    /// Handles the answer to the contact check. Success records analytics and moves to the next
    /// step. AlreadyRegistered shows a toast and returns to home. Any other result disables Next
    /// and reports the problem either on the field or as a general toast.
    /// </summary>
    private async Task OnValidateRegistrationContactSuccess(GoRegisterResultEnum goRegisterResultEnum,
        List<GoRegisterMissingDataEnum> missingDataEnums)
    {
        if (goRegisterResultEnum == GoRegisterResultEnum.Success)
        {
            // Analytics reports this as step "7" of the signup.
            SendAnalytics(AnalyticsEvents.event_go_signup_step_phonenumber, new Dictionary<string, object>
            {
                {AnalyticsEvents.parameter_step_number, 7.ToString()},
                {AnalyticsEvents.parameter_step_name, AnalyticsComponentName}
            });
            
            _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep));
            return;
        }
        
        if (goRegisterResultEnum == GoRegisterResultEnum.AlreadyRegistered)
        {
            await AppToastService.ShowToast(_errorServerAlreadyRegisteredText, AnalyticsComponentName);
            _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.BackToHome));
            return;
        }

        // For other results the missing-data list comes first. MissingPhoneNumber marks the field
        // Invalid and MissingUnknown shows a general toast, and both happen when both are listed.
        // A non-empty list with neither value only disables Next. InvalidPhoneNumber is checked
        // only when the list is null or empty.
        _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
        if (missingDataEnums?.Count > 0)
        {
            if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingPhoneNumber))
            {
                PhoneNumberContentState = InputFieldContentState.Invalid;
            }
            
            if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingUnknown))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
            }
        }
        else if (goRegisterResultEnum == GoRegisterResultEnum.InvalidPhoneNumber)
        {
            PhoneNumberContentState = InputFieldContentState.Invalid;
        }
        else
        {
            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
        }
    }
    
    /// <summary>
    /// Service failures go to the shared handler, tagged with the name of the service method that
    /// failed.
    /// </summary>
    private Task OnValidateRegistrationContactError(ServiceStatus serviceStatus)
    {
        return _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, serviceCallMethodName: nameof(_goRegistrationService.ValidateRegistrationContactAsync));
    }
}
