/*
 * Drives a tab where the user enters a bank account number, checked as an IBAN with IbanNet, then
 * sent to the onboarding service. When the tab first appears, the stored bank record is loaded
 * once; the success callback fills the field and validates it. Input is checked loosely while
 * typing and strictly on keyboard done or button press. The IsValidBankNumber setter drives the
 * button and field states through ToggleState. A submit whose returned validation list is empty
 * publishes a message to move to the next step. The loaded record and the UI state are saved to
 * and restored from the bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using MileFen.Core.Enums;
using IbanNet;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    public class PersonalInformationBankSubViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Holds the loaded record; while it is non-null, TabAppeared skips the fetch, and because
        /// it is restored from the bundle a restored tab does not fetch again either.
        /// </summary>
        private AdminBank _adminBank;
        /// <summary>
        /// Built here rather than injected, so every instance validates with IbanNet's default
        /// IbanValidator.
        /// </summary>
        private IIbanValidator _ibanValidator;
        private string _bankNumberValue;
		private bool _showBodyText;
        private MvxNotifyTask _loaderTask;
        private bool _isValidBankNumber;
        private InputFieldContentState _contentStateBankNumber;
        private InputFieldInteractionState _interactionStateBankNumber;
        /// <summary>
        /// Starts true so the button stays disabled until a number passes validation.
        /// </summary>
        private bool _isButtonDisabled = true;

        public static string AnalyticsComponentName => ScreenAnalytics.PersonalInformationBank;

        public string TitleText => TextService.Format(Messages.Messages.onboarding_personalinformation_bank_body, TextType.Body);
        public string BodyText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_body, TextType.Body);
        public string BankNumberLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_banknumber_label, TextType.Label);
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_personalinformation_button_next_action, TextType.Action);
        public string BankNumberErrorText => TextService.Format(Messages.Messages.onboarding_personalinformation_banknumber_invalid_label, TextType.Label);

        public string BankNumberValue
        {
            get => _bankNumberValue;
            set
            {
                SetProperty(ref _bankNumberValue, value);
            }
        }

        public bool ShowBodyText
        {
            get => _showBodyText;
            set
            {
                SetProperty(ref _showBodyText, value);
            }
        }

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// Raises the change notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsButtonDisabled
        {
            get => _isButtonDisabled;
            set
            {
                _isButtonDisabled = value;
                RaisePropertyChanged(nameof(IsButtonDisabled));
            }
        }

        /// <summary>
        /// Every assignment, including one with the same value, runs ToggleState before notifying,
        /// so setting false again re-applies the Error state and keeps the button disabled.
        /// </summary>
        public bool IsValidBankNumber
        {
            get => _isValidBankNumber;
            set
            {
                _isValidBankNumber = value;
                ToggleState(_isValidBankNumber);
                RaisePropertyChanged(nameof(IsValidBankNumber));
            }
        }

        public InputFieldContentState ContentStateBankNumber
        {
            get => _contentStateBankNumber;
            set
            {
                SetProperty(ref _contentStateBankNumber, value);
            }
        }

        /// <summary>
        /// When interaction returns to Normal while the field shows Error or Normal content, the
        /// state is reset to None with the button disabled; for example, content Error becomes
        /// None.
        /// </summary>
        public InputFieldInteractionState InteractionStateBankNumber
        {
            get => _interactionStateBankNumber;
            set
            {
                SetProperty(ref _interactionStateBankNumber, value);
                if (InteractionStateBankNumber == InputFieldInteractionState.Normal)
                {
                    if (ContentStateBankNumber != InputFieldContentState.Normal)
                    {
                        ResetStateForBankNumber();
                    }
                }
            }
        }

        /// <summary>
        /// Each read builds a new command; the submit work is wrapped in LoaderTask so bindings can
        /// observe its progress, and the command completes when that task does.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(() =>
        {
            CreateLoaderTask(ExecuteButtonClickedCommandAsync());
            return LoaderTask.Task;
        });

        public IMvxAsyncCommand KeyboardDoneButtonClicked => new MvxAsyncCommand(ExecuteKeyboardDoneButtonClickedAsync);

		public PersonalInformationBankSubViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _ibanValidator = new IbanValidator();
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Runs as async void from the tab lifecycle; the fetch happens only when no record is
        /// cached, and its outcome arrives through the two callbacks.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();
            if( _adminBank is null)
            {
                CreateLoaderTask(_onboardingService.GetAdminBankAsync(OnGetAdminBankSuccess, OnGetAdminBankFailure));
                await LoaderTask.Task;
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(_adminBank), _adminBank);
            SaveStateToBundle(bundle, nameof(BankNumberValue), BankNumberValue);
            SaveStateToBundle(bundle, nameof(ShowBodyText), ShowBodyText);
            SaveStateToBundle(bundle, nameof(IsButtonDisabled), IsButtonDisabled);
            SaveStateToBundle(bundle, nameof(IsValidBankNumber), IsValidBankNumber);
            SaveStateToBundle(bundle, nameof(ContentStateBankNumber), ContentStateBankNumber);
            SaveStateToBundle(bundle, nameof(InteractionStateBankNumber), InteractionStateBankNumber);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Order matters here: IsButtonDisabled is restored first, then the IsValidBankNumber
            // setter overwrites it through ToggleState; ContentStateBankNumber is restored
            // afterwards, so its saved value wins; and InteractionStateBankNumber comes last, so
            // its setter may reset the content to None.
            _adminBank = ReloadFromBundle(state, nameof(_adminBank), _adminBank);
            BankNumberValue = ReloadFromBundle(state, nameof(BankNumberValue), BankNumberValue);
            ShowBodyText = ReloadFromBundle(state, nameof(ShowBodyText), ShowBodyText);
            IsButtonDisabled = ReloadFromBundle(state, nameof(IsButtonDisabled), IsButtonDisabled);
            IsValidBankNumber = ReloadFromBundle(state, nameof(IsValidBankNumber), IsValidBankNumber);
            ContentStateBankNumber = ReloadFromBundle(state, nameof(ContentStateBankNumber), ContentStateBankNumber);
            InteractionStateBankNumber = ReloadFromBundle(state, nameof(InteractionStateBankNumber), InteractionStateBankNumber);
        }

        private async Task ExecuteButtonClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "4.5", AnalyticsEvents.value_step_flow_name_personal_information, null);

            // Validates again on press, so the current text decides the outcome even if the
            // keyboard done action never ran.
            FinalValidateBankAccount(BankNumberValue);
            if (IsValidBankNumber)
            {
                // Uppercases and drops all whitespace before sending, so "ab12 cd34" is sent as
                // "AB12CD34".
                string trimmedBankValue = new string(BankNumberValue.ToUpper().ToCharArray().Where(x => !Char.IsWhiteSpace(x)).ToArray());
                await _onboardingService.UpdateAdminBank(new AdminBank
                {
                    BankAccountNumber = trimmedBankValue
                },
                OnUpdateAdminBankSuccess, OnUpdateAdminBankFailure);
            }
            else
            {
                // Also reached for empty input: FinalValidateBankAccount first resets the content
                // to None, then this assignment switches it to Error with the button disabled.
                IsValidBankNumber = false;
            }
        }

        private Task OnUpdateAdminBankSuccess(List<AdminBankValidation> result)
        {
            // An empty validation list means the server accepted the number, and only then does
            // the flow move to the next step. A null list is treated the same as an empty one.
            result = result ?? new List<AdminBankValidation>();
            if (result?.Count == 0)
            {
                //Navigate to next step
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.NextStep
                });
            }
            else
            {
                // Only entries for BankAccountNumber change the UI; other field names are ignored,
                // and a non-empty list never navigates.
                foreach (AdminBankValidation validation in result)
                {
                    switch (validation.FieldName)
                    {
                        case AdminBankFieldName.BankAccountNumber:
                            IsValidBankNumber = false;
                            break;
                    }
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The error handler is invoked on the main thread, and it is passed the operation name as
        /// context.
        /// </summary>
        private async Task OnUpdateAdminBankFailure(Services.ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () => {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.UpdateAdminBank));
            }, true);
        }

        /// <summary>
        /// Runs the same strict validation as the button without submitting anything.
        /// </summary>
        private Task ExecuteKeyboardDoneButtonClickedAsync()
        {
			FinalValidateBankAccount(BankNumberValue);
			return Task.CompletedTask;
        }

        /// <summary>
        /// Valid input enables the button and shows Normal content; invalid input disables it and
        /// shows Error.
        /// </summary>
        private void ToggleState(bool isValidBank)
        {
            if (isValidBank)
            {
                IsButtonDisabled = false;
                ContentStateBankNumber = InputFieldContentState.Normal;
            }
            else
            {
                IsButtonDisabled = true;
                ContentStateBankNumber = InputFieldContentState.Error;
            }
        }

        /// <summary>
        /// ShowBodyText is computed before BankNumberValue is overwritten, so it is true only when
        /// the field was empty and the server returned a number. For example, with an empty field
        /// and a returned "AB12", it is true. The field is then replaced by the server value, even
        /// a null one, which validation treats as empty.
        /// </summary>
        private Task OnGetAdminBankSuccess(AdminBank adminBank)
        {
            _adminBank = adminBank;
            ShowBodyText = string.IsNullOrEmpty(BankNumberValue) && !string.IsNullOrEmpty(adminBank?.BankAccountNumber);
            BankNumberValue = adminBank?.BankAccountNumber;
            FinalValidateBankAccount(BankNumberValue);
            return Task.CompletedTask;
        }

        private async Task OnGetAdminBankFailure(Services.ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () => {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.GetAdminBankAsync));
            }, true);
        }

        /// <summary>
        /// Never shows an error: input that is empty, invalid, or typed while interaction is not
        /// Normal leaves content None with the button disabled. For example, a partial "AB1" gives
        /// None, and only a complete valid IBAN enables the button.
        /// </summary>
        public void ValidateBankAccountWhileTyping(string bankAccount)
        {
            if(string.IsNullOrEmpty(bankAccount) || InteractionStateBankNumber != InputFieldInteractionState.Normal)
            {
                ResetStateForBankNumber();
                return;
            }

            var isValid = ValidateBankAccount(bankAccount);
            if(isValid)
            {
                IsValidBankNumber = true;
            }
            else
            {
                ResetStateForBankNumber();
            }
        }

        /// <summary>
        /// Unlike the typing check, non-empty invalid input ends in the Error state; empty input
        /// only resets to None.
        /// </summary>
        public void FinalValidateBankAccount(string bankAccount)
        {
            if(string.IsNullOrEmpty(bankAccount))
            {
                ResetStateForBankNumber();
                return;
            }
            IsValidBankNumber = ValidateBankAccount(bankAccount);
        }

        private bool ValidateBankAccount(string bankAccount)
        {
            // Uppercasing lets a lowercase country code pass, but whitespace is not stripped here
            // as it is before submitting.
            var result = _ibanValidator.Validate(bankAccount?.ToUpper());
            return result.IsValid;
        }

        /// <summary>
        /// None differs from Error: it clears any error display, yet the button stays disabled.
        /// </summary>
        private void ResetStateForBankNumber()
        {
            IsButtonDisabled = true;
            ContentStateBankNumber = InputFieldContentState.None;
        }

        /// <summary>
        /// The passed task is already running when it arrives; MvxNotifyTask only observes its
        /// completion so bindings can follow it.
        /// </summary>
        private void CreateLoaderTask(Task asyncTask)
        {
            LoaderTask = MvxNotifyTask.Create(async () => await asyncTask);
        }
    }
}
