/*
 * Turns a ServiceStatus from a service call into feedback for the user. GetMessageForServiceError
 * only resolves localized text for a status. HandleErrorServiceResponse first sends an analytics
 * error event, then reacts in one of three ways: a single-button dialog for credential problems
 * and locked accounts, a warning toast for connectivity, activation, password-request, unavailable
 * and unlisted statuses, or navigation for a required update or an invalid token. The text service
 * formats each message key with a text type chosen per use, so the same key can appear as a toast
 * line or as a dialog body.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.AppUpdateAvailable;
using MeltaVo.Core.Messages;
using MileFen.Core.Enums;
using MileFen.Core.Services.Toasts;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Common.Services.ServiceErrorHandling
{
    /// <summary>
    /// Maps a service status to a localized message and reacts to it with a dialog, a toast or
    /// navigation.
    /// </summary>
    public class ServiceErrorHandlingService : IServiceErrorHandlingService
    {
        /// <summary>
        /// Only injected services are held here, and no field changes per call, so concurrent calls
        /// do not interfere through this class's own state.
        /// </summary>
        private readonly IDialogService _dialogService;
        private readonly IToastService _toastService;
        private readonly ITextService _textService;
        private readonly IUserService _userService;
        private readonly ICustomNavigationService _navigationService;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// These message keys are shared by both public methods, so a status shows the same wording
        /// whether it is read as text or shown by the handler. Titles, button labels and the
        /// new-version message are referenced directly where they are used.
        /// </summary>
        private string _translationTextWrongCredentialsMessage = Messages.Messages.service_wrongcredentials_message;
        private string _translationTextPasswordExpiredMessage = Messages.Messages.service_passwordexpired_message;
        private string _translationTextNoInternetMessage = Messages.Messages.service_nointernet_message;
        private string _translationTextAccountLockedMessage = Messages.Messages.service_accountlocked_message;
        private string _translationTextAccountNotActivatedMessage = Messages.Messages.service_accountnotactivated_message;
        private string _translationTextNewPasswordRequestedMessage = Messages.Messages.service_newpasswordrequested_message;
        private string _translationTextServiceUnavailableMessage = Messages.Messages.service_serviceunavailable_message;
        private string _translationTextGeneralErrorMessage = Messages.Messages.service_generalerror_message;

        /// <summary>
        /// Each dependency is used only by the branches that need it: the user service only for
        /// InvalidToken, and the navigation service only for NewVersionRequired and InvalidToken.
        /// </summary>
        public ServiceErrorHandlingService(
            IDialogService dialogService,
            IToastService toastService,
            ITextService textService,
            IUserService userService,
            ICustomNavigationService navigationService,
            IAnalyticsService analyticsService)
        {
            _dialogService = dialogService;
            _toastService = toastService;
            _textService = textService;
            _userService = userService;
            _navigationService = navigationService;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Status texts here use the default text type, unlike the title and body types used for
        /// the dialogs below.
        /// </summary>
        public string GetMessageForServiceError(ServiceStatus status) =>
            status switch
            {
                ServiceStatus.WrongCredentials =>
                    _textService.Format(_translationTextWrongCredentialsMessage),
                ServiceStatus.PasswordExpired =>
                    _textService.Format(_translationTextPasswordExpiredMessage),
                ServiceStatus.NoInternet =>
                    _textService.Format(_translationTextNoInternetMessage),
                ServiceStatus.AccountLocked =>
                    _textService.Format(_translationTextAccountLockedMessage),
                ServiceStatus.NotActivated =>
                    _textService.Format(_translationTextAccountNotActivatedMessage),
                ServiceStatus.RequestedNewPassword =>
                    _textService.Format(_translationTextNewPasswordRequestedMessage),
                ServiceStatus.NewVersionRequired =>
                    _textService.Format(Messages.Messages.service_newversionrequired_message),
                ServiceStatus.ServiceUnavailable =>
                    _textService.Format(_translationTextServiceUnavailableMessage),
                _ =>
                    _textService.Format(_translationTextGeneralErrorMessage)
            };

        /// <summary>
        /// CallerMemberName fills serviceCallMethodName with the calling member's name unless one
        /// is passed, so a call from a method named LoginAsync records "LoginAsync". An explicit
        /// null is sent as an empty string. The returned task finishes once the toast, the
        /// locked-account dialog or the navigation completes, but at once for the two credential
        /// statuses.
        /// </summary>
        public async Task HandleErrorServiceResponse(ServiceStatus status, [System.Runtime.CompilerServices.CallerMemberName] string serviceCallMethodName = "")
        {
            // Every handled status is reported first, with the status name as error type and an
            // empty message.
            _analyticsService.SendEvent(AnalyticsEvents.event_error,
                new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_error_type, status.ToString() },
                    { AnalyticsEvents.parameter_error_service_call, serviceCallMethodName ?? string.Empty },
                    { AnalyticsEvents.parameter_error_message, string.Empty }
                });

            // InvalidToken is handled here but has no case in GetMessageForServiceError, where it
            // falls to the general error text.
            switch (status)
            {
                case ServiceStatus.WrongCredentials:
                    // Not awaited, so this method returns before the dialog is closed.
                    HandleCredentialsError(
                        _textService.Format(Messages.Messages.service_wrongcredentials_title, TextType.Title),
                        _textService.Format(_translationTextWrongCredentialsMessage, TextType.Body));
                    break;

                case ServiceStatus.PasswordExpired:
                    // An expired password shows the dialog without a title.
                    HandleCredentialsError(
                        string.Empty,
                        _textService.Format(_translationTextPasswordExpiredMessage, TextType.Body));
                    break;

                case ServiceStatus.NoInternet:
                    // Every toast branch uses Warning with Medium duration and formats its key
                    // with the default text type, so it shows the same text
                    // GetMessageForServiceError returns for that status.
                    await _toastService.ShowToast(
                        _textService.Format(_translationTextNoInternetMessage),
                        ToastState.Warning,
                        ToastDuration.Medium);
                    break;

                case ServiceStatus.AccountLocked:
                    // This dialog is awaited, unlike the credential dialogs. Its button callback
                    // does nothing, so OK only closes the dialog. The OK label uses the Action
                    // text type, while the "again" label in HandleCredentialsError uses the
                    // default type.
                    await _dialogService.ShowSingleButtonDialog(new DialogSettings
                    {
                        TitleText = _textService.Format(Messages.Messages.service_accountlocked_title, TextType.Title),
                        BodyText = _textService.Format(_translationTextAccountLockedMessage, TextType.Body),
                        PositiveButtonText = _textService.Format(Messages.Messages.actions_ok_message, TextType.Action)
                    }, _ => Task.CompletedTask);
                    break;

                case ServiceStatus.NotActivated:
                    await _toastService.ShowToast(
                        _textService.Format(_translationTextAccountNotActivatedMessage),
                        ToastState.Warning,
                        ToastDuration.Medium);
                    break;

                case ServiceStatus.RequestedNewPassword:
                    await _toastService.ShowToast(
                        _textService.Format(_translationTextNewPasswordRequestedMessage),
                        ToastState.Warning,
                        ToastDuration.Medium);
                    break;

                case ServiceStatus.NewVersionRequired:
                    // A new parameter object with no properties set is passed, and no toast or
                    // dialog goes with it, even though GetMessageForServiceError has text for this
                    // status.
                    await _navigationService.Navigate<AppUpdateAvailableModalViewModel, AppUpdateAvailableNavigationParameter>(
                        new AppUpdateAvailableNavigationParameter()
                    );
                    break;

                // InvalidToken has no toast or dialog; only a fully registered user is sent to the
                // token expired page.
                case ServiceStatus.InvalidToken:
                    await NavigateToTokenExpiredView();
                    break;

                case ServiceStatus.ServiceUnavailable:
                    await _toastService.ShowToast(
                        _textService.Format(_translationTextServiceUnavailableMessage),
                        ToastState.Warning,
                        ToastDuration.Medium);
                    break;

                // Unlisted statuses fall back to the general error toast.
                default:
                    // The general error text is formatted with the default type, matching the
                    // default branch of the message lookup, so both paths show the same wording
                    // for an unknown status.
                    await _toastService.ShowToast(
                        _textService.Format(_translationTextGeneralErrorMessage),
                        ToastState.Warning,
                        ToastDuration.Medium);
                    break;
            }
        }

        /// <summary>
        /// Both credential dialogs offer only a single "again" button.
        /// </summary>
        private void HandleCredentialsError(string title, string message) =>
            _dialogService.ShowSingleButtonDialog(new DialogSettings
            {
                TitleText = title,
                BodyText = message,
                PositiveButtonText = _textService.Format(Messages.Messages.actions_again_message)
            }, _ => Task.CompletedTask);

        /// <summary>
        /// Returns a task, so the handler's InvalidToken branch completes only after the token
        /// expired page has opened or the check has failed.
        /// </summary>
        private async Task NavigateToTokenExpiredView()
        {
            // A user who is not fully registered gets no reaction beyond the analytics event
            // already sent at the start of the handler.
            if (_userService.HasFullyRegisteredUser())
            {
                await _navigationService.OpenTokenExpiredPage();
            }
        }
    }
}
