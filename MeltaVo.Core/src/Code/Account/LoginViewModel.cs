/*
 * Runs the sign-in screen: it holds the username and password the view binds, decides when the
 * proceed button may run, and calls the user service to log in. Each change to the username, the
 * password or either field state recomputes AllowToProceed, which is the can-execute check of
 * ProceedCommand. ProceedAsync runs inside a notify task the view can observe. Depending on the
 * returned status, it then moves on to pincode setup, to account activation, or to an error toast.
 * An optional navigation parameter decides whether back returns to the previous page or resets to
 * home. It is saved and reloaded with the typed fields.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Utils;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.RequestLoginInformation;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using System;
using System.Drawing;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static MvvmCross.ViewModels.MvxNotifyTask;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using OpcoColors = MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Code.Account
{
    /// <summary>
    /// Passed in through Prepare. When CanGoBack is false, the back action clean-navigates to
    /// HomeSubViewModel instead of going to the previous page.
    /// </summary>
    public class LoginNavigationParameter
    {
        public bool CanGoBack { get; set; } = true;
    }

    [NeverSecured]
    [ForceViewModelBackCommand]
    public class LoginViewModel : BaseViewModel, IMvxViewModel<LoginNavigationParameter>
    {
        public static string AnalyticsComponentName => ScreenAnalytics.Login;

        private readonly IUserService _userService;
        private readonly IEnvironmentService _environmentService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        private LoginNavigationParameter _navigationParameter;
        /// <summary>
        /// Recomputed by CalculateAllowProceed and forced to false after a failed login. It starts
        /// false because the constructor never sets it.
        /// </summary>
        private bool _allowToProceed;
        private string _username;
        private string _password;
        private InputFieldInteractionState _usernameState, _passwordState;
        /// <summary>
        /// Starts out matching _hidePassword being true; the HidePassword setter keeps the two in
        /// step.
        /// </summary>
        private string _passwordImage = "basic_eye";
        private bool _hidePassword = true;

        #region public Properties

        public override Color PageBackgroundColor => (Color)new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary, OpcoColors.RalrenorColors.UIGrey10, OpcoColors.PrinoraColors.BrandPrimary1);
        public Color TitleColor => (Color)new OpcoOverrideColor(OpcoColors.SolneriaColors.UIWhite, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.BrandSecondary1);
        public Color BackButtonColor => (Color)new OpcoOverrideColor(OpcoColors.SolneriaColors.UIWhite, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.UIWhite);
        public Color InputColor => (Color)new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.Grey80);
        public RgnGradientColor GradientContainerColor => (RgnGradientColor)new OpcoOverrideGradientColor(new RgnGradientColor(Color.Empty, Color.Empty,180), OpcoColors.RalrenorColors.BrandPrimaryGradient2, new RgnGradientColor(Color.Empty, Color.Empty, 180));
        public string Title => TextService.Format(Messages.Messages.login_title, TextType.Label);
        public string UsernameHint => TextService.Format(Messages.Messages.login_inputfield_username_hint_label, TextType.Label);
        public string PasswordHint => TextService.Format(Messages.Messages.login_inputfield_password_hint_label, TextType.Label);
        public string ProceedButtonText => TextService.Format(Messages.Messages.login_button_submit_action, TextType.Action);
        public string ForgetButtonText => TextService.Format(Messages.Messages.login_button_forget_action, TextType.Action);
        public bool LoginButtonIsAlternative => (bool)new OpcoOverrideBool(false, true, false);
        public bool ForgotLoginButtonIsAlternative => (bool)new OpcoOverrideBool(true, true, false);
        public bool HasCurve => (bool) new OpcoOverrideBool(false, true, false);
        public int CurveHeight => 20;

        public string PasswordImage
        {
            get => _passwordImage;
            set => SetProperty(ref _passwordImage, value);
        }

        /// <summary>
        /// Setting this also swaps the eye icon: true shows basic_eye and false shows
        /// basic_eye_strikethrough.
        /// </summary>
        public bool HidePassword
        {
            get => _hidePassword;
            set
            {
                SetProperty(ref _hidePassword, value);
                PasswordImage = HidePassword ? "basic_eye" : "basic_eye_strikethrough";
            }
        }

        public bool AllowToProceed
        {
            get => _allowToProceed;
            set => SetProperty(ref _allowToProceed, value);
        }
        
        public string Username
        {
            get => _username;
            // The third argument runs CalculateAllowProceed after a changed value is stored, so
            // typing checks again whether the proceed button may run.
            set => SetProperty(ref _username, value, CalculateAllowProceed);
        }

        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value, CalculateAllowProceed);
            }
        }

        public InputFieldInteractionState UsernameState
        {
            get => _usernameState;
            set => SetProperty(ref _usernameState, value, CalculateAllowProceed);
        }

        public InputFieldInteractionState PasswordState
        {
            get => _passwordState;
            set => SetProperty(ref _passwordState, value, CalculateAllowProceed);
        }

        private MvxNotifyTask _loaderTask;
        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }
        #endregion

        #region commands

        /// <summary>
        /// The second lambda is the can-execute check, so the command is refused while
        /// AllowToProceed is false. The body creates the notify task first and then awaits its
        /// Task, so the command completes only after ProceedAsync does.
        /// </summary>
        public IMvxAsyncCommand ProceedCommand => new MvxAsyncCommand(async () =>
        {
            LoaderTask = Create(async () => { await ProceedAsync(); });
            await LoaderTask.Task;
        }, () => AllowToProceed);

        public IMvxAsyncCommand ForgotLoginCommand => new MvxAsyncCommand(NavigateToForgotAsync);

        public IMvxAsyncCommand ToggleShowPasswordCommand => MvxUtils.CreateAsyncCommand(ToggleHidePassword);

        #endregion

        public LoginViewModel(IUserService userService, IEnvironmentService environmentService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _userService = userService;
            _environmentService = environmentService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            // Assigned to the fields directly, so CalculateAllowProceed does not run here and
            // AllowToProceed stays false until the first input arrives.
            _passwordState = _usernameState = InputFieldInteractionState.Default;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #region navigation handling

        /// <summary>
        /// Stored as given. It may be null, which ExecuteBackCommand treats the same as CanGoBack
        /// being true.
        /// </summary>
        public void Prepare(LoginNavigationParameter parameter) => _navigationParameter = parameter;

        /// <summary>
        /// Saves the typed username and password and the navigation parameter, so the screen can be
        /// rebuilt with the same input and back behavior.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(Username), Username);
            SaveStateToBundle(bundle, nameof(Password), Password);
            SaveStateToBundle(bundle, nameof(_navigationParameter), _navigationParameter);
        }

        /// <summary>
        /// Username and Password are assigned through their setters, so reloading also reruns
        /// CalculateAllowProceed.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            Username = ReloadFromBundle(state, nameof(Username), Username);
            Password = ReloadFromBundle(state, nameof(Password), Password);
            _navigationParameter = ReloadFromBundle(state, nameof(_navigationParameter), _navigationParameter);
        }

        /// <summary>
        /// Example: a null parameter or CanGoBack true uses the base back behavior, while CanGoBack
        /// false sends the user to HomeSubViewModel through CleanNavigate.
        /// </summary>
        protected override Task ExecuteBackCommand()
        {
            if(_navigationParameter?.CanGoBack ?? true) {
                return base.ExecuteBackCommand();
            }
            
            return NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        #endregion

        private async Task ProceedAsync()
        {
            // Username and Password are passed exactly as held, and both field states are reset to
            // Default whatever the result.
            ServiceStatus serviceState = await _userService.RegisterUserAsync(Username, Password);
            UsernameState = InputFieldInteractionState.Default;
            PasswordState = InputFieldInteractionState.Default;
            
            // Success is the only status that leads on to PincodeSetupViewModel.
            if (serviceState == ServiceStatus.Success) {
                SendAnalytics(AnalyticsEvents.event_login_success);
                await NavigationService.Navigate<PincodeSetupViewModel>();
            } else {
                    
                // Cleared so the proceed check fails until one of the four inputs changes and
                // CalculateAllowProceed sets it again.
                AllowToProceed = false;
                
                // if login return not activated the user can proceed to activate
                // if the app doesn't allow new accounts to be created stop here
                if (serviceState == ServiceStatus.NotActivated &&
                    _environmentService.NewAccountEnabled)
                {
                    // The typed username goes with the parameter, and the activation state is set
                    // to InactivatedAccountFailure.
                    await NavigationService.Navigate<ActivatedAccountViewModel, ActivatedActivatedNavigationParameter>(
                        new ActivatedActivatedNavigationParameter {
                            UserName = Username,
                            AccountActivationState = AccountActivationState.InactivatedAccountFailure
                        });
                }
                else
                {
                    // Covers every other non-success status, including NotActivated when new
                    // accounts are disabled.
                    await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ProceedAsync));
                }
            }
        }

        private async Task NavigateToForgotAsync()
        {
            await NavigationService.Navigate<RequestLoginInformationStartViewModel>();
        }

        /// <summary>
        /// Flips the visibility. Example: from hidden (true, basic_eye) to shown (false,
        /// basic_eye_strikethrough).
        /// </summary>
        private void ToggleHidePassword()
        {
            HidePassword = !HidePassword;
            PasswordImage = HidePassword ? "basic_eye" : "basic_eye_strikethrough"; 
        }

        /// <summary>
        /// Both fields must be non-empty, and proceeding is blocked only when both states are
        /// Error. Example: Username "a", Password "b", UsernameState Error and PasswordState
        /// Default gives true. With both states Error it gives false, and an empty Password gives
        /// false whatever the states.
        /// </summary>
        private void CalculateAllowProceed() => AllowToProceed = !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(Username) && (PasswordState != InputFieldInteractionState.Error || UsernameState != InputFieldInteractionState.Error);
    }
}
