/*
 * Backs the health overview screen. It loads the health reports from IHealthService, decides
 * whether to offer a sickness report or a recovery report, and fills the recovery card texts from
 * the first open report. Loading starts in Initialize and is repeated on each later ViewAppearing;
 * the service calls back into GetHealthReportsSuccess or GetHealthReportsError, and both end in
 * UpdateContent. UpdateContent replaces HealthReports before UpdateReportContent runs, because the
 * open report is looked up in that collection. The bindable state, the reports and the first-load
 * flag are saved to and reloaded from the bundle under matching keys.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Colors;
using MileFen.Core.Resources;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Utils;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Health.Common;
using MeltaVo.Core.Code.Health.Common.HealthService;
using MeltaVo.Core.Code.Health.HealthReportRecovery;
using MeltaVo.Core.Code.Health.HealthReportSick;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using IHealthService = MeltaVo.Core.Code.Health.Common.HealthService.IHealthService;

namespace MeltaVo.Core.Code.Health.HealthOverview
{
    /// <summary>
    /// The card texts, visibility flags and report list are all rewritten together by
    /// UpdateContent, so they stay consistent after each load.
    /// </summary>
    public class HealthOverviewSubViewModel : BaseViewModel
    {
        //*** Constants ***    
        public static string AnalyticsComponentName = ScreenAnalytics.HealthOverview;
    
        //*** Dependency injection ***
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IHealthService _healthService;
        private readonly IMvxMessenger _messenger;
        
        //*** Members ***
        private bool _initialLoaded;

        //*** Bindables ***        
        private string _reportRecoveryTitle;
        private string _reportRecoveryDescription;
        private string _reportRecoveryButtonText;        
        /// <summary>
        /// Replaced with a new MvxNotifyTask on each load, so bindings can follow the state of the
        /// latest fetch.
        /// </summary>
        private MvxNotifyTask _getHealthReportsTaskNotCompleted;
        /// <summary>
        /// Exactly one of this flag and IsReportRecoveryVisible is true after a successful load,
        /// and both are false after an error.
        /// </summary>
        private bool _isReportSickVisible;
        private bool _isReportRecoveryVisible;

        //*** Properties ***
        private string _headerTitle => TextService.Format(Messages.Messages.healthoverviewsubview_screentitle_title, TextType.Title);
        
        public string NoReportTitleText => TextService.Format(Messages.Messages.healthoverviewsubview_descriptivetitle_body, TextType.Body);
        public string NoReportSubtitleText => TextService.Format(Messages.Messages.healthoverviewsubview_descriptivesubtitle_body, TextType.Body);
        
        public string NoReportStepOneTitle => TextService.Format(Messages.Messages.healthoverviewsubview_step_one_title, TextType.Title);
        public string NoReportStepOneDescription => TextService.Format(Messages.Messages.healthoverviewsubview_step_one_description_body, TextType.Body);
        public string NoReportStepTwoTitle => TextService.Format(Messages.Messages.healthoverviewsubview_step_two_title, TextType.Title);
        public string NoReportStepTwoDescription => TextService.Format(Messages.Messages.healthoverviewsubview_step_two_description_body, TextType.Body);
        
        public string NoReportsButtonText => TextService.Format(Messages.Messages.healthoverviewsubview_button_continue_action, TextType.Action);
        
        /// <summary>
        /// Each of these colours is built from three candidate colours, one from each of the colour
        /// sets passed to OpcoOverrideColor.
        /// </summary>
        public Color TitleTextTintTextFieldColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.BrandSecondary1);
        public Color TextTintTextFieldColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite);
        
        public string ReportRecoveryTitle
        {
            get => _reportRecoveryTitle;
            set => SetProperty(ref _reportRecoveryTitle, value);
        }
        
        public string ReportRecoveryDescription
        {
            get => _reportRecoveryDescription;
            set => SetProperty(ref _reportRecoveryDescription, value);
        }
                
        public string ReportRecoveryButtonText
        {
            get => _reportRecoveryButtonText;
            set => SetProperty(ref _reportRecoveryButtonText, value);
        }
        
        public MvxNotifyTask GetHealthReportsTaskNotCompleted
        {
            get => _getHealthReportsTaskNotCompleted;
            private set => SetProperty(ref _getHealthReportsTaskNotCompleted, value);
        }
        
        public bool IsReportSickVisible
        {
            get => _isReportSickVisible;
            set => SetProperty(ref _isReportSickVisible, value);
        }
        
        public bool IsReportRecoveryVisible
        {
            get => _isReportRecoveryVisible;
            set => SetProperty(ref _isReportRecoveryVisible, value);
        }
        
        public Color TitleTextTintColor => ColorSets.BrandColor;
        
        public Color CardReportRecoveryBorderColor => new OpcoOverrideColor(SolneriaColors.UIGrey20, ColorUtils.UndefinedColor, PrinoraColors.BrandPrimary1Shade20);
        
        public RgnGradientColor CardBackgroundColor => new OpcoOverride<RgnGradientColor>(
            new RgnGradientColor(ColorSets.BrandColor, ColorSets.BrandColor, 180d),
            new RgnGradientColor(RalrenorColors.UIWhite, RalrenorColors.UIWhite, 180d),
            PrinoraColors.BrandPrimaryGradient1DarkTop);
        
        //*** Commands ***
        public IMvxAsyncCommand MakeASicknessReportCommand => new MvxAsyncCommand(ExecuteMakeASicknessReportCommandAsync);
        /// <summary>
        /// Each read of a command property builds a new command object around the private handler.
        /// </summary>
        public IMvxAsyncCommand MakeARecoveryReportCommand => new MvxAsyncCommand(ExecuteMakeARecoveryReportCommandAsync);
        
        //*** Collections ***
        public MvxObservableCollection<HealthReport> HealthReports { get; } = new MvxObservableCollection<HealthReport>();
        
        //*** Constructor ***
        public HealthOverviewSubViewModel(IHealthService healthService, IServiceErrorHandlingService serviceErrorHandlingService, IMvxMessenger messenger)
        {
            // The text and navigation services used below come from BaseViewModel and are not
            // injected here.
            _healthService = healthService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _messenger = messenger;
        }

        //*** Analytics ***
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        //*** States ***
        
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            
            // Keys must match those in ReloadFromBundle exactly, or the restored value silently
            // falls back to the current field value.
            SaveStateToBundle(bundle, "_initialLoaded", _initialLoaded);
            SaveStateToBundle(bundle, "HealthReports", HealthReports);
            SaveStateToBundle(bundle, "IsReportSickVisible", IsReportSickVisible);
            SaveStateToBundle(bundle, "IsReportRecoveryVisible", IsReportRecoveryVisible);
            SaveStateToBundle(bundle, "ReportRecoveryTitle", ReportRecoveryTitle);            
            SaveStateToBundle(bundle, "ReportRecoveryDescription", ReportRecoveryDescription);
            SaveStateToBundle(bundle, "ReportRecoveryButtonText", ReportRecoveryButtonText);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Restoring _initialLoaded as true makes the next ViewAppearing trigger a fresh load.
            _initialLoaded = ReloadFromBundle(state, "_initialLoaded", _initialLoaded);
            // The result is not assigned because HealthReports has no setter.
            ReloadFromBundle(state, "HealthReports", HealthReports);
            IsReportSickVisible = ReloadFromBundle(state, "IsReportSickVisible", IsReportSickVisible);
            IsReportRecoveryVisible = ReloadFromBundle(state, "IsReportRecoveryVisible", IsReportRecoveryVisible);
            ReportRecoveryTitle = ReloadFromBundle(state, "ReportRecoveryTitle", ReportRecoveryTitle);
            ReportRecoveryDescription = ReloadFromBundle(state, "ReportRecoveryDescription", ReportRecoveryDescription);
            ReportRecoveryButtonText = ReloadFromBundle(state, "ReportRecoveryButtonText", ReportRecoveryButtonText);
        }
        
        //*** Lifecycle ***
        
        public override async Task Initialize()
        {
            await base.Initialize();
            
            // onException is null, so a failure surfaces only through the task state; service
            // errors normally arrive through GetHealthReportsError instead.
            GetHealthReportsTaskNotCompleted = MvxNotifyTask.Create(() => GetHealthReports(), onException: null);
        }
        
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The first appearance skips loading because Initialize has just started it; every
            // later appearance, such as returning from a report screen, reloads.
            if (_initialLoaded)
            {
                GetHealthReportsTaskNotCompleted = MvxNotifyTask.Create(() => GetHealthReports(), onException: null);
            }
            
            // Set after the check, so the flag only turns true once the first appearance has
            // passed.
            _initialLoaded = true;
        }
        
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Asks the hosting main view model to show this screen's title, once each time the
            // view has appeared.
            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        //*** Private methods ***
        
        private async Task GetHealthReports()
        {
            // The service chooses which callback to invoke; this method only awaits that outcome.
            await _healthService.GetHealthReports(GetHealthReportsSuccess, GetHealthReportsError);
        }
        
        private async Task GetHealthReportsSuccess(System.Collections.Generic.List<HealthReport> healthReports)
        {
            await UpdateContent(healthReports);
        }
        
        private async Task GetHealthReportsError(ServiceStatus serviceStatus)
        {
            // Content is cleared before the error is handled, so a failed reload does not leave
            // older reports on screen.
            await UpdateContent(healthReports: null);
            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetHealthReports");
        }

        private Task UpdateContent(System.Collections.Generic.List<HealthReport> healthReports)
        {
            // Null means an error: all card texts and flags are reset and the list is emptied.
            if (healthReports == null)
            {
                ReportRecoveryTitle = string.Empty;
                ReportRecoveryDescription = string.Empty;
                ReportRecoveryButtonText = string.Empty;
                
                IsReportSickVisible = false;
                IsReportRecoveryVisible = false;            
                
                HealthReports.Clear();
                return Task.CompletedTask;
            }
            
            var allReportsClosed = true;
                        
            // Stops at the first report without a recovery date. For example, with one recovered
            // report followed by one open report, allReportsClosed is false, so the recovery card
            // is shown and the sickness entry is hidden.
            foreach (HealthReport healthReport in healthReports)
            {
                if (healthReport.HasRecoveryDate)
                    continue;
                
                allReportsClosed = false;
                break;
            }
                        
            // An empty list leaves allReportsClosed true, so the sickness entry is shown.
            IsReportSickVisible = allReportsClosed;
            IsReportRecoveryVisible = !allReportsClosed;
            
            HealthReports.ReplaceWith(healthReports);
            // Must follow ReplaceWith, since GetOpenReport reads the collection rather than the
            // argument.
            UpdateReportContent();

            return Task.CompletedTask;
        }
        
        private void UpdateReportContent()
        {
            HealthReport openReport = GetOpenReport();

            // With no open report the recovery texts keep their previous values; they are hidden
            // because IsReportRecoveryVisible is false.
            if (openReport == null) 
                return;
            
            if (openReport.SicknessType == SicknessType.Sickness)
            {
                ReportRecoveryTitle = TextService.Format(Messages.Messages.healthoverviewsubview_status_sick_title, TextType.Title);
                ReportRecoveryDescription = TextService.Format(Messages.Messages.healthoverviewsubview_status_sick_body, TextType.Body);
                ReportRecoveryButtonText = TextService.Format(Messages.Messages.healthoverviewsubview_status_sick_button_action, TextType.Action);
                return;
            }
            
            // Any type other than Sickness gets the maternity leave texts.
            ReportRecoveryTitle = TextService.Format(Messages.Messages.healthoverviewsubview_status_maternityleave_title, TextType.Title);
            ReportRecoveryDescription = TextService.Format(Messages.Messages.healthoverviewsubview_status_maternityleave_body, TextType.Body);
            ReportRecoveryButtonText = TextService.Format(Messages.Messages.healthoverviewsubview_status_maternityleave_button_action, TextType.Action);
        }

        /// <summary>
        /// Returns the first report in collection order without a recovery date, or null when every
        /// report is recovered or the list is empty.
        /// </summary>
        private HealthReport GetOpenReport()
        {
            if (HealthReports == null)
                return null;

            foreach (HealthReport item in HealthReports)
            {                
                if (item.HasRecoveryDate)
                    continue;
                
                return item;
            }
            
            return null;
        }
        
        //*** Commands ***
        
        private async Task ExecuteMakeARecoveryReportCommandAsync()
        {
            // Both commands send the same analytics event.
            SendAnalytics(AnalyticsEvents.event_tap_to_submit_health_report);
            
            HealthReport openReport = GetOpenReport();
            if (openReport != null)
            {                
                // The recovery screen receives the open report's type, with CameFromHome set to
                // false because the navigation starts from this overview.
                HealthReportRecoveryViewModelNavigationParameter parameter = new HealthReportRecoveryViewModelNavigationParameter { SicknessType = openReport.SicknessType, CameFromHome = false };
                await NavigationService.Navigate<HealthReportRecoveryViewModel, HealthReportRecoveryViewModelNavigationParameter>(parameter);
            }
            else
            {
                // Without an open report, the screen opens with no parameter.
                await NavigationService.Navigate<HealthReportRecoveryViewModel>();
            }
        }
        
        private async Task ExecuteMakeASicknessReportCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_submit_health_report);
            await NavigationService.Navigate<HealthReportSickTabBarViewModel>();
        }
    }
}
