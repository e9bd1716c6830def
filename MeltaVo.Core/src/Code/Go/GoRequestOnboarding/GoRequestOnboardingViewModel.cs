/*
 * Shows the onboarding request screen for one Go job and sends the request through the Go service
 * when the bottom sheet button is tapped. The job comes in through Prepare and survives view model
 * recreation through the bundle state. The service call runs inside LoaderTask so the view can
 * bind a loader to it. It answers through two callbacks: one with a result type that picks the
 * toast and whether the screen closes, one with a failure status that goes to the shared error
 * handling.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Go.GoRequestOnboarding
{
    /// <summary>
    /// Explains the onboarding a Go job needs and sends the request for it. A sent (or already
    /// sent) request is handed to the job detail through the "SuccessfullyRequestedOnboarding"
    /// selection, which GoDetailViewModel reads when it appears again.
    /// </summary>
    [Modal]
    public class GoRequestOnboardingViewModel : BaseViewModel<GoRequestOnboardingNavigationParameter>
    {
        /// <summary>
        /// The value stored under this key is the JSON text of true, and it is written only for the
        /// Success and AlreadyRequested results.
        /// </summary>
        private const string SuccessfullyRequestedOnboardingKey = "SuccessfullyRequestedOnboarding";

        private readonly IGoService _goService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Set in Prepare or restored from the bundle; when no parameter was passed it is null and
        /// is handed to the service as null.
        /// </summary>
        private GoJob _goJob;
        private MvxNotifyTask _loaderTask;

        public static string AnalyticsComponentName => ScreenAnalytics.GoRequestOnboarding;

        public GoRequestOnboardingViewModel(IGoService goService, ITemporaryDataService temporaryDataService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _goService = goService;
            _temporaryDataService = temporaryDataService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Every text is formatted anew on each read through TextService with the given text type;
        /// nothing is cached.
        /// </summary>
        public string TitleText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_title, TextType.Title);
        public string DescriptionText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_description_body, TextType.Body);
        public string FaqHeaderText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_faqHeader_body, TextType.Body);
        public string ProcessTitleText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_faqEntry_process_question_body, TextType.Body);
        public string ProcessDescriptionText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_faqEntry_process_answer_body, TextType.Body);
        public string InformationTitleText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_faqEntry_data_question_body, TextType.Body);
        public string InformationDescriptionText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_faqEntry_data_answer_body, TextType.Body);
        public string ReserveTitleText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_faqEntry_reserve_question_body, TextType.Body);
        public string ReserveDescriptionText => TextService.Format(Core.Messages.Messages.go_application_onboardingRequest_faqEntry_reserve_answer_body, TextType.Body);
        public string BottomSheetButtonText => TextService.Format(Core.Messages.Messages.go_application_bottomSheet_sendOnboardingRequest_action, TextType.Action);

        public Color HeaderColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey10, PrinoraColors.BrandPrimary1);
        public Color HeaderEndBackgroundColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, Color.Empty);

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        /// <summary>
        /// A new command object is created on each read of this property, so it carries no state
        /// from one tap to the next.
        /// </summary>
        public IMvxAsyncCommand RequestOnboardingCommand => new MvxAsyncCommand(ExecuteRequestOnboardingCommandAsync);

        public override void Prepare(GoRequestOnboardingNavigationParameter parameter)
        {
            _goJob = parameter?.GoJob;
        }

        /// <summary>
        /// The job is saved under its field name and ReloadFromBundle reads the same name, so the
        /// two keys must stay equal for the job to come back after recreation.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(_goJob), _goJob);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _goJob = ReloadFromBundle(state, nameof(_goJob), _goJob);
        }

        private async Task ExecuteRequestOnboardingCommandAsync()
        {
            // LoaderTask is replaced before it is awaited, so the view binds to the request that
            // is running; the command finishes only when RequestOnboardingAsync has completed.
            LoaderTask = MvxNotifyTask.Create(() => _goService.RequestOnboardingAsync(_goJob, OnRequestOnboardingSuccessAsync, OnRequestOnboardingFailureAsync));
            await LoaderTask.Task;
        }

        /// <summary>
        /// Called by the service with the outcome of the request. Success and AlreadyRequested both
        /// mark the request as made and close the screen; only the toast differs, positive versus
        /// negative. DoesNotNeedOnboarding closes without marking anything. Any other value shows
        /// the general error toast and leaves the screen open, so the user can tap again.
        /// </summary>
        private async Task OnRequestOnboardingSuccessAsync(OnboardingRequestResultType result)
        {
            switch (result)
            {
                case OnboardingRequestResultType.Success:
                    // The flag is stored before the screen closes, so it is already present when
                    // the detail screen appears again.
                    await _temporaryDataService.StoreSelection(SuccessfullyRequestedOnboardingKey, JsonConverter.SerializeObject(true));
                    await AppToastService.ShowToast(TextService.Format(Core.Messages.Messages.go_application_toast_positive_onboardingRequestSent_label, TextType.Label), AnalyticsComponentName, ToastState.Positive);
                    await NavigationService.Close(this);
                    break;
                case OnboardingRequestResultType.AlreadyRequested:
                    await _temporaryDataService.StoreSelection(SuccessfullyRequestedOnboardingKey, JsonConverter.SerializeObject(true));
                    await AppToastService.ShowToast(TextService.Format(Core.Messages.Messages.go_application_toast_negative_onboardingAlreadyRequested_label, TextType.Label), AnalyticsComponentName, ToastState.Negative);
                    await NavigationService.Close(this);
                    break;
                case OnboardingRequestResultType.DoesNotNeedOnboarding:
                    await AppToastService.ShowToast(TextService.Format(Core.Messages.Messages.go_application_toast_negative_onboardingNotNeeded_label, TextType.Label), AnalyticsComponentName, ToastState.Negative);
                    await NavigationService.Close(this);
                    break;
                default:
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteRequestOnboardingCommandAsync));
                    break;
            }
        }

        /// <summary>
        /// Called by the service when the request fails; the status is handled with the service
        /// method name as context, and the screen stays open.
        /// </summary>
        private Task OnRequestOnboardingFailureAsync(ServiceStatus status)
        {
            return _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IGoService.RequestOnboardingAsync));
        }
    }
}
