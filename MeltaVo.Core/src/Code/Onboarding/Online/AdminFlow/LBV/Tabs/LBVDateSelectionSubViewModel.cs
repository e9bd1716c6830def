/*
 * Drives the LBV tab where the user picks the start date for their tax reduction. Every assignment
 * to DatePickerSelectedDate recomputes the continue button's disabled flag and the date error
 * flag. The picker values and both flags are saved to and reloaded from the bundle. Continue sends
 * an LbvData to the onboarding service, with taxReduction false only when
 * LBVTabBarViewModel.ShowConfirmationPageOne is set. Success stores the date in
 * LBVTabBarViewModel.TaxReductionDate, where the confirmation tab reads it, and publishes
 * NextStep; failure goes to the error handling service.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using Text = MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs
{
    public class LBVDateSelectionSubViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Expression-bodied, so ScreenAnalytics is read again on each access.
        /// </summary>
        public static string AnalyticsComponentName => ScreenAnalytics.LbvDateSelection;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IMvxMessenger _mvxMessenger;

        private MvxNotifyTask _loaderTask;
        /// <summary>
        /// Starts as true so that continue stays disabled until a date has been picked.
        /// </summary>
        private bool _isButtonDisabled = true;
        private bool _showDateError;
        /// <summary>
        /// Null means no date has been chosen yet.
        /// </summary>
        private DateTime? _datePickerSelectedDate;
        private DatePickerContentState _datePickerContentState;

        // Text region
        #region Text
        public string BodyText => TextService.Format(Messages.Messages.onboarding_lbv_date_body, Text.TextType.Body);
        public string DatePickerHintText => TextService.Format(Messages.Messages.onboarding_lbv_date_picker_hint_label, Text.TextType.Label);
        public string DatePickerErrorText => TextService.Format(Messages.Messages.onboarding_lbv_date_picker_error_label, Text.TextType.Label);
        public string ButtonContinueText => TextService.Format(Messages.Messages.onboarding_lbv_date_button_next_action, Text.TextType.Action);
        public string DateTimeDialogConfirmButtonText => TextService.Format(Messages.Messages.onboarding_lbv_date_dialog_confirm_action, Text.TextType.Action);
        public string DateTimeDialogCloseButtonText => TextService.Format(Messages.Messages.onboarding_lbv_date_dialog_cancel_action, Text.TextType.Action);
        #endregion

        // Image region
        #region Images
        public FeedbackTextFieldState DateState => FeedbackTextFieldState.Error;
        /// <summary>
        /// Icon name only; the view resolves the image.
        /// </summary>
        public string ImageResourceCalendar => "basic_calendar";
        #endregion

        // Action region
        #region Action Commands
        public IMvxAsyncCommand ButtonContinueClickedCommand => new MvxAsyncCommand(ExecuteButtonContinueClickedCommandAsync);
        #endregion

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// Written only from the DatePickerSelectedDate setter and from bundle reload.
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

        public bool ShowDateError
        {
            get => _showDateError;
            set => SetProperty(ref _showDateError, value);
        }

        public DateTime? DatePickerSelectedDate
        {
            get => _datePickerSelectedDate; 
            set
            {
                _datePickerSelectedDate = value;
                // The time part is dropped before the comparison with today. Yesterday gives true
                // (disabled), while today or a later day gives false. A null date becomes
                // DateTime.MinValue, which is in the past, so it also disables the button.
                IsButtonDisabled = _datePickerSelectedDate.GetValueOrDefault().Date < DateTime.Today;
                // The error shows exactly when the button is disabled, so a past or missing date
                // always shows both.
                ShowDateError = IsButtonDisabled;
                // Raised after the dependent flags have been updated.
                RaisePropertyChanged(() => DatePickerSelectedDate);
            }
        }

        public DatePickerContentState DatePickerContentState
        {
            get => _datePickerContentState;
            set
            {
                _datePickerContentState = value;
                RaisePropertyChanged(() => DatePickerContentState);
            }
        }

        public LBVDateSelectionSubViewModel(IOnboardingService onboardingService,
        IServiceErrorHandlingService serviceErrorHandlingService, IMvxMessenger mvxMessenger)
        {
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _mvxMessenger = mvxMessenger;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // All four values are saved under their property names.
            SaveStateToBundle(bundle, nameof(DatePickerSelectedDate), DatePickerSelectedDate);
            SaveStateToBundle(bundle, nameof(DatePickerContentState), DatePickerContentState);
            SaveStateToBundle(bundle, nameof(IsButtonDisabled), IsButtonDisabled);
            SaveStateToBundle(bundle, nameof(ShowDateError), ShowDateError);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Order matters here. Assigning the date first recomputes the button and error flags,
            // and the next two lines then put back the saved flag values over those results.
            DatePickerSelectedDate = ReloadFromBundle(state, nameof(DatePickerSelectedDate), DatePickerSelectedDate);
            DatePickerContentState = ReloadFromBundle(state, nameof(DatePickerContentState), DatePickerContentState);
            IsButtonDisabled = ReloadFromBundle(state, nameof(IsButtonDisabled), IsButtonDisabled);
            ShowDateError = ReloadFromBundle(state, nameof(ShowDateError), ShowDateError);
        }

        private async Task ExecuteButtonContinueClickedCommandAsync()
        {
            // Step "5.6" is logged when continue is tapped, before the update is sent.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.6", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_user_input_date_selected);
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                // Both branches send the same date and differ only in taxReduction, which is false
                // just for the single-employer page. Both read DatePickerSelectedDate.Value, so
                // they need a chosen date, and the disabled button enforces that.
                if (LBVTabBarViewModel.ShowConfirmationPageOne)
                {
                    await _onboardingService.UpdateLbvData(new LbvData { taxReduction = false, taxReductionStartDate = DatePickerSelectedDate.Value }, OnUpdateLbvDataSuccess, OnUpdateLbvDataFailure);
                }
                else
                {
                    await _onboardingService.UpdateLbvData(new LbvData { taxReduction = true, taxReductionStartDate = DatePickerSelectedDate.Value }, OnUpdateLbvDataSuccess, OnUpdateLbvDataFailure);
                }
            });
            // Awaits the wrapped task stored in LoaderTask, which the loader binds to.
            await LoaderTask.Task;
        }

        private Task OnUpdateLbvDataSuccess()
        {
            // Stored in the static tab bar state before NextStep is published, so the confirmation
            // tab finds it when it appears.
            LBVTabBarViewModel.TaxReductionDate = DatePickerSelectedDate.Value;
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
            return Task.CompletedTask;
        }

        private async Task OnUpdateLbvDataFailure(ServiceStatus serviceStatus)
        {
            // The failure is handled on the main thread and tagged with the name of UpdateLbvData.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.UpdateLbvData));
            }, true);
        }
    }
}
