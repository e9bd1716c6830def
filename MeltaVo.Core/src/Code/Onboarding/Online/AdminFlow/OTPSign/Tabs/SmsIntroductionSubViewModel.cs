/*
 * Backs the introduction tab of the SMS signing flow. It exposes localized title, body and button
 * text plus a brand-dependent image, text color and layout flag. Its only action moves the flow
 * forward: the continue command logs onboarding step "8.1" and then publishes a NextStep
 * navigation message, leaving the actual tab change to the message's subscriber.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs
{
	public class SmsIntroductionSubViewModel : BaseTabViewModel
	{
		private readonly IMvxMessenger _messenger;

		public static string AnalyticsComponentName => ScreenAnalytics.SmsIntroduction;

		public string Title => TextService.Format(Messages.Messages.onboarding_sign_sms_introduction_title, TextType.Title);
		public string Body => TextService.Format(Messages.Messages.onboarding_sign_sms_introduction_body, TextType.Body);
		public string ButtonText => TextService.Format(Messages.Messages.onboarding_sign_sms_introduction_button_action, TextType.Action);
		public string ImageResource => new OpcoOverrideString("sms_intro_illustration_on_blue", string.Empty, string.Empty);
		/// <summary>
		/// The three arguments are the colors for the Solneria, Ralrenor and Prinora brands, passed
		/// in the same brand order as the IsAlternative flag below.
		/// </summary>
		public Color TextColor => new OpcoOverrideColor(OpcoColors.SolneriaColors.UIWhite, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.BrandPrimary1);
		/// <summary>
		/// Only the Solneria brand uses the alternative layout; every other brand gets false.
		/// </summary>
		public bool IsAlternative => new OpcoOverrideBool(true, false, false);
		public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(NavigateToNextAsync);

		public SmsIntroductionSubViewModel(IMvxMessenger messenger)
		{
			_messenger = messenger;
		}

		public override string GetAnalyticsComponentName() => AnalyticsComponentName;

		/// <summary>
		/// Runs synchronously and returns an already completed task to fit the async command
		/// signature; unlike the "8.3" events of the finish tab, no action label is passed to the
		/// analytics call.
		/// </summary>
		private Task NavigateToNextAsync()
		{
			AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName,
				"8.1",
				AnalyticsEvents.value_step_flow_name_otp_sign);

			_messenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
			{ NavigationType = OnlineOnboardingTabNavigationType.NextStep });

			return Task.CompletedTask;
		}
	}
}
