/*
 * Backs the screen where the user picks between starting preboarding online and making an
 * appointment instead. Texts, image names and colours are bound by the view; every text and most
 * colours are rebuilt on each read. Each of the two commands first sends the same onboarding
 * analytics step, "1.3", with a different user-input value. The online command publishes a
 * NextStep tab navigation message through the messenger. The offline command navigates straight to
 * PreboardingOfflineViewModel with the offline process type.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Preboarding
{
    public class PreboardingSelectionViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Public, static and not readonly; both the analytics calls and GetAnalyticsComponentName
        /// read this value.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.PreboardingFlowSelection;

        private readonly IMvxMessenger _mvxMessenger;

        /// <summary>
        /// Each read formats the message again with the given text type, so these bound texts
        /// always reflect the current TextService output.
        /// </summary>
        public string HeaderText => TextService.Format(Messages.Messages.preboarding_selection_headertext_title, Code.Common.Services.Text.TextType.Title);
        public string BodyText => TextService.Format(Messages.Messages.preboarding_selection_description_body, Code.Common.Services.Text.TextType.Body);
        public string OnlineCardTitleText => TextService.Format(Messages.Messages.preboarding_selection_card_online_action, Code.Common.Services.Text.TextType.Action);
        public string OnlineCardTimeEstimationText => TextService.Format(Messages.Messages.preboarding_selection_card_online_estimation_label, Code.Common.Services.Text.TextType.Label);
        public string OnlineCardBodyText => TextService.Format(Messages.Messages.preboarding_selection_card_online_description_body, Code.Common.Services.Text.TextType.Body);
        public string OfflineCardTitleText => TextService.Format(Messages.Messages.preboarding_selection_card_offline_action, Code.Common.Services.Text.TextType.Action);
        public string OfflineCardTimeEstimationText => TextService.Format(Messages.Messages.preboarding_selection_card_offline_estimation_label, Code.Common.Services.Text.TextType.Label);
        public string OfflineCardBodyText => TextService.Format(Messages.Messages.preboarding_selection_card_offline_description_body, Code.Common.Services.Text.TextType.Body);

        /// <summary>
        /// Plain resource names that the view resolves to images.
        /// </summary>
        public string ImageResourceOnline => "basic_dashboard";
        public string ImageResourceOffline => "basic_location";
        public string ImageResourceChevron => "arrows_chevron_right";
        public string ImageResourceClose => "basic_close";
        /// <summary>
        /// Each read builds a new OpcoOverrideColor from three alternatives, which is converted to
        /// Color on return.
        /// </summary>
        public Color CardBackgroundColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIInformation10, ColorSets.BrandColor);
        public Color OnlineTextColor => new OpcoOverrideColor(Color.White, RalrenorColors.UIGrey60, Color.White);
        public Color OnlineImageLeftColor => new OpcoOverrideColor(Color.White, RalrenorColors.BrandPrimary1, Color.White);
        public Color OnlineImageRightColor => new OpcoOverrideColor(Color.White, RalrenorColors.UIGrey60, Color.White);
        /// <summary>
        /// A field rather than an expression-bodied property, so this colour is computed once when
        /// the instance is created.
        /// </summary>
        public Color OnlineImageBorderColor = new OpcoOverrideColor(Color.Transparent, RalrenorColors.BrandPrimary1, Color.Transparent);
        public Color OfflineTitleTextColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, ColorSets.BrandColor);
        public Color OfflineImageLeftColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.BrandPrimary1, ColorSets.BrandColor);
        public Color OfflineImageRightColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey50, ColorSets.BrandColor);
        /// <summary>
        /// Also a field; the OpcoOverrideDimension built from three alternatives is converted to
        /// float once at construction.
        /// </summary>
        public float OnlineImageBorderWidht = new OpcoOverrideDimension(0d, 1d, 0d);

        /// <summary>
        /// A new command instance is created on every read of these properties.
        /// </summary>
        public IMvxAsyncCommand StartPreboardingCheckClickCommand => new MvxAsyncCommand(ExecuteStartPreboardingCheckClickCommand);
        public IMvxAsyncCommand MakeAppointmentClickCommand => new MvxAsyncCommand(ExecuteMakeAppointmentClickCommand);

        public PreboardingSelectionViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Nothing here awaits, so a completed task is returned; publishing the message leaves the
        /// actual tab change to the message's subscribers.
        /// </summary>
        private Task ExecuteStartPreboardingCheckClickCommand()
        {
            // Both commands use step "1.3" and the same flow name; only the last argument tells
            // the digital and offline choices apart.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "1.3", AnalyticsEvents.value_step_flow_name_preboarding, AnalyticsEvents.value_user_input_digital_onboarding);
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });

            return Task.CompletedTask;
        }

        private async Task ExecuteMakeAppointmentClickCommand()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "1.3", AnalyticsEvents.value_step_flow_name_preboarding, AnalyticsEvents.value_user_input_offline_onboarding);
            // The document-issued-country tab's dialog uses this same navigation and parameter.
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
        }
    }
}
