/*
 * Drives the health home card. It loads the user's health reports through IHealthService and
 * treats the first report without a recovery date as the open one. It then sets the header-card
 * texts and button label to the default, maternity or sick variant. Setting HealthReports is the
 * only path that refreshes those texts and raises OnHealthReportsUpdated, and both LoadInitialData
 * and ReloadDataAsync feed it through the SetHealthReports callback, with HandleLoadingError
 * taking the failure path. The button opens the calling-sick wizard when no report is open and the
 * recovery screen otherwise. While the view exists, a messenger subscription to
 * HealthCallingSickFinishedMessage runs a reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Model.Health;
using MeltaVo.Core.Model.Health.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Health;

namespace MeltaVo.Core.SubViewModels.Health
{
    [AllowedUserRole(UserRole.Health)]
    public class HealthSubViewModel : BaseSubViewModel
    {
        /// <summary>
        /// Analytics keys are joined with dots as component.control.functionality.action, for
        /// example "health.button.reportsick.click".
        /// </summary>
        public const string AnalyticsComponentName = "health";
        private const string AnalyticsControlType = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityReportSick = "reportsick";
        private const string AnalyticsFunctionalityReportBetter = "reportbetter";

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string StepOneTitleText => Text.Get("health.home.headercard.step.one.title");
        public string StepOneBodyText => Text.Get("health.home.headercard.step.one.description");

        public string StepTwoTitleText => Text.Get("health.home.headercard.step.two.title");
        public string StepTwoBodyText => Text.Get("health.home.headercard.step.two.description");

        /// <summary>
        /// Kept so the subscription can be removed and the token disposed when the view is
        /// destroyed.
        /// </summary>
        private MvxSubscriptionToken _callingSickFinishedToken;
        /// <summary>
        /// Stops a second subscription if ViewCreated runs again before ViewDestroy has reset this
        /// flag.
        /// </summary>
        private bool _subscribedForStepMessages;

        [MvxInject] public IHealthService HealthService { get; set; }

        public override void Prepare()
        {
            base.Prepare();
            // Passing null shows the default texts before any reports have loaded.
            UpdateCorrectHealthTexts(null);
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            EnsureSubscribedToStepMessages();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            EnsureUnSubscribedFromStepMessages();
        }

        public event EventHandler OnHealthReportsUpdated;

        /// <summary>
        /// A new command instance is built on every read of this property.
        /// </summary>
        public IMvxAsyncCommand OnButtonCommand => new MvxAsyncCommand(HandleButtonAction);

        private List<HealthReport> _healthReports = new List<HealthReport>();

        public List<HealthReport> HealthReports
        {
            get
            {
                return _healthReports;
            }
            set
            {
                _healthReports = value;
                RaisePropertyChanged(() => HealthReports);

                // Texts are recomputed from the first open report, so a null list or one with only
                // recovered reports falls back to the default texts. The event fires afterwards,
                // so listeners already see the new texts.
                UpdateCorrectHealthTexts(GetOpenedReport());
                RaiseOnHealthReportsUpdated();
            }
        }

        private string _headerCardTitleText;

        public string HeaderCardTitleText
        {
            get
            {
                return _headerCardTitleText;
            }
            set
            {
                _headerCardTitleText = value;
                RaisePropertyChanged(() => HeaderCardTitleText);
            }
        }

        private string _headerCardTitleDescriptionText;

        public string HeaderCardTitleDescriptionText
        {
            get
            {
                return _headerCardTitleDescriptionText;
            }
            set
            {
                _headerCardTitleDescriptionText = value;
                RaisePropertyChanged(() => HeaderCardTitleDescriptionText);
            }
        }

        private string _headerCardBodyTitleText;

        public string HeaderCardBodyTitleText
        {
            get
            {
                return _headerCardBodyTitleText;
            }
            set
            {
                _headerCardBodyTitleText = value;
                RaisePropertyChanged(() => HeaderCardBodyTitleText);
            }
        }

        private string _headerCardBodyDescriptionText;

        public string HeaderCardBodyDescriptionText
        {
            get
            {
                return _headerCardBodyDescriptionText;
            }
            set
            {
                _headerCardBodyDescriptionText = value;
                RaisePropertyChanged(() => HeaderCardBodyDescriptionText);
            }
        }

        private string _buttonText;

        public string ButtonText
        {
            get
            {
                return _buttonText;
            }
            set
            {
                _buttonText = value;
                RaisePropertyChanged(() => ButtonText);
            }
        }

        private bool _isRefreshing;

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        /// <summary>
        /// A report is open when it has no recovery date. The result is true if any report is open
        /// and false for a null or empty list.
        /// </summary>
        public bool HasOpenReport
        {
            get
            {
                if (HealthReports != null)
                {
                    foreach (HealthReport healthReport in HealthReports)
                    {
                        if (!healthReport.HasRecoveryDate)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the first open report in list order. If several are open, only that first one
        /// drives the texts and the recovery navigation.
        /// </summary>
        private HealthReport GetOpenedReport()
        {
            if (HealthReports != null)
            {
                foreach (HealthReport healthReport in HealthReports)
                {
                    if (!healthReport.HasRecoveryDate)
                    {
                        return healthReport;
                    }
                }
            }

            return null;
        }

        private void RaiseOnHealthReportsUpdated()
        {
            // Raised with null event args rather than EventArgs.Empty.
            OnHealthReportsUpdated?.Invoke(this, null);
        }

        private async Task HandleButtonAction()
        {
            // With no open report the user starts the calling-sick wizard; otherwise the user
            // reports recovery.
            if (!HasOpenReport)
            {
                string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityReportSick, AnalyticsActionType);
                AnalyticsService.Send(analyticsKey);

                await MvxNavigationService.Navigate<HealthCallingSickWizardViewModel>();
            }
            else
            {
                string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityReportBetter, AnalyticsActionType);
                AnalyticsService.Send(analyticsKey);

                // The open report's SicknessType is passed to the recovery view model; without an
                // open report it is opened with no parameter.
                if (GetOpenedReport() != null)
                {
                    await MvxNavigationService.Navigate<HealthRecoveryViewModel, SicknessType>(GetOpenedReport().SicknessType);
                }
                else
                {
                    await MvxNavigationService.Navigate<HealthRecoveryViewModel>();
                }
            }
        }

        /// <summary>
        /// A null report gives the default texts with an empty body description. MaternityLeave
        /// gets the maternity texts, and every other sickness type gets the sick texts.
        /// </summary>
        private void UpdateCorrectHealthTexts(HealthReport report)
        {
            if (report == null)
            {
                HeaderCardTitleText = Text.Get("health.home.headercard.title.default.message");
                HeaderCardTitleDescriptionText = Text.Get("health.home.headercard.description.default.message");
                HeaderCardBodyTitleText = Text.Get("health.home.headercard.body.title.default.message");
                HeaderCardBodyDescriptionText = string.Empty;
                ButtonText = Text.Get("health.home.headercard.body.button.default.message");
            }
            else
            {
                if (report.SicknessType == SicknessType.MaternityLeave)
                {
                    HeaderCardTitleText = Text.Get("health.home.headercard.title.maternity.message");
                    HeaderCardTitleDescriptionText = Text.Get("health.home.headercard.description.maternity.message");
                    HeaderCardBodyTitleText = Text.Get("health.home.headercard.body.title.maternity.message");
                    HeaderCardBodyDescriptionText = Text.Get("health.home.headercard.body.description.maternity.message");
                    ButtonText = Text.Get("health.home.headercard.body.button.maternity.message");
                }
                else
                {
                    HeaderCardTitleText = Text.Get("health.home.headercard.title.sick.message");
                    HeaderCardTitleDescriptionText = Text.Get("health.home.headercard.description.sick.message");
                    HeaderCardBodyTitleText = Text.Get("health.home.headercard.body.title.sick.message");
                    HeaderCardBodyDescriptionText = Text.Get("health.home.headercard.body.description.sick.message");
                    ButtonText = Text.Get("health.home.headercard.body.button.sick.message");
                }
            }
        }

        /// <summary>
        /// The overlay shown here is hidden by whichever callback IHealthService invokes, success
        /// or error; ReloadDataAsync follows the same steps.
        /// </summary>
        protected override async Task LoadInitialData()
        {
            LoadingManager.ShowOverlayLoader();

            await HealthService.GetHealthReports(SetHealthReports, HandleLoadingError);
        }

        protected override async Task ReloadDataAsync()
        {
            LoadingManager.ShowOverlayLoader();

            await HealthService.GetHealthReports(SetHealthReports, HandleLoadingError);
        }

        /// <summary>
        /// The list is assigned first so texts and listeners update, then the refresh flag and
        /// overlay are cleared. The work is synchronous, so a completed task is returned.
        /// </summary>
        Task SetHealthReports(List<HealthReport> healthReports)
        {
            HealthReports = healthReports;

            IsRefreshing = false;
            LoadingManager.HideOverlayLoader();

            return Task.CompletedTask;
        }

        /// <summary>
        /// The loader and refresh indicator are cleared before the inherited error handling is
        /// awaited, after analytics records the failing status.
        /// </summary>
        async Task HandleLoadingError(ServiceStatus status)
        {
            SendAnalyticsForReloadError(status);

            LoadingManager.HideOverlayLoader();
            IsRefreshing = false;

            await HandleErrorServiceResponse(status);
        }

        private void EnsureSubscribedToStepMessages()
        {
            if (!_subscribedForStepMessages)
            {
                // If no messenger resolves, the token stays null but the flag is still set, so no
                // new subscription is attempted until EnsureUnSubscribedFromStepMessages resets
                // it.
                _callingSickFinishedToken = DependencyUtils
                .Resolve<IMvxMessenger>()?
                .Subscribe<HealthCallingSickFinishedMessage>(OnReceivedFinishedMessage);
                _subscribedForStepMessages = true;
            }
        }

        private void OnReceivedFinishedMessage(HealthCallingSickFinishedMessage msg)
        {
            // Runs the inherited ReloadCommand when the calling-sick wizard reports that it has
            // finished.
            ReloadCommand.Execute();
        }

        private void EnsureUnSubscribedFromStepMessages()
        {
            if (_callingSickFinishedToken != null)
            {
                DependencyUtils
                .Resolve<IMvxMessenger>()?
                .Unsubscribe<HealthCallingSickFinishedMessage>(_callingSickFinishedToken);
                // The token is disposed after unsubscribing. The flag below is reset even when no
                // token exists, so the next ViewCreated subscribes again.
                _callingSickFinishedToken.Dispose();
            }

            _subscribedForStepMessages = false;
        }
    }
}
