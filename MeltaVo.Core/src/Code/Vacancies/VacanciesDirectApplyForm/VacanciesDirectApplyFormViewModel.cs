/*
 * Runs the direct-apply form for one vacancy, from its opening data through sending the
 * application. Prepare stores the navigation parameter. Initialize then deserializes the vacancy
 * and the earlier motivations from JSON, prefills email and phone, and builds the header greeting
 * from the current profile. The email and phone setters rerun phone validation and the
 * apply-button check, so every assignment keeps the button state current, including those made
 * during Initialize and bundle reload. Each time the view appears, it pulls a motivation picked on
 * the previous-motivations screen out of temporary storage. Sending calls the vacancy service with
 * two callbacks, and both switch to the main thread to navigate or show toasts.
 */
using System.Drawing;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Colors;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyPreviousMotivations;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyThankYou;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using static MeltaVo.Core.Utils.AnalyticsUtils;

namespace MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyForm
{
    public class VacanciesDirectApplyFormViewModel : BaseViewModel, IMvxViewModel<VacanciesDirectApplyNavigationParameter>
    {
        #region Private Fields
        private readonly IUserProfileService _userProfileService;
        private readonly IMvxJsonConverter _jsonConverter;

        private readonly IVacancyService _vacancyService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly ITemporaryDataService _temporaryDataService;

        /// <summary>
        /// Set only by Prepare, which runs before Initialize; while it is null, Initialize skips
        /// all prefilling.
        /// </summary>
        private VacanciesDirectApplyNavigationParameter _navigationParameter;
        /// <summary>
        /// Starts as an empty list so count checks work before anything is deserialized; Initialize
        /// and bundle reload replace it.
        /// </summary>
        private List<JobApplication> _previousMotivations = new();
        private bool _hasPreviousMotivations;
        private string _headerContentText;
        private string _emailText;
        private string _phoneNumberText;
        private string _motivationText;
        private InputFieldInteractionState _stateInputFieldEmail = InputFieldInteractionState.Default;
        private InputFieldContentState _contentStateInputFieldPhoneNumber = InputFieldContentState.Default;
        private InputFieldInteractionState _stateMotivationField = InputFieldInteractionState.Default;
        private bool _isApplyButtonDisabled;
        private bool _isPhoneNumberValid;
        /// <summary>
        /// Re-entry guard for sending: it is set before the service call and cleared in a finally
        /// block, so a second tap during a send is ignored.
        /// </summary>
        private bool _isSendingApplication;
        private VacancyItem _vacancyItem;

        /// <summary>
        /// Picks one of three header fills. The first and third are gradients whose start and end
        /// colors are equal, so they render as one flat color.
        /// </summary>
        private RgnGradientColor _headerBackgroundColor = new OpcoOverrideGradientColor(new RgnGradientColor(SolneriaColors.BrandPrimary, SolneriaColors.BrandPrimary, 180d),
            RalrenorColors.BrandPrimaryGradient1,
            new RgnGradientColor(PrinoraColors.BrandPrimary1, PrinoraColors.BrandPrimary1, 180d));
        #endregion

        #region Public Properties
        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesDirectApplyForm;

        /// <summary>
        /// These label properties call TextService.Format on every read; nothing is cached.
        /// </summary>
        public string KeyboardToolbarDoneButtonText => TextService.Format(MeltaVo.Core.Messages.Messages.actions_keyboard_toolbar_done_action, TextType.Action);

        public string ScreenTitle => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_title, TextType.Title);

        public string PhoneNumberTitle => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_phonenumber_label, TextType.Label);

        public string PhoneNumberHintText => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_phonenumber_hint_label, TextType.Label);

        public string PhoneNumberErrorText => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_phonenumber_errortext_label, TextType.Label);

        public string MotivationTitle => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_motivation_label, TextType.Label);

        public string MotivationHintText => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_motivation_hint_label, TextType.Label);

        public string UsePreviousMotivationText => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_motivation_previous_action, TextType.Action);

        public string ApplyButtonText => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_sendbutton_action, TextType.Action);

        public string DirectApplyAlreadyAppliedError => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_error_label_already_applied_label, TextType.Label);

        public string DirectApplyGeneralError => TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_error_label, TextType.Label);

        /// <summary>
        /// Returns the same static name that is passed to the toast service as the source of every
        /// toast on this screen.
        /// </summary>
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public bool HasPreviousMotivations
        {
            get => _hasPreviousMotivations;
            set 
            {
                _hasPreviousMotivations = value;
                RaisePropertyChanged(() => HasPreviousMotivations);
            }
        }

        public string ImageResourceUsePreviousMotivation => "basic_add";

        public Color UsePreviousMotivationTintColor => new OpcoOverrideColor(ColorSets.BrandColor, ColorSets.BrandColor, PrinoraColors.BrandPrimary4Shade20);

        public string HeaderContentText
        {
            get => _headerContentText;
            set
            {
                _headerContentText = value;
                RaisePropertyChanged(() => HeaderContentText);
            }
        }

        /// <summary>
        /// Every assignment re-evaluates the apply button, because a non-empty email is one of its
        /// conditions.
        /// </summary>
        public string EmailText
        {
            get => _emailText;
            set
            {
                _emailText = value;
                RaisePropertyChanged(() => EmailText);
                CheckShouldEnableApplyButton();
            }
        }

        /// <summary>
        /// Validation runs before the button check on purpose: CheckShouldEnableApplyButton reads
        /// IsPhoneNumberValid, which ValidatePhoneNumber sets.
        /// </summary>
        public string PhoneNumberText
        {
            get => _phoneNumberText;
            set
            {
                _phoneNumberText = value;
                RaisePropertyChanged(() => PhoneNumberText);
                ValidatePhoneNumber();
                CheckShouldEnableApplyButton();
            }
        }

        /// <summary>
        /// Unlike email and phone, the motivation has no effect on whether the apply button is
        /// enabled.
        /// </summary>
        public string MotivationText
        {
            get => _motivationText;
            set
            {
                _motivationText = value;
                RaisePropertyChanged(() => MotivationText);
            }
        }

        /// <summary>
        /// Initialize sets this to ContentDisabled when an email was prefilled, so the user can
        /// only type an email when none arrived.
        /// </summary>
        public InputFieldInteractionState StateInputFieldEmail
        {
            get => _stateInputFieldEmail;
            set 
            {
                _stateInputFieldEmail = value;
                RaisePropertyChanged(() => StateInputFieldEmail);
            }
        }

        public InputFieldContentState ContentStateInputFieldPhoneNumber
        {
            get => _contentStateInputFieldPhoneNumber;
            set
            {
                _contentStateInputFieldPhoneNumber = value;
                RaisePropertyChanged(() => ContentStateInputFieldPhoneNumber);
            }
        }

        public InputFieldInteractionState StateMotivationField
        {
            get => _stateMotivationField;
            set 
            {
                _stateMotivationField = value;
                RaisePropertyChanged(() => StateMotivationField);
            }
        }

        public bool IsApplyButtonDisabled
        {
            get => _isApplyButtonDisabled;
            set
            {
                _isApplyButtonDisabled = value;
                RaisePropertyChanged(() => IsApplyButtonDisabled);
            }
        }

        public bool IsPhoneNumberValid
        {
            get => _isPhoneNumberValid;
            set
            {
                _isPhoneNumberValid = value;
                RaisePropertyChanged(() => IsPhoneNumberValid);
            }
        }

        public VacancyItem VacancyItem
        {
            get => _vacancyItem;
            set
            {
                _vacancyItem = value;
                RaisePropertyChanged(() => VacancyItem);
            }
        }

        /// <summary>
        /// A new override object is built and converted to bool on every read.
        /// </summary>
        public bool HeaderHasCurve => new OpcoOverrideBool(false, true, false);

        public float CurveHeight => 20.0f;

        public RgnGradientColor HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set
            {
                _headerBackgroundColor = value;
                RaisePropertyChanged(() => HeaderBackgroundColor);
            }
        }

        public Color HeaderTextAndButtonTintColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, PrinoraColors.UIWhite);

        /// <summary>
        /// A new command is created on each read. Running it stores the wrapped send task in
        /// SendApplicationTask, so bindings can observe whether the send is running or has faulted.
        /// </summary>
        public IMvxAsyncCommand? SendApplicationCommand => MvxUtils.CreateAsyncCommand(() => SendApplicationTask = MvxNotifyTask.Create(ExecuteSendApplicationCommandAsync));
        
        /// <summary>
        /// Also created anew on each read; it runs ExecuteUsePreviousMotivationCommandAsync.
        /// </summary>
        public IMvxAsyncCommand? UsePreviousMotivationCommand => new MvxAsyncCommand(ExecuteUsePreviousMotivationCommandAsync);

        public MvxNotifyTask SendApplicationTask
        {
            get => _sendApplicationTask;
            // SetProperty raises a change notification only when the stored task actually changes.
            private set => SetProperty(ref _sendApplicationTask, value);
        }

        private MvxNotifyTask _sendApplicationTask;
        #endregion

        public VacanciesDirectApplyFormViewModel(IVacancyService vacancyService, IServiceErrorHandlingService serviceErrorHandlingService,
                IUserProfileService userProfileService, IMvxJsonConverter jsonConverter, ITemporaryDataService temporaryDataService)
        {
            _vacancyService = vacancyService;
            _userProfileService = userProfileService;
            _jsonConverter = jsonConverter;

            _serviceErrorHandlingService = serviceErrorHandlingService;

            _temporaryDataService = temporaryDataService;
        }

        #region IMvxViewModel implementation
        /// <summary>
        /// Only stores the parameter; all of the work that depends on it happens in Initialize.
        /// </summary>
        public void Prepare(VacanciesDirectApplyNavigationParameter parameter)
        {
            _navigationParameter = parameter;
        }

        /// <summary>
        /// Order matters: the vacancy comes first so analytics can use it, then email and phone are
        /// assigned through their setters, which validate. Motivations are read only when their
        /// JSON is non-empty, and HasPreviousMotivations becomes true when the list holds at least
        /// one entry.
        /// </summary>
        public async override Task Initialize()
        {
            await base.Initialize();

            if (_navigationParameter != null)
            {
                VacancyItem = _jsonConverter.DeserializeObject<VacancyItem>(_navigationParameter.VacancyItem);
                if (VacancyItem != null)
                {
                    // Begin-checkout analytics is sent only when the vacancy JSON produced an
                    // object.
                    eCommerce ecommerce = VacancyItem.GetEcommmerceForVacancy(
                        applType: AnalyticsEvents.value_appl_type_direct);
                    SendAnalytics(
                        AnalyticsEvents.event_begin_checkout,
                        parameters: ecommerce);
                }

                // These setters trigger validation. For example, a prefilled email and a valid
                // phone leave the button enabled, while an empty phone leaves it disabled.
                EmailText = _navigationParameter.Email;
                PhoneNumberText = _navigationParameter.PhoneNumber;

                if (!string.IsNullOrEmpty(_navigationParameter.PreviousMotivations))
                {
                    _previousMotivations = _jsonConverter.DeserializeObject<List<JobApplication>>(_navigationParameter.PreviousMotivations);
                    HasPreviousMotivations = _previousMotivations.Count > 0;
                }
            }

            // The email field is locked only when an email is present, whether it was prefilled or
            // set earlier.
            if (!string.IsNullOrEmpty(EmailText))
            {
                StateInputFieldEmail = InputFieldInteractionState.ContentDisabled;
            }

            UserProfile profile = _userProfileService.CurrentUserProfile();
            // The profile name is substituted into the placeholder of the formatted greeting
            // message.
            HeaderContentText = string.Format(TextService.Format(MeltaVo.Core.Messages.Messages.vacancies_directapplyform_headercontent_default, TextType.Default), profile.Name);

            // Run once more so the button state also holds when no parameter arrived and the email
            // and phone setters never ran.
            CheckShouldEnableApplyButton();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Fire-and-forget, repeated on every appearance, so a motivation chosen on the
            // previous-motivations screen shows up after returning; the discarded task's
            // exceptions are not observed here.
            _ = GetChosenPreviousMotivation();
        }

        /// <summary>
        /// Saves six values under nameof keys, which ReloadFromBundle must use too. The email field
        /// state and the navigation parameter are not saved.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(VacancyItem), VacancyItem);
            SaveStateToBundle(bundle, nameof(EmailText), EmailText);
            SaveStateToBundle(bundle, nameof(PhoneNumberText), PhoneNumberText);
            SaveStateToBundle(bundle, nameof(MotivationText), MotivationText);
            SaveStateToBundle(bundle, nameof(HasPreviousMotivations), HasPreviousMotivations);
            SaveStateToBundle(bundle, nameof(_previousMotivations), _previousMotivations);
        }

        /// <summary>
        /// Reads back the same keys as SaveStateToBundle. Assigning through the setters reruns
        /// phone validation and the apply-button check.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            VacancyItem = ReloadFromBundle(state, nameof(VacancyItem), VacancyItem);
            EmailText = ReloadFromBundle(state, nameof(EmailText), EmailText);
            PhoneNumberText = ReloadFromBundle(state, nameof(PhoneNumberText), PhoneNumberText);
            MotivationText = ReloadFromBundle(state, nameof(MotivationText), MotivationText);
            HasPreviousMotivations = ReloadFromBundle(state, nameof(HasPreviousMotivations), HasPreviousMotivations);
            _previousMotivations = ReloadFromBundle(state, nameof(_previousMotivations), _previousMotivations);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Loads the selection on a thread-pool thread under this fixed key. Only a non-empty
        /// chosen text replaces MotivationText, and the replacement happens on the main thread
        /// because the property is bound to the view.
        /// </summary>
        private Task GetChosenPreviousMotivation()
        {
            return Task.Run(async () =>
            {
                VacanciesDirectApplyPreviousMotivationsNavigationParameter parameter = await _temporaryDataService.LoadSelection<VacanciesDirectApplyPreviousMotivationsNavigationParameter>("VacanciesDirectApplyPreviousMotivationsKey");

                if (parameter != null)
                {
                    if (!string.IsNullOrEmpty(parameter.ChosenPreviousMotivation))
                    {
                        InvokeOnMainThread(() =>
                        {
                            MotivationText = parameter.ChosenPreviousMotivation;
                        });
                    }
                }
            });
        }

        /// <summary>
        /// The button is enabled only when email and phone are both non-empty and the phone passed
        /// validation. For example, email "x" with an empty phone leaves it disabled; motivation is
        /// never considered.
        /// </summary>
        private void CheckShouldEnableApplyButton()
        {
            if (!string.IsNullOrEmpty(EmailText) && !string.IsNullOrEmpty(PhoneNumberText) && IsPhoneNumberValid == true)
            {
                IsApplyButtonDisabled = false;
            } else
            {
                IsApplyButtonDisabled = true;
            }
        }

        /// <summary>
        /// With no earlier motivations the user gets a general-error toast. Otherwise the list is
        /// sent back out as JSON to the picker screen, and the choice returns through temporary
        /// storage when ViewAppeared runs.
        /// </summary>
        private async Task ExecuteUsePreviousMotivationCommandAsync()
        {
            if (_previousMotivations == null ||_previousMotivations.Count == 0)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteUsePreviousMotivationCommandAsync));

                return;
            }

            // If the converter is null, the null-conditional leaves the JSON null, and that null
            // is what the next screen receives.
            string previousMotivations = _jsonConverter?.SerializeObject(_previousMotivations);
            VacanciesDirectApplyPreviousMotivationsNavigationParameter parameter = new VacanciesDirectApplyPreviousMotivationsNavigationParameter()
                 {
                     PreviousMotivations = previousMotivations,
                 };

            await NavigationService.Navigate<VacanciesDirectApplyPreviousMotivationsViewModel, VacanciesDirectApplyPreviousMotivationsNavigationParameter>(parameter);
        }

        private async Task ExecuteSendApplicationCommandAsync()
        {
            // Without a vacancy there is no id to apply to, so the command silently does nothing.
            // A send that is already running is not started a second time.
            if (VacancyItem == null || _isSendingApplication)
            {
                return;
            }

            // The button is disabled before the await so it cannot be tapped again while the
            // request is in flight.
            _isSendingApplication = true;
            IsApplyButtonDisabled = true;
            try
            {
                // The outcome arrives through the callbacks rather than a return value: results go
                // to OnSendApplicationSuccessAsync and service failures to OnSendApplicationError.
                await _vacancyService.DirectApplyAsync(VacancyItem.Id, EmailText, PhoneNumberText, MotivationText, OnSendApplicationSuccessAsync, OnSendApplicationError);
            }
            finally
            {
                // This reset runs even if the call throws. The button is then recomputed from the
                // fields rather than simply re-enabled, so invalid input keeps it disabled.
                _isSendingApplication = false;
                CheckShouldEnableApplyButton();
            }
        }

        private async Task OnSendApplicationError(ServiceStatus status)
        {
            // The callback may arrive off the main thread, so error handling is marshalled there,
            // with the service method name passed as context.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IVacancyService.DirectApplyAsync));
            });
        }

        private async Task OnSendApplicationSuccessAsync(DirectApplyResultType result)
        {
            // Although we don't have some IEnumerables or containing these variables,
            // the whole UI update has to be done on main thread, because this is a callback:

            await InvokeOnMainThreadAsync(async () =>
            {
                // Success with a vacancy fetches a transaction id, sends purchase analytics and
                // opens the thank-you screen. AlreadyApplied and InvalidPhoneNumber each get their
                // own error text, MissingRequiredData and Error share the general text, and any
                // other value does nothing.
                switch (result)
                {
                    case DirectApplyResultType.Success:
                        if (VacancyItem != null)
                        {
                            string transactionId = await GetTransactionId(VacancyItem?.Id);
                            eCommerce ecommerce = VacancyItem.GetEcommmerceForVacancy(
                                applType: AnalyticsEvents.value_appl_type_direct,
                                transactionId: transactionId);
                            SendAnalytics(
                                AnalyticsEvents.event_purchase,
                                parameters: ecommerce);
                            await NavigationService.Navigate<VacanciesDirectApplyThankYouViewModel, VacancyItem>(VacancyItem);
                        }
                        else
                        {
                            // Reached only if the vacancy was cleared while the send was running.
                            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSendApplicationSuccessAsync));
                        }
                        break;
                    case DirectApplyResultType.AlreadyApplied:
                        await AppToastService?.ShowToast(DirectApplyAlreadyAppliedError, AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                        break;
                    case DirectApplyResultType.InvalidPhoneNumber:
                        await AppToastService?.ShowToast(PhoneNumberErrorText, AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                        break;
                    case DirectApplyResultType.MissingRequiredData:
                        await AppToastService?.ShowToast(DirectApplyGeneralError, AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                        break;
                    case DirectApplyResultType.Error:
                        await AppToastService?.ShowToast(DirectApplyGeneralError, AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                        break;
                }
            });
        }

        /// <summary>
        /// There are three outcomes. Invalid and non-empty marks the field invalid; success resets
        /// it and sets the flag to true; invalid and empty changes nothing, so a blank field shows
        /// no error. For example, typing a valid number and then clearing it leaves
        /// IsPhoneNumberValid true, but the button still disables through its empty-phone check.
        /// </summary>
        public void ValidatePhoneNumber()
        {
            PhoneValidationResult phoneValidationResult = ValidationUtils.ValidatePhoneNumber(PhoneNumberText);

            if (phoneValidationResult != PhoneValidationResult.Success && !string.IsNullOrEmpty(PhoneNumberText))
            {
                ContentStateInputFieldPhoneNumber = InputFieldContentState.Invalid;
                IsPhoneNumberValid = false;
            }
            else if (phoneValidationResult == PhoneValidationResult.Success)
            {
                ContentStateInputFieldPhoneNumber = InputFieldContentState.Default;
                IsPhoneNumberValid = true;
            }
        }
        #endregion
    }
}
