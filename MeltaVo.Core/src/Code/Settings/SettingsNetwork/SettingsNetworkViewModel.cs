/*
 * Runs a settings screen for network contact that offers a privacy statement page and, when the
 * user is signed in, a sign-out action. Initialize asks INetworkContactService whether the user is
 * signed in and sets ShowSignoutOption from the answer. Sign-out goes through a confirmation
 * dialog. Accepting it shows a blocking loader and hands success and failure callbacks to the
 * service's SignOut method. On success the screen publishes NetworkSignedOutMessage, shows a toast
 * and closes itself. On failure the status is logged and passed to the shared error handler.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Base.MvxMessages.Network;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Network;

namespace MeltaVo.Core.Code.Settings.SettingsNetwork
{
    [AllowedUserRole(UserRole.Employee)]
    public class SettingsNetworkViewModel : BaseViewModel
    {
        public const string AnalyticsComponentName = "settingsnetwork";
        private const string _analyticsPrivacyStatementItemClick = "settingsnetwork.item.privacystatement.click";
        private const string _analyticsSignOutItemClick = "settingsnetwork.item.signout.click";
        /// <summary>
        /// Sent only after the sign-out outcome is known, from both SignOutSuccess and
        /// SignOutFailure, not when the dialog button is tapped.
        /// </summary>
        private const string _analyticsDialogConfirmClick = "settingsnetwork.dialog.accept.click";
        private const string _analyticsDialogCancelClick = "settingsnetwork.dialog.cancel.click";
        private const string _analyticsDialogCloseClick = "settingsnetwork.dialog.close.click";
        
        private readonly IDialogService _dialogService;
        private readonly IAppToastService _appToastService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly INetworkContactService _networkContactService;
        
        private bool _showBlockingLoader;
        private bool _showSignoutOption;

        /// <summary>
        /// These private properties are expression-bodied, so each dialog text is fetched from
        /// TextService at the moment the dialog settings are built.
        /// </summary>
        private string _signOutDialogTitle => TextService.Get("settingsnetwork.dialog.title", TextType.Title); 
        private string _signOutDialogBodyText => TextService.Get("settingsnetwork.dialog.description.body", TextType.Body); 
        private string _signOutDialogConfirmButtonText => TextService.Get("settingsnetwork.dialog.confirm.action", TextType.Action);   
        private string _signOutDialogCancelButtonText => TextService.Get("settingsnetwork.dialog.cancel.action", TextType.Action);   
        private string _signOutSuccessToastText => TextService.Get("settingsnetwork.toast.label", TextType.Label);

        public string ScreenTitle => TextService.Get("settingsnetwork.screentitle.title", TextType.Title);
        public string PrivacyStatementButtonText => TextService.Get("settingsnetwork.item.privacystatement.action", TextType.Action);
        public string SignOutButtonText => TextService.Get("settingsnetwork.item.signout.action", TextType.Action);

        public string ImageResourceRight => "arrows_chevron_right";

        public Color ListItemColor => ColorSetsBrand.BrandSet1;
        public IMvxAsyncCommand ShowPrivacyStatementCommand => new MvxAsyncCommand(ExecuteShowPrivacyStatementCommandAsync);
        public IMvxAsyncCommand SignOutCommand => new MvxAsyncCommand(ExecuteSignOutCommandAsync);
        
        public bool ShowBlockingLoader
        {
            get => _showBlockingLoader;
            // Raises change notification on every assignment, even when the value is unchanged,
            // unlike SetProperty.
            set
            {
                _showBlockingLoader = value;
                RaisePropertyChanged(() => ShowBlockingLoader);
            }
        }

        public bool ShowSignoutOption
        {
            get => _showSignoutOption;
            set
            {
                _showSignoutOption = value;
                RaisePropertyChanged(() => ShowSignoutOption);
            }
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        public SettingsNetworkViewModel(IDialogService dialogService,
            IAppToastService appToastService,
            IServiceErrorHandlingService serviceErrorHandlingService,
            INetworkContactService networkContactService)
        {
            _dialogService = dialogService;
            _appToastService = appToastService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _networkContactService = networkContactService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            
            // Awaited after base initialization. ShowSignoutOption keeps its default value of
            // false until the service answers.
            ShowSignoutOption = await _networkContactService.IsSignedInAsync();
        }

        private async Task ExecuteShowPrivacyStatementCommandAsync()
        {
            AnalyticsService.Send(_analyticsPrivacyStatementItemClick);
            
            await NavigationService.Navigate<NetworkContactTermsViewModel>();
        }
        
        private async Task ExecuteSignOutCommandAsync()
        {
            AnalyticsService.Send(_analyticsSignOutItemClick);

            // Takes three callbacks. Accepting starts sign-out, while cancelling or closing only
            // records analytics.
            await _dialogService.ShowDoubleButtonDialog(new DialogSettings
                {
                    TitleText = _signOutDialogTitle,
                    BodyText = _signOutDialogBodyText,
                    PositiveButtonText = _signOutDialogConfirmButtonText,
                    NegativeButtonText = _signOutDialogCancelButtonText
                },
                OnSignOutDialogAccepted,
                OnSignOutDialogCancelled,
                OnSignOutDialogClosed);
        }

        /// <summary>
        /// Turns the loader on before the service call. Both SignOutSuccess and SignOutFailure turn
        /// it off again.
        /// </summary>
        private async Task OnSignOutDialogAccepted(bool args)
        {
            ShowBlockingLoader = true;
            await _networkContactService.SignOut(SignOutSuccess, SignOutFailure);
        }

        private Task OnSignOutDialogCancelled(bool args)
        {
            AnalyticsService.Send(_analyticsDialogCancelClick);
            return Task.CompletedTask;
        }

        private Task OnSignOutDialogClosed()
        {
            AnalyticsService.Send(_analyticsDialogCloseClick);
            return Task.CompletedTask;
        }

        private async Task SignOutSuccess()
        {
            ShowBlockingLoader = false;
            
            // The messenger is resolved at this point rather than injected through the
            // constructor. The null-conditional call skips publishing if the resolved messenger is
            // null.
            IMvxMessenger messenger = DependencyUtils.Resolve<IMvxMessenger>();
            messenger?.Publish(new NetworkSignedOutMessage(this));

            AnalyticsService.Send(_analyticsDialogConfirmClick);

            // Shows the success toast with the fixed string "settingsoverview" as the second
            // argument and default ToastState and ToastDuration values. The screen closes only
            // after this call completes.
            await _appToastService.ShowToast(_signOutSuccessToastText,
                "settingsoverview",
                default(ToastState),
                default(ToastDuration));

            await NavigationService.Close(this);
        }

        private async Task SignOutFailure(ServiceStatus status)
        {
            ShowBlockingLoader = false;
            // The confirm event is also sent on failure. The status's ToString text goes into
            // override.label, so successful and failed sign-outs can be told apart.
            AnalyticsService.Send(_analyticsDialogConfirmClick, new AnalyticsOverrideDictionary
            {
                {"override.label", status.ToString()}
            });

            // The screen is not closed on failure. The status is handed to
            // IServiceErrorHandlingService instead.
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status);
        }
    }
}
