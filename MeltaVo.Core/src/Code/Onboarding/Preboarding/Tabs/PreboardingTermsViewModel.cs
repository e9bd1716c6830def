/*
 * Backs a preboarding terms tab: it supplies formatted texts, icon names and colors to the view,
 * keeps the start button disabled until the terms checkbox is ticked, and runs three commands.
 * Start asks the onboarding service to select the online process and wraps that call in a task the
 * view can observe. The service answers through one of two callbacks. The success callback checks
 * the result and publishes a next-step tab navigation message; the failure callback passes the
 * status to the error handling service. The accepted flag is written to and restored from the
 * state bundle.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Resources.Styles.Selectors;
using MeltaVo.Core.Code;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Messages;


namespace MeltaVo.Core.Code.Onboarding.Preboarding.Tabs
{
    public class PreboardingTermsViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IEnvironmentService _environmentService;
        private bool _termsAccepted;
        private MvxNotifyTask _loaderTask;

        private string _headerText => TextService.Format(Messages.Messages.preboarding_terms_header_title, TextType.Title);
        public string BodyText => TextService.Format(Messages.Messages.preboarding_terms_body, TextType.Body);
        public string BulletOneText => TextService.Format(Messages.Messages.preboarding_terms_bullet_one_label, TextType.Body);
        public string BulletTwoText => TextService.Format(Messages.Messages.preboarding_terms_bullet_two_label, TextType.Body);
        public string BulletThreeText => TextService.Format(Messages.Messages.preboarding_terms_bullet_three_label, TextType.Body);
        public string BulletFourText => TextService.Format(Messages.Messages.preboarding_terms_bullet_four_label, TextType.Body);
        public string AcceptTermsText => TextService.Format(Messages.Messages.preboarding_terms_accept_label, TextType.Label);
        public string ClickableLinkText => TextService.Format(Messages.Messages.preboarding_terms_accept_terms_label, TextType.Default);
        public string ButtonStartText => TextService.Format(Messages.Messages.preboarding_terms_button_start_action, TextType.Action);
        public string ButtonAppointmentText => TextService.Format(Messages.Messages.preboarding_terms_button_appointment_action, TextType.Action);

        //image resource name
        public string BulletOneImageResource => "basic_account_check";
        public string BulletTwoImageResource => "basic_briefcase";
        public string BulletThreeImageResource => "security_shield";
        public string BulletFourImageResource => "basic_education";

        //colors
        public Color BulletOneImageTintColor => ColorSets.BrandColor;
        public Color BulletTwoImageTintColor => ColorSets.BrandColor;
        public Color BulletThreeImageTintColor => ColorSets.Positive;
        public Color BulletFourImageTintColor => ColorSets.BrandColor;
        public Color TextColorListItems => ColorSets.TitleText;
        public Color ImageToggleButtonCheckedColor => SelectorStyles.CheckBoxSelectorStyle.ColorChecked;
        public Color ImageToggleButtonUncheckedColor => SelectorStyles.CheckBoxSelectorStyle.ColorUnChecked;
        public bool MultipleTextLinesForListItems => true;

        /// <summary>
        /// The backing field starts as true, so the button is disabled until the terms are
        /// accepted. The setter raises a change notification on every assignment, even when the
        /// value is the same.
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

        /// <summary>
        /// Setting this also sets IsButtonDisabled to the opposite value. For example, ticking the
        /// box sets true, which makes IsButtonDisabled false and enables the start button. The
        /// disabled flag is notified before TermsAccepted itself.
        /// </summary>
        public bool TermsAccepted
        {
            get => _termsAccepted;
            set
            {
                _termsAccepted = value;
                IsButtonDisabled = !TermsAccepted;
                RaisePropertyChanged(() => TermsAccepted);
            }
        }

        /// <summary>
        /// SetProperty raises a change notification only when a different task is assigned.
        /// </summary>
        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// Each read of these properties builds a new command instance, so a bound view gets a
        /// fresh command per read.
        /// </summary>
        public IMvxAsyncCommand LinkClickedCommand => new MvxAsyncCommand(ExecuteLinkClickedCommendAsync);
        public IMvxAsyncCommand ButtonStartClickCommand => new MvxAsyncCommand(ExecuteButtonStartClickCommandAsync);
        public IMvxAsyncCommand ButtonAppointmentClickCommand => new MvxAsyncCommand(ExecuteButtonAppointmentClickCommandAsync);

        /// <summary>
        /// This is a static field shared by all instances. It tags analytics events and the general
        /// error toasts shown by this tab.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.PreboardingTerms;
        private bool _isButtonDisabled = true;

        public PreboardingTermsViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService,IServiceErrorHandlingService serviceErrorHandlingService,
            IEnvironmentService environmentService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _environmentService = environmentService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Stores the flag under the property's name. ReloadFromBundle reads it back under the
            // same key.
            SaveStateToBundle(bundle, nameof(TermsAccepted), TermsAccepted);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Assigning through the property setter, not the field, also recomputes
            // IsButtonDisabled. A restored accepted state therefore re-enables the button.
            TermsAccepted = ReloadFromBundle(state, nameof(TermsAccepted), TermsAccepted);
        }

        #region Commands

        private async Task ExecuteButtonStartClickCommandAsync()
        {
            // The service receives both callbacks and decides which one to invoke. The view can
            // bind to LoaderTask while the call runs.
            LoaderTask = MvxNotifyTask.Create(_onboardingService.SelectOnboardingProcess(OnboardingProcessType.Online, OnSelectOnboardingFlowSuccess, OnSelectOnboardingFlowFailure));
            // Awaiting the wrapped task keeps the command running until the service call finishes.
            await LoaderTask.Task;
        }

        private async Task ExecuteButtonAppointmentClickCommandAsync()
        {
            //Navigate to the appointments Tab
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
        }

        private async Task ExecuteLinkClickedCommendAsync()
        {
            // Opens the terms URL supplied by the environment service and passes the link text
            // alongside it. A false result from the browser helper leads to the general error
            // toast below.
            bool success = await BrowserUtils.OpenAsync(_environmentService.DigitalOnboardingTermsUrl, ClickableLinkText, BrowserLaunchMode.SystemPreferred);

            if(!success)
            {
                // The toast is tagged with this component and method name.
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteLinkClickedCommendAsync));
            }
        }

        #endregion

        #region Callbacks
        
        private async Task OnSelectOnboardingFlowSuccess(SelectProcessTypeResult result)
        {
            // Only a Success result moves the flow forward. Any other value falls through to the
            // general error toast.
            if(result == SelectProcessTypeResult.Success)
            {
                //1.5 Online - Accept Terms - Screen
                AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "1.5", AnalyticsEvents.value_step_flow_name_preboarding, AnalyticsEvents.value_user_input_terms_accepted);

                // The analytics step is sent first. The message then carries this view model as
                // sender and the NextStep type, so the listening tab container can advance.
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.NextStep
                });
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSelectOnboardingFlowSuccess));
            }
        }

        private async Task OnSelectOnboardingFlowFailure(MeltaVo.Core.Services.ServiceStatus serviceStatus)
        {
            // The failure status is handled through InvokeOnMainThreadAsync. It is passed together
            // with the name of the service method that failed.
            await InvokeOnMainThreadAsync(async () => {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.SelectOnboardingProcess));
            }, true);
        }

        #endregion
    }
}
