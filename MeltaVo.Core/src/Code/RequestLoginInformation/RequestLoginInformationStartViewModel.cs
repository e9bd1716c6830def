/*
 * Drives the forgotten-login screen, where a user can ask for a new password by username, ask for
 * their username by email address, or drop the registered user to sign in with another account.
 * Initialize disables both request buttons and, for a fully registered user, fills in the username
 * read-only. After that, the Username and EmailAddress setters re-enable the matching button
 * whenever their text is non-empty. Each request runs in an MvxNotifyTask kept in
 * RequestUsernameOrPasswordNotifyTask, and the services report back through callbacks. A result
 * enum picks either navigation to the confirmation screen or an invalid field plus a toast, and
 * service failures go to OnError.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Home;
using static MeltaVo.Core.Messages.Messages;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Services;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Entities;
using RequestUsernameResult = MeltaVo.Core.Model.Account.Enums.RequestUsernameResult;
using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;

namespace MeltaVo.Core.Code.RequestLoginInformation
{
    [NeverSecured]
    [ParentViewModel(typeof(HomeSubViewModel))]
    public class RequestLoginInformationStartViewModel : BaseViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.ForgotLogin;
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        readonly IUserService _userService;
        readonly IAccountService _accountService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IDialogService _dialogService;

        bool _userFullyRegistered;
        /// <summary>
        /// Starts empty rather than null, but field initializers bypass the setter, so
        /// PasswordButtonDisabled is not derived from this until Initialize or the view assigns
        /// Username.
        /// </summary>
        string _username = "";
        /// <summary>
        /// Content states start Valid; in this class only the result callbacks switch them to
        /// Invalid.
        /// </summary>
        InputFieldContentState _usernameInputFieldContentState = InputFieldContentState.Valid;
        InputFieldInteractionState _usernameInputFieldInteractionState;
        bool _passwordButtonDisabled;

        string _emailAddress = "";
        InputFieldContentState _emailAddressInputFieldContentState = InputFieldContentState.Valid;
        bool _usernameButtonDisabled;
        /// <summary>
        /// Unlike the email field's fixed error text, this one is assigned per result, because a
        /// password request can fail in two ways with different titles.
        /// </summary>
        string _usernameInputFieldFeedbackTextErrorText;

        /// <summary>
        /// Computed on every read through TextService, so each toast or error title is formatted at
        /// the moment it is shown.
        /// </summary>
        string _requestNewPasswordUnknownUsernameTitle => TextService.Format(service_newpasswordrequested_noaccountexist_title_message, TextType.Title);
        string _requestNewPasswordUnknownUsernameToastText => TextService.Format(service_newpasswordrequested_noaccountexist_message, TextType.Body);
        string _requestNewPasswordNoKnownEmailAddressTitle => TextService.Format(service_newpasswordrequested_noknownemailaddress_title_message, TextType.Title);
        string _requestNewPasswordNoKnownEmailAddressToastText => TextService.Format(service_newpasswordrequested_noknownemailaddress_message, TextType.Body);
        string _requestUsernameUnknownEmailAddressToastText => TextService.Format(service_usernamerequested_noaccountexist_message, TextType.Body);

        string _dialogLoginOtherAccountTitleText => TextService.Format(requestlogininformation_start_loginotheraccount_dialog_title, TextType.Title);
        string _dialogLoginOtherAccountBodyText => TextService.Format(requestlogininformation_start_loginotheraccount_dialog_body, TextType.Body);
        string _dialogLoginOtherAccountConfirmText => TextService.Format(requestlogininformation_start_loginotheraccount_dialog_button_positive, TextType.Action);
        string _dialogLoginOtherAccountCancelText => TextService.Format(requestlogininformation_start_loginotheraccount_dialog_button_negative, TextType.Action);


        /// <summary>
        /// One slot shared by the password, username and unregister flows; starting any of them
        /// replaces the task the view is watching.
        /// </summary>
        MvxNotifyTask _requestUsernameOrPasswordNotifyTask;

        public RequestLoginInformationStartViewModel(IUserService userService, IAccountService accountService,
            IServiceErrorHandlingService serviceErrorHandlingService, IDialogService dialogService)
        {
            _userService = userService;
            _accountService = accountService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _dialogService = dialogService;
        }

        #region Screen Data

        public string TitleText => TextService.Format(requestlogininformation_start_title, TextType.Title);
        public string RequestNewPasswordTitleText => TextService.Format(requestlogininformation_start_newpassword_title, TextType.Title);
        public string RequestUsernameTitleText => TextService.Format(requestlogininformation_start_username_title, TextType.Title);
        public string EmailAddressHintText => TextService.Format(requestlogininformation_start_emailaddress_hint, TextType.Title);
        public string UsernameHintText => TextService.Format(requestlogininformation_start_username_hint, TextType.Title);
        public string PasswordButtonText => TextService.Format(requestlogininformation_start_newpassword_action, TextType.Action);
        public string UsernameButtonText => TextService.Format(requestlogininformation_start_username_action, TextType.Action);
        public string LoginOtherAccountButtonText => TextService.Format(requestlogininformation_start_loginotheraccount_action, TextType.Action);
        /// <summary>
        /// Fixed text for the email field, which only the NoAccountExist username result marks
        /// invalid.
        /// </summary>
        public string EmailAddressInputFieldFeedbackTextErrorText => TextService.Format(service_usernamerequested_noaccountexist_title_message, TextType.Title);

        #endregion

        #region Opco Overrides

        public bool RequestPasswordAlternative => (bool) new OpcoOverrideBool(false, true, false);
        
        public System.Drawing.Color LoginOtherAccountTextColor => (System.Drawing.Color)new OpcoOverrideColor(
            SolneriaColors.BrandPrimary,
            RalrenorColors.UIGrey60,
            PrinoraColors.BrandPrimary4Shade20); 
        #endregion

        #region Commands

        /// <summary>
        /// Each read creates a new command; the handlers only start a notify task and return, so
        /// the command itself completes immediately.
        /// </summary>
        public IMvxAsyncCommand RequestPasswordCommand => new MvxAsyncCommand(ExecuteRequestPasswordCommandAsync);
        public IMvxAsyncCommand RequestUsernameCommand => new MvxAsyncCommand(ExecuteRequestUsernameCommandAsync);
        
        public IMvxAsyncCommand LoginOtherAccountCommand => new MvxAsyncCommand(ExecuteLoginOtherAccountCommandAsync);

        #endregion

        #region Properties

        public bool UserFullyRegistered
        {
            get { return _userFullyRegistered; }
            set
            {
                _userFullyRegistered = value;
                RaisePropertyChanged(() => UserFullyRegistered);
            }
        }

        public InputFieldInteractionState UsernameInputFieldInteractionState
        {
            get { return _usernameInputFieldInteractionState; }
            set
            {
                _usernameInputFieldInteractionState = value;
                RaisePropertyChanged(() => UsernameInputFieldInteractionState);
            }
        }
        
        public bool PasswordButtonDisabled
        {
            get { return _passwordButtonDisabled; }
            set
            {
                _passwordButtonDisabled = value;
                RaisePropertyChanged(() => PasswordButtonDisabled);
            }
        }
        
        public bool UsernameButtonDisabled
        {
            get { return _usernameButtonDisabled; }
            set
            {
                _usernameButtonDisabled = value;
                RaisePropertyChanged(() => UsernameButtonDisabled);
            }
        }
        
        public string UsernameInputFieldFeedbackTextErrorText
        {
            get { return _usernameInputFieldFeedbackTextErrorText; }
            set
            {
                _usernameInputFieldFeedbackTextErrorText = value;
                RaisePropertyChanged(() => UsernameInputFieldFeedbackTextErrorText);
            }
        }

        /// <summary>
        /// Every assignment recomputes PasswordButtonDisabled: null or empty disables the password
        /// button and any other text enables it. For example, typing one letter enables it and
        /// clearing the field disables it again.
        /// </summary>
        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                PasswordButtonDisabled = string.IsNullOrEmpty(value);
                RaisePropertyChanged(() => Username);
            }
        }

        public InputFieldContentState UsernameInputFieldContentState
        {
            get { return _usernameInputFieldContentState; }
            set
            {
                _usernameInputFieldContentState = value;
                RaisePropertyChanged(() => UsernameInputFieldContentState);
            }
        }
        
        public InputFieldContentState EmailAddressInputFieldContentState
        {
            get { return _emailAddressInputFieldContentState; }
            set
            {
                _emailAddressInputFieldContentState = value;
                RaisePropertyChanged(() => EmailAddressInputFieldContentState);
            }
        }
        
        /// <summary>
        /// Same rule for the username button: it is enabled only while the email text is non-empty.
        /// </summary>
        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                _emailAddress = value;
                UsernameButtonDisabled = string.IsNullOrEmpty(value);
                RaisePropertyChanged(() => EmailAddress);
            }
        }

        /// <summary>
        /// The private setter goes through SetProperty so the view is notified each time a new
        /// request task starts.
        /// </summary>
        public MvxNotifyTask RequestUsernameOrPasswordNotifyTask
        {
            get { return _requestUsernameOrPasswordNotifyTask; }
            private set => SetProperty(ref _requestUsernameOrPasswordNotifyTask, value);
        }

        #endregion

        #region Initialisation

        /// <summary>
        /// Both buttons are disabled first because their backing fields default to false, and the
        /// field initializer for the text never ran the setters.
        /// </summary>
        public override async Task Initialize()
        {
            UsernameButtonDisabled = true;
            PasswordButtonDisabled = true;
            
            // For a registered user the username is loaded and locked. Assigning it through the
            // setter re-enables the password button when it is non-empty, so that user can request
            // a password straight away. A null user leaves Username null and the button disabled.
            UserFullyRegistered = _userService.HasFullyRegisteredUser();
            if (UserFullyRegistered)
            {
                User user = await _userService.GetRegisteredUserAsync()!;
                
                Username = user?.Username;
                UsernameInputFieldInteractionState = InputFieldInteractionState.ReadOnly;
            }
        }

        #endregion

        #region Command logic

        /// <summary>
        /// The method group is passed, so MvxNotifyTask starts RequestPasswordAsync itself and
        /// captures any exception on the task.
        /// </summary>
        Task ExecuteRequestPasswordCommandAsync()
        {
            RequestUsernameOrPasswordNotifyTask = MvxNotifyTask.Create(RequestPasswordAsync);
            return Task.CompletedTask;
        }

        Task ExecuteRequestUsernameCommandAsync()
        {
            RequestUsernameOrPasswordNotifyTask = MvxNotifyTask.Create(RequestUsernameAsync);
            return Task.CompletedTask;
        }
        
        private async Task ExecuteLoginOtherAccountCommandAsync()
        {
            SendAnalytics(AnalyticsEvents.event_forgot_login_other_account);
            // The confirm and cancel callbacks each receive a bool from the dialog, and both
            // ignore it.
            await _dialogService?.ShowDoubleButtonDialog(new DialogSettings
            {
                TitleText = _dialogLoginOtherAccountTitleText,
                BodyText = _dialogLoginOtherAccountBodyText,
                PositiveButtonText = _dialogLoginOtherAccountConfirmText,
                NegativeButtonText = _dialogLoginOtherAccountCancelText
            }, OnLoginOtherAccountDialogConfirmed, OnLoginOtherAccountDialogCancelled);
        }

        /// <summary>
        /// Matches the dialog's callback shape and discards the bool. The method group passed to
        /// Create resolves to the parameterless overload below, not to this one, so unregistering
        /// runs inside the shared notify task.
        /// </summary>
        private Task OnLoginOtherAccountDialogConfirmed(bool _)
        {
            RequestUsernameOrPasswordNotifyTask = MvxNotifyTask.Create(OnLoginOtherAccountDialogConfirmed);
            return Task.CompletedTask;
        }

        private async Task OnLoginOtherAccountDialogConfirmed()
        {
            await _userService.UnregisterUserAsync(OnUnregisterUserSuccess, OnError);
        }

        /// <summary>
        /// Cancelling only records analytics and changes no state here.
        /// </summary>
        private Task OnLoginOtherAccountDialogCancelled(bool _)
        {
            SendAnalytics(AnalyticsEvents.event_forgot_login_other_account_cancel);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Order matters: shortcuts are set and the local token expired state is reset before
        /// CleanNavigate moves to HomeSubViewModel, so home is reached only after both have
        /// completed.
        /// </summary>
        private async Task OnUnregisterUserSuccess()
        {
            await ShortcutUtils.SetShortcutsAsync();
            await NavigationService.ResetLocalTokenExpiredState();
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        private async Task RequestUsernameAsync()
        {
            // EmailAddress is read when the task runs, so the value sent is whatever the field
            // holds at that moment.
            await _accountService.RequestUsernameAsync(EmailAddress, OnRequestUsernameSuccess, OnError);
        }
        
        private async Task RequestPasswordAsync()
        {
            await _accountService.ResetPasswordAsync(Username, OnResetPasswordSuccess, OnError);
        }

        /// <summary>
        /// A result not matched by any case does nothing. The two lookup failures differ only in
        /// their texts. Each sets the field's error title before marking it Invalid, so the message
        /// is already in place when the field turns invalid, and then shows a long error toast.
        /// Error shows the general toast without touching the field.
        /// </summary>
        private async Task OnResetPasswordSuccess(ResetPasswordResult result)
        {
            switch (result)
            {
                case ResetPasswordResult.EmailSend:
                    await NavigationService.Navigate<RequestLoginInformationConfirmationViewModel, RequestLoginInformationType>(RequestLoginInformationType.Password);
                    break;
                case ResetPasswordResult.NoKnownEmailAddress:
                    UsernameInputFieldFeedbackTextErrorText = _requestNewPasswordNoKnownEmailAddressTitle;
                    UsernameInputFieldContentState = InputFieldContentState.Invalid;
                    await AppToastService.ShowToast(_requestNewPasswordNoKnownEmailAddressToastText, AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                    break;
                case ResetPasswordResult.NoAccountExist:
                    UsernameInputFieldFeedbackTextErrorText = _requestNewPasswordUnknownUsernameTitle;
                    UsernameInputFieldContentState = InputFieldContentState.Invalid;
                    await AppToastService.ShowToast(_requestNewPasswordUnknownUsernameToastText, AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                    break;
                case ResetPasswordResult.Error:
                    await AppToastService.ShowToastForGeneralError( AnalyticsComponentName);
                    break;
            }
        }

        /// <summary>
        /// EmailSend opens the confirmation screen with the Username type. NoAccountExist marks the
        /// email field invalid, using its fixed error text, and shows a long toast. Error shows the
        /// general toast, and other values do nothing.
        /// </summary>
        private async Task OnRequestUsernameSuccess(RequestUsernameResult result)
        {
            switch (result)
            {
                case RequestUsernameResult.EmailSend:
                    await NavigationService.Navigate<RequestLoginInformationConfirmationViewModel, RequestLoginInformationType>(RequestLoginInformationType.Username);
                    break;
                case RequestUsernameResult.NoAccountExist:
                    EmailAddressInputFieldContentState = InputFieldContentState.Invalid;
                    await AppToastService.ShowToast(_requestUsernameUnknownEmailAddressToastText, AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                    break;
                case RequestUsernameResult.Error:
                        await AppToastService.ShowToastForGeneralError( AnalyticsComponentName);
                    break;
            }
        }

        private async Task OnError(ServiceStatus status)
        {
            // Shared by the username, password and unregister calls, yet it always passes
            // nameof(RequestUsernameAsync) as the context name.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(RequestUsernameAsync));
        }

        #endregion
    }
}
