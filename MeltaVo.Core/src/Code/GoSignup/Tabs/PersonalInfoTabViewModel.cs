/*
 * Backs the personal-details step of a tabbed signup flow, holding first name, initials, optional
 * preposition, surname and date of birth along with per-field error and focus states for the view
 * to bind to. Each edit to a bound value republishes whether the shared Next button is disabled.
 * The tab hears the Next press only through a messenger subscription, which it holds while its
 * view is visible. On Next it checks the fields locally, copies them into the form data shared
 * through GoSignupTabBarViewModel, and asks the registration service to validate the person; the
 * result moves to the next tab, returns home, or marks fields in error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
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

namespace MeltaVo.Core.Code.GoSignup.Tabs
{
    public class PersonalInfoTabViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Used both to publish button-state and navigation messages and to subscribe to the tab
        /// bar's Next press.
        /// </summary>
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IGoRegistrationService _goRegistrationService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Static so other code can name this step without an instance; the success analytics event
        /// also sends it as the step name.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.PersonalInfoTabGoRegistration;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Built on each read rather than cached, so it is formatted by TextService at the moment
        /// the already-registered toast is shown.
        /// </summary>
        private string _errorServerAlreadyRegisteredText => TextService.Format(Core.Messages.Messages.go_registration_serveralreadyregistered_error_label, TextType.Label);
        private string _dateOfBirthErrorText;
        private string _firstName;
        private InputFieldContentState _firstNameContentState;
        private InputFieldInteractionState _firstNameInteractionState;
        private string _initials;
        private InputFieldContentState _intialsContentState;
        private InputFieldInteractionState _intialsInteractionState;
        private string _preposition;
        private string _surname;
        private InputFieldContentState _surnameContentState;
        private InputFieldInteractionState _surnameInteractionState;
        private DateTime? _dateOfBirth;
        private DatePickerContentState _dateOfBirthContentState;
        /// <summary>
        /// Wraps the asynchronous Next-press work so the view can bind to its running or finished
        /// state.
        /// </summary>
        private MvxNotifyTask _loaderTask;
        /// <summary>
        /// Holds the Next-press subscription; null means this tab is not subscribed, which the
        /// subscribe and unsubscribe helpers test so neither acts twice.
        /// </summary>
        private MvxSubscriptionToken _tokenNextButtonClicked;

        public string Title => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_title, TextType.Title);

        public string FirstNameTitle => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_firstName_label, TextType.Label);

        public string InitialsTitle => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_initials_label, TextType.Label);

        public string PrepositionOptinalTitle => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_optional_label, TextType.Label);

        public string PrepositionTitle => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_prefix_label, TextType.Label);

        public string FamilyNameTitle => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_lastName_label, TextType.Label);

        public string DateOfBirthTitle => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_dateOfBirth_label, TextType.Label);

        public string DateOfBirthFormatPlaceHolder => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_dateOfBirth_placeholder_default, TextType.Default);

        public string FirstNameErrorText => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_firstName_error_required_label, TextType.Label);

        public string SurnameErrorText => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_lastName_error_required_label, TextType.Label); 
        
        public string InitialsErrorText => TextService.Format(Core.Messages.Messages.go_registration_personalDetails_initials_error_required_label, TextType.Label);

        public Color TextColorLabelTextFields => ColorSets.SubtleBodyText;

        /// <summary>
        /// Set in RestoreFromData with the shared MinimalAge filled in, so the date error message
        /// shows the required age.
        /// </summary>
        public string DateOfBirthErrorText
        {
            get => _dateOfBirthErrorText;
            set => SetProperty(ref _dateOfBirthErrorText, value, () => { });
        }

        public string FirstName
        {
            get => _firstName;
            // The SetProperty callback re-evaluates the Next button state, so every change to a
            // bound value republishes whether the user may continue.
            set => SetProperty(ref _firstName, value, UpdateNextButtonDisabledState);
        }

        public InputFieldContentState FirstNameContentState
        {
            get => _firstNameContentState;
            set => SetProperty(ref _firstNameContentState, value);
        }

        /// <summary>
        /// The setters of the three interaction states follow one rule: when a field becomes
        /// Engaged, its content state goes back to Default, so focusing a field clears its error
        /// marking. Setting None, as the Next handler does, leaves any error in place.
        /// </summary>
        public InputFieldInteractionState FirstNameInteractionState
        {
            get => _firstNameInteractionState;
            set
            {
                SetProperty(ref _firstNameInteractionState, value);
                if (FirstNameInteractionState == InputFieldInteractionState.Engaged)
                {
                    FirstNameContentState = InputFieldContentState.Default;
                }
            }
        }

        public string Initials
        {
            get => _initials;
            set => SetProperty(ref _initials, value, UpdateNextButtonDisabledState);
        }

        public InputFieldContentState InitialsContentState
        {
            get => _intialsContentState;
            set => SetProperty(ref _intialsContentState, value);
        }

        public InputFieldInteractionState InitialsInteractionState
        {
            get => _intialsInteractionState;
            set
            {
                SetProperty(ref _intialsInteractionState, value);
                if (InitialsInteractionState == InputFieldInteractionState.Engaged)
                {
                    InitialsContentState = InputFieldContentState.Default;
                }
            }
        }

        /// <summary>
        /// Preposition is optional and never checked, but a change still republishes the button
        /// state.
        /// </summary>
        public string Preposition
        {
            get => _preposition;
            set => SetProperty(ref _preposition, value, UpdateNextButtonDisabledState);
        }

        public string Surname
        {
            get => _surname;
            set => SetProperty(ref _surname, value, UpdateNextButtonDisabledState);
        }

        public InputFieldContentState SurnameContentState
        {
            get => _surnameContentState;
            set => SetProperty(ref _surnameContentState, value);
        }

        public InputFieldInteractionState SurnameInteractionState
        {
            get => _surnameInteractionState;
            set
            {
                SetProperty(ref _surnameInteractionState, value);
                if (SurnameInteractionState == InputFieldInteractionState.Engaged)
                {
                    SurnameContentState = InputFieldContentState.Default;
                }
            }
        }

        public DateTime? DateOfBirth
        {
            get => _dateOfBirth;
            // Picking a date clears any date error before re-evaluating the button, because a new
            // date may fix an earlier invalid-age or missing-date error.
            set => SetProperty(ref _dateOfBirth, value, () =>
            {
                DateOfBirthContentState = DatePickerContentState.Default;
                UpdateNextButtonDisabledState();
            });
        }

        public DatePickerContentState DateOfBirthContentState
        {
            get => _dateOfBirthContentState;
            set => SetProperty(ref _dateOfBirthContentState, value);
        }

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        public PersonalInfoTabViewModel(
            IMvxMessenger mvxMessenger,
            IGoRegistrationService goRegistrationService,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _goRegistrationService = goRegistrationService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        /// <summary>
        /// Each value is stored under its property name; ReloadFromBundle reads the same keys, so
        /// renaming a property changes its key on both sides.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(FirstName), FirstName);
            SaveStateToBundle(bundle, nameof(FirstNameContentState), FirstNameContentState);
            SaveStateToBundle(bundle, nameof(Initials), Initials);
            SaveStateToBundle(bundle, nameof(InitialsContentState), InitialsContentState);
            SaveStateToBundle(bundle, nameof(Preposition), Preposition);
            SaveStateToBundle(bundle, nameof(Surname), Surname);
            SaveStateToBundle(bundle, nameof(SurnameContentState), SurnameContentState);
            SaveStateToBundle(bundle, nameof(DateOfBirth), DateOfBirth);
            SaveStateToBundle(bundle, nameof(DateOfBirthContentState), DateOfBirthContentState);
        }

        /// <summary>
        /// Each restored value is passed the current value as the third argument. Assigning through
        /// the properties runs their callbacks and publishes button-state messages.
        /// DateOfBirthContentState must be restored after DateOfBirth, because the DateOfBirth
        /// callback resets the date state to Default and would otherwise overwrite a restored
        /// Error.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            FirstName = ReloadFromBundle<string>(state, nameof(FirstName), FirstName);
            FirstNameContentState = ReloadFromBundle<InputFieldContentState>(state, nameof(FirstNameContentState), FirstNameContentState);
            Initials = ReloadFromBundle<string>(state, nameof(Initials), Initials);
            InitialsContentState = ReloadFromBundle<InputFieldContentState>(state, nameof(InitialsContentState), InitialsContentState);
            Preposition = ReloadFromBundle<string>(state, nameof(Preposition), Preposition);
            Surname = ReloadFromBundle<string>(state, nameof(Surname), Surname);
            SurnameContentState = ReloadFromBundle<InputFieldContentState>(state, nameof(SurnameContentState), SurnameContentState);
            DateOfBirth = ReloadFromBundle<DateTime?>(state, nameof(DateOfBirth), DateOfBirth);
            DateOfBirthContentState = ReloadFromBundle<DatePickerContentState>(state, nameof(DateOfBirthContentState), DateOfBirthContentState);
        }

        /// <summary>
        /// Refills any empty fields from the shared form data first, then publishes the button
        /// state, so that the button reflects the refilled values.
        /// </summary>
        public override void TabAppeared()
        {
            base.TabAppeared();
            RestoreFromData();
            UpdateNextButtonDisabledState();
        }
        
        /// <summary>
        /// async void because it overrides a void lifecycle method; the awaited subscribe returns
        /// an already-completed task.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            await SubscribeToTabBarMessages();
        }

        /// <summary>
        /// Unsubscribing here means a Next press while this view is hidden does not reach this tab.
        /// </summary>
        public override void ViewDisappeared()
        {
            UnsubscribeFromTabBarMessages();
            base.ViewDisappeared();
        }

        private Task SubscribeToTabBarMessages()
        {
            if (_tokenNextButtonClicked == null)
            {
                _tokenNextButtonClicked = _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);
            }

            return Task.CompletedTask;
        }

        private Task UnsubscribeFromTabBarMessages()
        {
            if (_tokenNextButtonClicked != null)
            {
                _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
                _tokenNextButtonClicked = null;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Each tab gets the same Next message, so only the one whose type matches ForTabType acts.
        /// The interaction states are dropped to None before validation, and any Error states set
        /// by the checks below stay shown.
        /// </summary>
        private void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
        {
            if (message.ForTabType != GetType())
            {
                return;
            }

            FirstNameInteractionState = InputFieldInteractionState.None;
            InitialsInteractionState = InputFieldInteractionState.None;
            SurnameInteractionState = InputFieldInteractionState.None;

            // IsValidInput marks every invalid field. Only if all pass are the local values copied
            // into the shared form data and sent for server validation. The request reads the
            // names back from that shared data but takes DateOfBirth from the local nullable
            // value.
            LoaderTask = MvxNotifyTask.Create(async () =>
                {
                    if (IsValidInput())
                    {
                        UpdateFormData();
                        await _goRegistrationService.ValidateRegistrationPersonAsync(
                            new RegistrationData()
                            {
                                FirstName = GoSignupTabBarViewModel.CurrentFormData.FirstName,
                                Surname = GoSignupTabBarViewModel.CurrentFormData.Surname,
                                Initials = GoSignupTabBarViewModel.CurrentFormData.Initials,
                                Insertion = GoSignupTabBarViewModel.CurrentFormData.Preposition,
                                DateOfBirth = DateOfBirth,
                            },
                            OnValidateRegistrationPersonSuccess,
                            OnValidateRegistrationPersonError);
                    }
                }
            );
        }

        /// <summary>
        /// Only fields that are empty here are overwritten. RestoreFromData uses
        /// IsNullOrWhiteSpace, so a value of only spaces counts as empty, and values the user typed
        /// on this tab win over the shared data. The date is copied only when none is picked and
        /// the stored string is non-empty.
        /// </summary>
        private void RestoreFromData()
        {
            if (GoSignupTabBarViewModel.CurrentFormData != null)
            {
                if (string.IsNullOrWhiteSpace(FirstName))
                {
                    FirstName = GoSignupTabBarViewModel.CurrentFormData.FirstName;
                }
                if (string.IsNullOrWhiteSpace(Surname))
                {
                    Surname = GoSignupTabBarViewModel.CurrentFormData.Surname;
                }
                if (string.IsNullOrWhiteSpace(Initials))
                {
                    Initials = GoSignupTabBarViewModel.CurrentFormData.Initials;
                }
                if (string.IsNullOrWhiteSpace(Preposition))
                {
                    Preposition = GoSignupTabBarViewModel.CurrentFormData.Preposition;
                }

                if (!DateOfBirth.HasValue && !string.IsNullOrEmpty(GoSignupTabBarViewModel.CurrentFormData.DateOfBirth))
                {
                    DateOfBirth = GoSignupTabBarViewModel.CurrentFormData.DateOfBirth.Convert();
                }

                DateOfBirthErrorText = TextService.Format(Core.Messages.Messages.go_registration_serverinvalidage_error_label, TextType.Label, GoSignupTabBarViewModel.CurrentFormData.MinimalAge);
            }
        }

        /// <summary>
        /// Called only after IsValidInput has passed, so DateOfBirth is non-null here and
        /// GetValueOrDefault returns the picked date before it is converted to the stored string
        /// form.
        /// </summary>
        private void UpdateFormData()
        {
            if (GoSignupTabBarViewModel.CurrentFormData == null)
            {
                return;
            }

            GoSignupTabBarViewModel.CurrentFormData.FirstName = FirstName;
            GoSignupTabBarViewModel.CurrentFormData.Surname = Surname;
            GoSignupTabBarViewModel.CurrentFormData.Initials = Initials;
            GoSignupTabBarViewModel.CurrentFormData.Preposition = Preposition;
            GoSignupTabBarViewModel.CurrentFormData.DateOfBirth = DateOfBirth.GetValueOrDefault().Convert();
        }

        private void UpdateNextButtonDisabledState()
        {
            UpdateNextButtonDisabledState(!AllowToContinue());
        }

        /// <summary>
        /// The same four checks as IsValidInput, but with no side effects, so it can run on every
        /// keystroke. It uses IsNullOrEmpty, so a name of only spaces counts as filled, and
        /// Preposition is not required.
        /// </summary>
        private bool AllowToContinue()
        {
            return !string.IsNullOrEmpty(FirstName) &&
                   !string.IsNullOrEmpty(Surname) &&
                   !string.IsNullOrEmpty(Initials) &&
                   IsDateOfBirthValid();
        }

        /// <summary>
        /// Other code receives this message with this tab as sender and the disabled flag; this tab
        /// does not toggle the button itself.
        /// </summary>
        private void UpdateNextButtonDisabledState(bool disabled)
        {
            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, disabled));
        }

        /// <summary>
        /// Every check runs rather than stopping at the first failure, so all invalid fields are
        /// marked Error in one pass. For example, an empty surname plus no date gives a count of 2,
        /// marks two fields and returns false.
        /// </summary>
        private bool IsValidInput()
        {
            var invalidFieldCount = 0;
            if (string.IsNullOrEmpty(FirstName))
            {
                invalidFieldCount++;
                FirstNameContentState = InputFieldContentState.Error;
            }
            if (string.IsNullOrEmpty(Surname))
            {
                invalidFieldCount++;
                SurnameContentState = InputFieldContentState.Error;
            }
            if (string.IsNullOrEmpty(Initials))
            {
                invalidFieldCount++;
                InitialsContentState = InputFieldContentState.Error;
            }
            if (!IsDateOfBirthValid())
            {
                invalidFieldCount++;
                DateOfBirthContentState = DatePickerContentState.Error;
            }

            return invalidFieldCount == 0;
        }

        /// <summary>
        /// A date is rejected when it is null, equal to default(DateTime), or falls on today's
        /// local date. For example, a picker left on today gives DateTime.Now.Date ==
        /// birthDate.Date and counts as not chosen. A date one day earlier passes here; the server
        /// then checks the age.
        /// </summary>
        private bool IsDateOfBirthValid()
        {
            if (DateOfBirth == null)
            {
                return false;
            }

            var birthDate = DateOfBirth.GetValueOrDefault();
            return birthDate != default && DateTime.Now.Date != birthDate.Date;
        }

        /// <summary>
        /// This handles every result value, not only success. Success logs step 8 and moves to the
        /// next tab. AlreadyRegistered shows a toast and returns home. Any other result disables
        /// Next, and it stays disabled until an edit re-evaluates the button.
        /// </summary>
        private async Task OnValidateRegistrationPersonSuccess(GoRegisterResultEnum goRegisterResultEnum, List<GoRegisterMissingDataEnum> missingDataEnums)
        {
            if (goRegisterResultEnum == GoRegisterResultEnum.Success)
            {
                SendAnalytics(AnalyticsEvents.event_go_signup_step_personal_details,
                        new Dictionary<string, object>
                        {
                            {AnalyticsEvents.parameter_step_number, 8.ToString()},
                            {AnalyticsEvents.parameter_step_name, AnalyticsComponentName}
                        });

                _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep));
            }
            else if (goRegisterResultEnum == GoRegisterResultEnum.AlreadyRegistered)
                {
                    // The toast is tagged with the home screen's component name because the flow
                    // then navigates back home.
                    await AppToastService.ShowToast(_errorServerAlreadyRegisteredText, HomeSubViewModel.AnalyticsComponentName, ToastState.Error, ToastDuration.Default, nameof(OnValidateRegistrationPersonSuccess));
                    // Published after the awaited toast, so navigation starts only once ShowToast
                    // completes.
                    _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.BackToHome));
                }
                else
                {
                    _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));

                    // The missing-data list takes precedence over the InvalidAge check. For
                    // example, InvalidAge with [MissingSurname] marks only the surname, and
                    // InvalidAge with an empty or null list marks the date.
                    if (missingDataEnums?.Count > 0)
                    {
                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingFirstName))
                        {
                            FirstNameContentState = InputFieldContentState.Error;
                        }

                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingInitials))
                        {
                            InitialsContentState = InputFieldContentState.Error;
                        }

                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingSurname))
                        {
                            SurnameContentState = InputFieldContentState.Error;
                        }

                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingDateOfBirth))
                        {
                            DateOfBirthContentState = DatePickerContentState.Error;
                        }

                        // MissingUnknown names no field, so a general error toast is the only
                        // feedback; other listed fields are still marked.
                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingUnknown))
                        {
                            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnValidateRegistrationPersonSuccess));
                        }
                    }
                    else if (goRegisterResultEnum == GoRegisterResultEnum.InvalidAge)
                    {
                        DateOfBirthContentState = DatePickerContentState.Error;
                    }
                    else
                    {
                        // Reached when the list is null or empty and the result is neither
                        // Success, AlreadyRegistered nor InvalidAge.
                        await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnValidateRegistrationPersonSuccess));
                    }
                }
            }
        /// <summary>
        /// A failed service call, as opposed to a negative result, goes to the shared error
        /// handler, tagged with the operation's name.
        /// </summary>
        private Task OnValidateRegistrationPersonError(ServiceStatus serviceStatus)
        {
            return _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_goRegistrationService.ValidateRegistrationPersonAsync));
        }
    }
}
