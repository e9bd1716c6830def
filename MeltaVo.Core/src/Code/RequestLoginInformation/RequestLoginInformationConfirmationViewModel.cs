/*
 * A confirmation screen shown after a username or password request. The navigation parameter
 * chooses the body text, and the proceed or back action routes the user onward. Prepare stores the
 * request type and sets BodyText; after a restore, ReloadFromBundle recovers the type that
 * SaveStateToBundle saved and sets BodyText again. Proceed reports an analytics event for the
 * request type. Both proceed and back then run Continue, which picks the next screen from the
 * token and logon state.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.RequestLoginInformation
{
    [NeverSecured]
    [ForceViewModelBackCommand]
    public class RequestLoginInformationConfirmationViewModel
        : BaseViewModel,
            IMvxViewModel<RequestLoginInformationType>
    {
        private readonly IUserService _userService;
        /// <summary>
        /// Holds the request type so that proceeding and state saving can use it after Prepare
        /// returns.
        /// </summary>
        private RequestLoginInformationType _requestLoginInformationType;
        private string _imageResource;
        private string _bodyText;


        public static string AnalyticsComponentName => ScreenAnalytics.ForgotLoginConfirmation;
        public bool IsAlternative => new OpcoOverrideBool(false, true, false);
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #region Strings

        public string ProceedButtonText => TextService.Format(Messages.Messages.requestlogininformation_confirmation_proceed_action, TextType.Action);

        public string TitleText => TextService.Format(Messages.Messages.requestlogininformation_confirmation_title, TextType.Title);

        #endregion

        #region Commands

        /// <summary>
        /// Each read of this property builds a new command object.
        /// </summary>
        public IMvxAsyncCommand ProceedCommand => new MvxAsyncCommand(ExecuteProceedCommandAsync);

        #endregion

        public string ImageResource
        {
            get { return _imageResource; }
            set
            {
                _imageResource = value;
                RaisePropertyChanged(() => ImageResource);
            }
        }

        public string BodyText
        {
            get { return _bodyText; }
            set
            {
                _bodyText = value;
                RaisePropertyChanged(() => BodyText);
            }
        }


        public RequestLoginInformationConfirmationViewModel(IUserService userService)
        {
            _userService = userService;
        }

        public override Task Initialize()
        {
            // Assigned through the setter so that bound views are notified of the image.
            ImageResource = new OpcoOverrideString("illEnvelope", "", "");

            return base.Initialize();
        } 

        public void Prepare(RequestLoginInformationType parameter)
        {
            _requestLoginInformationType = parameter;
            OnSetRequestLoginInformationType();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Stored under the field's name, which ReloadFromBundle reads back as its key, so the
            // two calls must use the same name.
            SaveStateToBundle(bundle, nameof(_requestLoginInformationType), _requestLoginInformationType);
        }


        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // The current field value is passed as the fallback when the bundle holds no entry for
            // the key.
            _requestLoginInformationType = ReloadFromBundle(state, nameof(_requestLoginInformationType), _requestLoginInformationType);

            // BodyText is not saved in the bundle, so it is rebuilt from the restored type.
            OnSetRequestLoginInformationType();
        }

        protected override Task ExecuteBackCommand()
        {
            // Back skips the analytics event but otherwise goes to the same place as proceed.
            return Continue();
        }

     
        private Task ExecuteProceedCommandAsync()
        {
            // Any other value sends no event, but navigation still happens.
            if (_requestLoginInformationType == RequestLoginInformationType.Username)
            {
                SendAnalytics(AnalyticsEvents.event_forgot_login_reset_user_name);
            }
            else if (_requestLoginInformationType == RequestLoginInformationType.Password)
            {
                SendAnalytics(AnalyticsEvents.event_forgot_login_reset_password);
            }

            return Continue();
        }
          
        private async Task Continue()
        {
            // The expired-token check comes first, so an expired token leads to TokenExpired
            // verification even when a logon is also needed.
            if (NavigationService.IsTokenExpired)
            {
                await NavigationService.Navigate<PasswordVerificationViewModel, PasswordVerificationType>(PasswordVerificationType.TokenExpired);

                return;
            }

            if (_userService.NeedsToLogon())
            {
                await NavigationService.Navigate<PasswordVerificationViewModel, PasswordVerificationType>(PasswordVerificationType.SetPin);

                return;
            }

            // The login screen is opened with CanGoBack set to false.
            await NavigationService.Navigate<LoginViewModel, LoginNavigationParameter>(new LoginNavigationParameter {CanGoBack = false});
        }

        private void OnSetRequestLoginInformationType()
        {
            // Values other than Username and Password leave BodyText as it was, which is null if
            // nothing set it before.
            switch (_requestLoginInformationType)
            {
                case RequestLoginInformationType.Username:
                {
                    BodyText = TextService.Format(Messages.Messages.requestlogininformation_confirmation_username_body, TextType.Body);
                    break;
                }

                case RequestLoginInformationType.Password:
                {
                    BodyText = TextService.Format(Messages.Messages.requestlogininformation_confirmation_password_body, TextType.Body);
                    break;
                }
            }
        }
    }
}
