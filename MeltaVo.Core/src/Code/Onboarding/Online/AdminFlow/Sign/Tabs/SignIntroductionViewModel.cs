/*
 * Runs the first signing tab. It shows an introduction and a tappable label that opens a general
 * information page, plus a button that moves on to the next tab. Most visual values are
 * OpcoOverride objects holding three candidate values. These return through the property types
 * string, bool and Color, and the override types decide which one applies. The button logs step
 * 7.1 and publishes a NextStep navigation message. The label opens a fixed address in the
 * system-preferred browser, and a general-error toast shows if opening fails.
 */
using System;
using System.Drawing;
using Microsoft.Maui.ApplicationModel;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Code.Common.Models;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Utils;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using System.Linq.Expressions;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    public class SignIntroductionViewModel : BaseTabViewModel
    {
        /// <summary>
        /// The fixed address that IdinClickedCommand opens. No service call provides it.
        /// </summary>
        private const string _idinGeneralUrl = "https://www.idin.nl";
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        // Analytics
        public static string AnalyticsComponentName => ScreenAnalytics.SignIntroduction;

        // Texts
        public string TitleText => TextService.Format(Messages.Messages.onboarding_sign_introduction_title, TextType.Title);
        /// <summary>
        /// Unlike the finish tab, the body here takes no bank name, because no bank has been chosen
        /// at this step.
        /// </summary>
        public string BodyText => TextService.Format(Messages.Messages.onboarding_sign_introduction_body, TextType.Body);
        /// <summary>
        /// Also passed to the browser as its title when the label is tapped.
        /// </summary>
        public string IDINText => TextService.Format(Messages.Messages.onboarding_sign_introduction_idin_label, TextType.Action);
        public string ButtonText => TextService.Format(Messages.Messages.onboarding_sign_introduction_button_action, TextType.Action);

        // Images
        public string ImageResourceBank => "bank_unknown";

        /// <summary>
        /// Uses "bank_sign_equation_alternative", while the explanation and finish tabs use
        /// "bank_sign_equation".
        /// </summary>
        public string ImageResourceBankEquation => "bank_sign_equation_alternative";

        public string ImageResourceNavigationalListItem => "basic_external";

        // Bool
        public bool IsAlternative => new OpcoOverrideBool(true, false, false);

        // Color
        public Color TextColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite);
        /// <summary>
        /// Each color takes three arguments, one per color set, and OpcoOverrideColor picks which
        /// one the Color property returns.
        /// </summary>
        public Color IdinTextColor => new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.BrandPrimary1, PrinoraColors.BrandPrimary2);
        public Color MoreInfoRightImageTintColor => new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey50, PrinoraColors.UIWhite);

        /// <summary>
        /// Overrides the base background, so this tab can differ from the default page background
        /// depending on which override value applies.
        /// </summary>
        public override Color PageBackgroundColor =>
            new OpcoOverrideColor(SolneriaColors.BrandPrimary, ColorSets.Background, PrinoraColors.BrandPrimary1);

        // Commands
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(ExecuteButtonClickedCommandAsync);
        /// <summary>
        /// Like the main button command, this builds a new command on each read.
        /// </summary>
        public IMvxAsyncCommand IdinClickedCommand => new MvxAsyncCommand(ExecuteIdinClickedCommandAsync);

        public SignIntroductionViewModel(IMvxMessenger mvxMessenger,
                                           IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        // No API on this page, use static
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override void TabAppeared()
        {
            base.TabAppeared();

            // ImageResourceBank always returns "bank_unknown", so raising it here only makes the
            // bound view read it again when the tab appears.
            RaisePropertyChanged(() => ImageResourceBank);
        }

        private async Task ExecuteIdinClickedCommandAsync()
        {
            // Opens in the system-preferred browser, while the finish tab's sign URL opens with
            // External.
            var success = await BrowserUtils.OpenAsync(_idinGeneralUrl, IDINText, BrowserLaunchMode.SystemPreferred);
            // A false result from BrowserUtils.OpenAsync shows a general-error toast named after
            // this method; nothing else changes.
            if (!success)
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteIdinClickedCommandAsync));
            }
        }

        private Task ExecuteButtonClickedCommandAsync()
        {
            // Logs onboarding step 7.1 of the sign flow, the first step before 7.2 on the
            // explanation tab.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "7.1", AnalyticsEvents.value_step_flow_name_sign);
            // Leaves the choice of next tab to the host that gets the message.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
            {
                NavigationType = OnlineOnboardingTabNavigationType.NextStep
            });
            // Returns a finished task because nothing here is awaited.
            return Task.CompletedTask;
        }
    }
}
