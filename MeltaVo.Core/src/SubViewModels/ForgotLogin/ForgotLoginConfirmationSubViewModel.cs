/*
 * Confirmation step of a forgot-login wizard that shows a translated title, a body chosen by
 * request type and a proceed button. Setting RequestType or a language change reloads the texts.
 * The proceed command sends an analytics event tagged password or username, then signals the
 * wizard that the step is finished.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Services;
using MeltaVo.Core.ViewModels;

namespace MeltaVo.Core.SubViewModels.ForgotLogin
{
	[AllowedUserRole(UserRole.All)]
	public class ForgotLoginConfirmationSubViewModel : BaseSubViewModel, ITranslatedViewModel, IMvxWizardSubViewModel
	{
		public const string AnalyticsComponentName = "forgotloginconfirmation";

		private const string AnalyticsControlTypeButton = "button";
		private const string AnalyticsActionTypeButton = "click";

		private const string AnalyticsFunctionalityNameProceed = "proceed";

		private const string AnalyticsValuePassword = "password";
		private const string AnalyticsValueUsername = "username";

		public const string RequestTypeUsername = "username";
		public const string RequestTypePassword = "password";

		/// <summary>
		/// Prepare loads the texts with whatever value this holds at that time; setting RequestType
		/// later reloads them.
		/// </summary>
		private ForgotLoginRequestType _requestType;

		private const string TranslationKeyTitle = "forgotlogin.confirmation.title";
		private const string TranslationKeyPasswordBody = "forgotlogin.confirmation.password.body";
		private const string TranslationKeyUsernameBody = "forgotlogin.confirmation.username.body";

		private const string TranslationKeyProceedButton = "forgotlogin.confirmation.proceed.button";
		private string _buttonText = string.Empty;

		private string _titleText = string.Empty;

		private string _bodyText = string.Empty;

		public override string GetAnalyticsComponentName()
		{
			return AnalyticsComponentName;
		}

		public override void Prepare()
		{
			base.Prepare();

			LoadTranslations();
		}

		public ForgotLoginRequestType RequestType
		{ 
			get => _requestType;
			set
			{
				_requestType = value;
				LoadTranslations();
			}
		}

		public string TranslatedButtonText
		{
			get => _buttonText;
			set
			{
				_buttonText = value;
				RaisePropertyChanged(() => TranslatedButtonText);
			}
		}

		public string TranslatedTitleText
		{
			get => _titleText;
			set
			{
				_titleText = value;
				RaisePropertyChanged(() => TranslatedTitleText);
			}
		}

		public string TranslatedBodyText
		{
			get => _bodyText;
			set
			{
				_bodyText = value;
				RaisePropertyChanged(() => TranslatedBodyText);
			}
		}

		private MvxCommand mContinueCommand;

		public IMvxCommand ContinueCommand => mContinueCommand ?? (mContinueCommand = new MvxCommand(ExecuteContinueCommand));

		private void ExecuteContinueCommand()
		{
			// Builds forgotloginconfirmation.button.proceed.click; the suffix below turns it into,
			// for example, forgotloginconfirmation.button.proceed.click.password.
			string eventName = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityNameProceed, AnalyticsActionTypeButton);

			// Only Password maps to password; every other request type is tagged username.
			eventName += "." + ((_requestType == ForgotLoginRequestType.Password) ? AnalyticsValuePassword : AnalyticsValueUsername);

			AnalyticsService.Send(eventName);

			// Signals the wizard only after the event is sent.
			RaiseIsFinished();
		}

		/// <summary>
		/// The step has no input, so the wizard may always move on.
		/// </summary>
		public bool IsValid => true;
		
		public void LoadTranslations()
		{
			TranslatedButtonText = Text.Get(TranslationKeyProceedButton);
			TranslatedTitleText = Text.Get(TranslationKeyTitle);
			// Here only Username picks the username body, and any other value gets the password
			// body, the reverse default of the analytics tag.
			TranslatedBodyText = _requestType.Equals(ForgotLoginRequestType.Username) ? Text.Get(TranslationKeyUsernameBody) : Text.Get(TranslationKeyPasswordBody);
		}

		public void OnLanguageChanged(LanguageType newLanguage)
		{
			LoadTranslations();
		}
	}
}
