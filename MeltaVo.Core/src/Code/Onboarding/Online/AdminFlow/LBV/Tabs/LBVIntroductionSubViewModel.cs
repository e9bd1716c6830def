/*
 * Drives the opening tab of the LBV admin onboarding flow. It exposes formatted texts and
 * per-brand images, colors and a layout flag for the view. The more-info item opens the formatted
 * link text in a browser and shows a general error toast if that fails. The main button logs step
 * "5.1" and publishes NextStep, so the tab bar moves on to the next tab.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using Text = MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs
{
    public class LBVIntroductionSubViewModel : BaseTabViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.LbvIntroduction;

        // Services
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        private bool _showBlockingLoader;

        // Text region
        #region Text
        public string TitleText => TextService.Format(Messages.Messages.onboarding_lbv_introduction_title, Text.TextType.Title);
        public string BodyText => TextService.Format(Messages.Messages.onboarding_lbv_introduction_body, Text.TextType.Body);
        public string MoreInfoText => TextService.Format(Messages.Messages.onboarding_lbv_introduction_moreinfo_label, Text.TextType.Body);
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_lbv_introduction_button_action, Text.TextType.Action);
        /// <summary>
        /// The text itself is used as the address handed to BrowserUtils.OpenAsync.
        /// </summary>
        public string BelastingdienstLink => TextService.Format(Messages.Messages.onboarding_lbv_introduction_moreinfo_link, Text.TextType.Default);
        #endregion

        // Image region
        #region Images
        public string ImageResource => (string)new OpcoOverrideString("piggybank", string.Empty, string.Empty);
        /// <summary>
        /// The first and third brands show a chevron, while the second shows an external-link icon.
        /// </summary>
        public string ImageResourceNavigationalListItem => (string)new OpcoOverrideString("arrows_chevron_right", "basic_external", "arrows_chevron_right");

        #endregion

        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            set
            {
                // SetProperty raises a change notification only when the value actually changes.
                SetProperty(ref _showBlockingLoader, value);
            }
        }

        /// <summary>
        /// True only for the first of the three brand values.
        /// </summary>
        public bool IsAlternative => (bool)new OpcoOverrideBool(true, false, false);
        public Color TextColor => (Color)new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite);
        public Color MoreInfoTextColor => (Color)new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.BrandPrimary1, PrinoraColors.BrandPrimary1Shade40);
        public Color MoreInfoRightImageTintColor => (Color)new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey50, PrinoraColors.UIWhite);

        // Action Commands
        #region ActionCommands
        public IMvxAsyncCommand MoreInfoClickedCommand => new MvxAsyncCommand(ExecuteLinkClickedCommandAsync);
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);
        #endregion

        public LBVIntroductionSubViewModel(IMvxMessenger mvxMessenger, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private async Task ExecuteLinkClickedCommandAsync()
        {
            // The link text is also passed as the second argument. A false result means the
            // browser did not open, and that triggers the toast.
            bool success = await BrowserUtils.OpenAsync(BelastingdienstLink, MoreInfoText);
            if (!success)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteLinkClickedCommandAsync));
            }
        }

        private Task ExecuteButtonClickedCommandAsync()
        {
            // Logs the step with a null value, since no choice is made on this tab.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.1", AnalyticsEvents.value_step_flow_name_lbv, null);
            // Nothing is awaited here, so a completed task is returned once the message has been
            // published.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
            return Task.CompletedTask;
        }
    }
}
