/*
 * Forgot-login wizard step with two forms: one asks for a password reset for a username, the other
 * asks for the username to be mailed to an email address. Prepare loads the translated texts, then
 * Initialize prefills and locks the username for a fully registered user. Each command sends an
 * analytics event, shows the loader and calls the account service with a result callback and an
 * error callback, and both callbacks hide the loader. Only an EmailSend result records RequestType
 * and finishes the step; other results show a message and keep the user here.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Services;
using MeltaVo.Core.ViewModels;
using System.Threading.Tasks;

namespace MeltaVo.Core.SubViewModels.ForgotLogin
{
	[AllowedUserRole(UserRole.All)]
	public class ForgotLoginSubViewModel : BaseSubViewModel, ITranslatedViewModel, IMvxWizardSubViewModel
	{
		public const string AnalyticsComponentName = "forgotlogin";

		private const string AnalyticsControlTypeButton = "button";
		private const string AnalyticsActionTypeButton = "click";

		private const string AnalyticsFunctionalityNameResetPassword = "resetpassword";
		private const string AnalyticsFunctionalityNameRequestUsername = "requestusername";

		private const string TranslationKeyTitle = "authentication.forgotlogin.title";

		private const string TranslationKeyForgotPasswordTitle = "authentication.forgotpassword.title.message";
		private const string TranslationKeyForgotPasswordHint = "authentication.username.message";
		private const string TranslationKeyForgotPasswordButton = "authentication.forgotpassword.send.message";

		private const string TranslationKeyForgotUsernameTitle = "authentication.forgotusername.title.message";
		private const string TranslationKeyForgotUsernameHint = "authentication.forgotusername.hint.message";
		private const string TranslationKeyForgotUsernameButton = "authentication.forgotusername.send.message";

		private const string TranslationKeyLoginOtherAccount = "verification.reregister.button.title";

		private const string TranslationKeyUnknownUsernameTitle = "service.newpasswordrequested.noaccountexist.title.message";
		private const string TranslationKeyUnknownUsernameBody = "service.newpasswordrequested.noaccountexist.message";

		private const string TranslationKeyUnknownEmailTitle = "service.newpasswordrequested.noknownemailaddress.title.message";
		private const string TranslationKeyUnknownEmailBody = "service.newpasswordrequested.noknownemailaddress.message";

		private const string TranslationKeyUnknownAccountTitle = "service.usernamerequested.noaccountexist.title.message";
		private const string TranslationKeyUnknownAccountBody = "service.usernamerequested.noaccountexist.message";

		private const string TranslationKeyGeneralError = "service.generalerror.message";

		#region private properties

		/// <summary>
		/// Backing fields for the translated labels; they stay empty until Prepare calls
		/// LoadTranslations.
		/// </summary>
		private string _screenTitle = string.Empty;
		private string _translatedPasswordTitle = string.Empty;
		private string _translatedUsernameTitle = string.Empty;
		private string _translatedPasswordButtonText = string.Empty;
		private string _translatedUsernameButtonText = string.Empty;
		private string _translatedPasswordHint = string.Empty;
		private string _translatedUsernameHint = string.Empty;
		private string _translatedOtherAccountButtonText = string.Empty;

		/// <summary>
		/// Starts editable; SetUsernameAsync turns it off once a stored username has been filled
		/// in.
		/// </summary>
		private bool _usernameFieldEnabled = true;
		#endregion

		#region public properties

		public override string GetAnalyticsComponentName()
		{
			return AnalyticsComponentName;
		}

		public override void Prepare()
		{
			base.Prepare();

			LoadTranslations();
		}


		/// <summary>
		/// Runs after Prepare, so the translations are loaded before the username lookup awaits.
		/// </summary>
		public override async Task Initialize()
		{
			await base.Initialize();

			// Awaited so the prefill finishes before Initialize completes.
			await SetUsernameAsync();
		}

		private async Task SetUsernameAsync()
		{
			// Users who are not fully registered skip the lookup and keep an empty, editable
			// field.
			if (UserIsLoggedIn)
			{
				User user = await UserService.GetRegisteredUserAsync();

				// A null user or an empty stored username leaves the field as it was, editable.
				if (user != null && !string.IsNullOrEmpty(user.Username))
				{
					// Going through the setter also enables the reset-password button, since the
					// name is non-empty.
					Username = user.Username;
					UsernameFieldEnabled = false;
				}
			}
		}

		public string ScreenTitle
		{
			get => _screenTitle;
			set
			{
				_screenTitle = value;
				RaisePropertyChanged(() => ScreenTitle);
			}
		}

		public string TranslatedPasswordTitle
		{
			get => _translatedPasswordTitle;
			set
			{
				_translatedPasswordTitle = value;
				RaisePropertyChanged(() => TranslatedPasswordTitle);
			}
		}

		public string TranslatedUsernameTitle
		{
			get => _translatedUsernameTitle;
			set
			{
				_translatedUsernameTitle = value;
				RaisePropertyChanged(() => TranslatedUsernameTitle);
			}
		}

		public string TranslatedPasswordButtonText
		{
			get => _translatedPasswordButtonText;
			set
			{
				_translatedPasswordButtonText = value;
				RaisePropertyChanged(() => TranslatedPasswordButtonText);
			}
		}

		public string TranslatedUsernameButtonText
		{
			get => _translatedUsernameButtonText;
			set
			{
				_translatedUsernameButtonText = value;
				RaisePropertyChanged(() => TranslatedUsernameButtonText);
			}
		}

		public string TranslatedPasswordHint
		{
			get => _translatedPasswordHint;
			set
			{
				_translatedPasswordHint = value;
				RaisePropertyChanged(() => TranslatedPasswordHint);
			}
		}

		public string TranslatedUsernameHint
		{
			get => _translatedUsernameHint;
			set
			{
				_translatedUsernameHint = value;
				RaisePropertyChanged(() => TranslatedUsernameHint);
			}
		}

		public string TranslatedOtherAccountButtonText
		{
			get => _translatedOtherAccountButtonText;
			set
			{
				_translatedOtherAccountButtonText = value;
				RaisePropertyChanged(() => TranslatedOtherAccountButtonText);
			}
		}

		private string mUsername = string.Empty;
		public string Username
		{
			get => mUsername; set
			{
				mUsername = value;
				RaisePropertyChanged(() => Username);

				// Any non-empty text, even whitespace, enables the reset button; clearing the
				// field disables it again.
				if (!string.IsNullOrEmpty(mUsername))
				{
					SendPasswordRequestButtonEnabled = true;
				}
				else
				{
					SendPasswordRequestButtonEnabled = false;
				}
			}
		}

		private string mEmail = string.Empty;
		public string Email
		{
			get => mEmail; set
			{
				mEmail = value;
				RaisePropertyChanged(() => Email);

				// Same rule for email: any non-empty text enables the username request button,
				// with no format check here.
				if (!string.IsNullOrEmpty(mEmail))
				{
					SendUsernameRequestButtonEnabled = true;
				}
				else
				{
					SendUsernameRequestButtonEnabled = false;
				}
			}
		}

		/// <summary>
		/// Both send buttons start disabled until their field receives text.
		/// </summary>
		private bool mSendPasswordRequestButtonEnabled = false;
		public bool SendPasswordRequestButtonEnabled
		{
			get => mSendPasswordRequestButtonEnabled; set
			{
				mSendPasswordRequestButtonEnabled = value;
				RaisePropertyChanged(() => SendPasswordRequestButtonEnabled);
			}
		}

		private bool mSendUsernameRequestButtonEnabled = false;
		public bool SendUsernameRequestButtonEnabled
		{
			get => mSendUsernameRequestButtonEnabled; set
			{
				mSendUsernameRequestButtonEnabled = value;
				RaisePropertyChanged(() => SendUsernameRequestButtonEnabled);
			}
		}

		public bool UsernameFieldEnabled
		{
			get => _usernameFieldEnabled;
			set
			{
				_usernameFieldEnabled = value;
				RaisePropertyChanged(() => UsernameFieldEnabled);
			}
		}

		/// <summary>
		/// Evaluated on each read by asking the user service; the result is not cached.
		/// </summary>
		public bool UserIsLoggedIn => UserService.HasFullyRegisteredUser();

		#endregion

		#region public functions

		/// <summary>
		/// Set only when a request succeeds with EmailSend, just before the step finishes, so it
		/// tells which request completed.
		/// </summary>
		public ForgotLoginRequestType RequestType { get; private set; }

		private IMvxCommand mForgotPasswordCommand;

		/// <summary>
		/// Created on first access and reused afterwards; the async command wraps the click
		/// handler.
		/// </summary>
		public IMvxCommand ForgotPasswordCommand => mForgotPasswordCommand ?? (mForgotPasswordCommand = new MvxAsyncCommand(OnForgotPasswordButtonClicked));

		private async Task OnForgotPasswordButtonClicked()
		{
			// Yields forgotlogin.button.resetpassword.click.
			string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNameResetPassword, AnalyticsActionTypeButton);

			AnalyticsService.Send(analyticsKey);

			// The loader shown here stays up until ResetPasswordSuccess or OnError hides it.
			LoadingManager.ShowOverlayLoader();
			ToggleLoadingState(true);

			// Username is sent as it stands; the view's button is enabled only for non-empty
			// input.
			await AccountService.ResetPasswordAsync(Username, ResetPasswordSuccess, OnError);
		}

		private IMvxCommand mForgotUsernameCommand;

		public IMvxCommand ForgotUsernameCommand => mForgotUsernameCommand ?? (mForgotUsernameCommand = new MvxAsyncCommand(OnForgotUsernameButtonClicked));

		private async Task OnForgotUsernameButtonClicked()
		{
			// Yields forgotlogin.button.requestusername.click.
			string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNameRequestUsername, AnalyticsActionTypeButton);

			AnalyticsService.Send(analyticsKey);

			LoadingManager.ShowOverlayLoader();
			ToggleLoadingState(true);

			// Email goes to the service with the same result and error callback pair, and each
			// callback hides the loader.
			await AccountService.RequestUsernameAsync(Email, RequestUsernameSuccess, OnError);
		}

		private Task ResetPasswordSuccess(ResetPasswordResult result)
		{
			// Loading state is undone in the reverse order from how the click handler set it.
			ToggleLoadingState(false);
			LoadingManager.HideOverlayLoader();

			// Only EmailSend moves on; values not listed below fall through with no message.
			switch (result)
			{
				case ResetPasswordResult.EmailSend:
					RequestType = ForgotLoginRequestType.Password;
					// RaiseIsFinished comes after RequestType is set, so anything reacting to the
					// finish sees the new type.
					RaiseIsFinished();
					break;
				case ResetPasswordResult.NoAccountExist:
					// An unknown username and a username with no stored email get separate titled
					// messages.
					AppInteraction.ShowMessage(Text.Get(TranslationKeyUnknownUsernameTitle), Text.Get(TranslationKeyUnknownUsernameBody));
					break;
				case ResetPasswordResult.NoKnownEmailAddress:
					AppInteraction.ShowMessage(Text.Get(TranslationKeyUnknownEmailTitle), Text.Get(TranslationKeyUnknownEmailBody));
					break;
				case ResetPasswordResult.Error:
					// The general error is shown with an empty title.
					AppInteraction.ShowMessage(string.Empty, Text.Get(TranslationKeyGeneralError));
					break;
			}

			return Task.CompletedTask;
		}

		private Task RequestUsernameSuccess(RequestUsernameResult result)
		{
			ToggleLoadingState(false);
			LoadingManager.HideOverlayLoader();

			// Same pattern as the reset result: EmailSend records Username and finishes, and known
			// failures show a translated title and body.
			switch (result)
			{
				case RequestUsernameResult.EmailSend:
					RequestType = ForgotLoginRequestType.Username;

					RaiseIsFinished();
					break;
				case RequestUsernameResult.NoAccountExist:
					AppInteraction.ShowMessage(Text.Get(TranslationKeyUnknownAccountTitle), Text.Get(TranslationKeyUnknownAccountBody));
					break;
				case RequestUsernameResult.Error:
					AppInteraction.ShowMessage(string.Empty, Text.Get(TranslationKeyGeneralError));
					break;
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Service-level failures, as opposed to reported results, go to the shared base handler
		/// after the loader is cleared.
		/// </summary>
		private async Task OnError(ServiceStatus status)
		{
			ToggleLoadingState(false);
			LoadingManager.HideOverlayLoader();

			await HandleErrorServiceResponse(status);
		}

		/// <summary>
		/// True once either field holds text, so filling in just one form is enough to pass
		/// validation.
		/// </summary>
		public bool IsValid => SendUsernameRequestButtonEnabled || SendPasswordRequestButtonEnabled;

		#endregion

		/// <summary>
		/// Fills every text property, and each one raises its own change notification so bound
		/// labels refresh.
		/// </summary>
		public void LoadTranslations()
		{
			ScreenTitle = Text.Get(TranslationKeyTitle);

			TranslatedPasswordTitle = Text.Get(TranslationKeyForgotPasswordTitle);
			TranslatedUsernameTitle = Text.Get(TranslationKeyForgotUsernameTitle);

			TranslatedPasswordButtonText = Text.Get(TranslationKeyForgotPasswordButton);
			TranslatedUsernameButtonText = Text.Get(TranslationKeyForgotUsernameButton);

			TranslatedPasswordHint = Text.Get(TranslationKeyForgotPasswordHint);
			TranslatedUsernameHint = Text.Get(TranslationKeyForgotUsernameHint);

			TranslatedOtherAccountButtonText = Text.Get(TranslationKeyLoginOtherAccount);
		}

		/// <summary>
		/// Ignores the argument and reloads all texts through Text.Get.
		/// </summary>
		public void OnLanguageChanged(LanguageType newLanguage)
		{
			LoadTranslations();
		}
	}
}
