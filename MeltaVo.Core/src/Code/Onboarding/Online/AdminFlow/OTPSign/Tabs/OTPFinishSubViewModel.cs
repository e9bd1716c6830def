/*
 * Drives the final tab of the one-time-password signing flow. It shows the phone number entered
 * earlier and lets the user step back to change it. On continue it runs a chain of
 * onboarding-service calls: select OTP as the sign method, submit the admin sign step, fetch a
 * signing URL, then open that URL in the external browser. Each call is started from the previous
 * call's success callback, so they run strictly in that order. A blocking loader is raised at the
 * start and lowered wherever the chain ends, with errors going to the error-handling service or a
 * general-error toast.
 */
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Common.Models;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.Tabs
{
	public class OTPFinishSubViewModel : BaseTabViewModel
	{
		private readonly IMvxMessenger _messenger;
		private readonly IOnboardingService _onboardingService;
		private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

		/// <summary>
		/// Filled in by TabAppeared rather than the constructor, so the text is rebuilt from the
		/// current phone number each time the tab is shown.
		/// </summary>
		private string _bodyText;
		private bool _showBlockingLoader;

		public static string AnalyticsComponentName => ScreenAnalytics.OtpFinish;

		public string TitleText => TextService.Format(Messages.Messages.onboarding_sign_otp_finish_title, TextType.Title);
		public string ButtonPrevText => TextService.Format(Messages.Messages.onboarding_sign_otp_finish_button_prev, TextType.Action);
		public string ButtonContinueText => TextService.Format(Messages.Messages.onboarding_sign_otp_finish_button_continue, TextType.Action);
		public string ImageResource => new OpcoOverrideString("sms_intro_illustration_on_white", string.Empty, string.Empty);
		public string BodyText
		{
			get => _bodyText;
			set => SetProperty(ref _bodyText, value);
		}

		public bool ShowBlockingLoader
		{
			get => _showBlockingLoader;
			set
			{
				SetProperty(ref _showBlockingLoader, value);
			}
		}

		public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(ContinueCommandAsync);
		public IMvxAsyncCommand ChangePhoneCommand => new MvxAsyncCommand(ChangePhoneNumberAsync);

		public OTPFinishSubViewModel(
			IMvxMessenger messenger,
			IOnboardingService onboardingService,
			IServiceErrorHandlingService serviceErrorHandlingService
			)
		{
			_messenger = messenger;
			_onboardingService = onboardingService;
			_serviceErrorHandlingService = serviceErrorHandlingService;
		}

		public override string GetAnalyticsComponentName() => AnalyticsComponentName;

		public override void TabAppeared()
		{
			base.TabAppeared();
			// The localized body is used as a format string whose placeholder takes the static
			// OTPTabBarViewModel.OnboardingPhoneNumber, so it shows whatever number that property
			// holds at the moment the tab appears.
			BodyText = string.Format(TextService.Format(
				Messages.Messages.onboarding_sign_otp_finish_body, TextType.Body), OTPTabBarViewModel.OnboardingPhoneNumber);
		}

		private Task ChangePhoneNumberAsync()
		{
			// Step "8.3" is also sent when the browser is opened; the last argument tells the two
			// actions apart.
			AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName,
				"8.3",
				AnalyticsEvents.value_step_flow_name_otp_sign,
				"change phone number");

			// No navigation happens here; the PreviousStep message, with this view model as
			// sender, leaves the move to whatever subscribes to
			// OnlineOnboardingTabNavigationMessage.
			_messenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
			{ NavigationType = OnlineOnboardingTabNavigationType.PreviousStep });

			return Task.CompletedTask;
		}

		private async Task ContinueCommandAsync()
		{
			// Raised before the first call and kept up through the select, submit and URL steps;
			// only the callback that ends the chain lowers it.
			ShowBlockingLoader = true;

			await _onboardingService.SelectSignMethodAsync(
				SignMethodType.Otp, OnSelectSignMethodSuccess, OnSelectSignMethodFailure);
		}

		private async Task OnSelectSignMethodFailure(ServiceStatus serviceStatus)
		{
			ShowBlockingLoader = false;

			await InvokeOnMainThreadAsync(
				async delegate {
					await _serviceErrorHandlingService.HandleErrorServiceResponse(
						serviceStatus, nameof(_onboardingService.SelectSignMethodAsync));
				}
			);
		}

		private async Task OnSelectSignMethodSuccess(AdminFlowSignSelectResult result)
		{
			// A call that completes but returns anything other than Success stops the chain here
			// with a general-error toast instead of submitting.
			if (result == AdminFlowSignSelectResult.Success)
			{
				await _onboardingService.SubmitAdminStepAsync(
					AdminSubmitType.Sign, OnSubmitSuccess, OnSubmitFailure);
			}
			else
			{
				ShowBlockingLoader = false;
				await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSelectSignMethodSuccess));
			}
		}

		private async Task OnSubmitSuccess(AdminSubmitResult result)
		{
			// Only a Success result goes on to request the URL; any other result clears the loader
			// and shows a general-error toast on the main thread.
			if (result == AdminSubmitResult.Success)
			{
				AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName,
					"8.3",
					AnalyticsEvents.value_step_flow_name_otp_sign,
					"open website to sign");

				await _onboardingService.GetSignUrlAsync(OnGetSignUrlSuccess, OnGetSignUrlFailure);
			}
			else
			{
				ShowBlockingLoader = false;
				await InvokeOnMainThreadAsync(
					async delegate {
						await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSubmitSuccess));
					}
				);
			}
		}

		private async Task OnGetSignUrlFailure(ServiceStatus serviceStatus)
		{
			ShowBlockingLoader = false;

			await InvokeOnMainThreadAsync(
				async delegate {
					await _serviceErrorHandlingService.HandleErrorServiceResponse(
						serviceStatus, nameof(_onboardingService.GetSignUrlAsync));
				}
			);
		}

		private async Task OnGetSignUrlSuccess(string? url)
		{
			// Cleared before the launch, so the loader is already gone while the user is in the
			// browser or if the launch fails.
			ShowBlockingLoader = false;

			// A null or empty URL counts as an error and shows a toast instead of trying to open
			// anything.
			if (!string.IsNullOrEmpty(url))
			{
				await Task.Delay(500); // Sometimes it doesn't launch the browser without this delay.
				var success = await BrowserUtils.OpenAsync(url, ButtonContinueText, BrowserLaunchMode.External);
				// OpenAsync reports whether the launch worked; a false result also ends in a
				// general-error toast.
				if (!success)
				{
					await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetSignUrlSuccess));
				}
			}
			else
			{
				await InvokeOnMainThreadAsync(
					async delegate {
						await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetSignUrlSuccess));
					}
				);
			}
		}

		private async Task OnSubmitFailure(ServiceStatus serviceStatus)
		{
			ShowBlockingLoader = false;

			await InvokeOnMainThreadAsync(
				async delegate {
					await _serviceErrorHandlingService.HandleErrorServiceResponse(
						serviceStatus, nameof(_onboardingService.SubmitAdminStepAsync));
				}
			);
		}
	}
}
