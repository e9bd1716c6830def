/*
 * Shows the three registration steps and two buttons whose meaning depends on whether the user is
 * fully registered. Initialize checks the registration state once and sets ShowBottomButton and
 * ButtonTopTitle. ExecuteNextCommand then branches on ShowBottomButton, so that flag also works as
 * the registered/unregistered switch. An unregistered user gets a login action on top and a
 * create-account action below. A registered user gets a next action that logs analytics and opens
 * the signup tab bar. Both values go through the bundle so the choice survives state restoration.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using Color = System.Drawing.Color;
using System.Threading.Tasks;
using static MeltaVo.Core.Messages.Messages;
using static MeltaVo.Core.Code.Common.Services.Text.TextType;
using static MeltaVo.Core.Code.Common.ScreenAnalytics;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Services;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Account;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Resources.Styles.Headers;
using MileFen.Core.Common.Models;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.GoSignup
{
    public class GoExplanationViewModel : BaseViewModel
    {
        private readonly IUserService _userService;

        /// <summary>
        /// Backs ShowBottomButton; its value also decides where the top command navigates, not just
        /// whether the bottom button is visible.
        /// </summary>
        private bool _showNoAccountButton;
        public bool ShowBottomButton
        {
            get => _showNoAccountButton;
            set => SetProperty(ref _showNoAccountButton, value);
        }

        public static string AnalyticsComponentName => ExplanationGoRegistration;

        public string Title => TextService.Format(go_registration_steps_title, TextType.Title);

        public Color StepTitleColor => new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.BrandPrimary1, SolneriaColors.BrandPrimary);

        public Color HeaderBackGroundColor => PageBackgroundColor;

        public Color HeaderEndBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIWhite, HeaderStyle.BaseHeaderStyle.BackgroundColor);

        public string StepOneTitle => TextService.Format(go_registration_steps_step1_title, TextType.Title);
        public string StepOneBody => TextService.Format(go_registration_steps_step1_body, Body);
        public bool ShowHeaderDivider => false;

        public string StepTwoTitle => TextService.Format(go_registration_steps_step2_title, TextType.Title);
        public string StepTwoBody => TextService.Format(go_registration_steps_step2_body, Body);

        public string StepThirdTitle => TextService.Format(go_registration_steps_step3_title, TextType.Title);
        public string StepThirdBody => TextService.Format(go_registration_steps_step3_body, Body);

        private string _buttonAccountTitle;
        public string ButtonTopTitle
        {
            get => _buttonAccountTitle;
            set => SetProperty(ref _buttonAccountTitle, value);
        }
        public string ButtonBottomTitle => TextService.Format(go_registration_steps_createAccount_action, Label);

        /// <summary>
        /// Each read builds a new command; the top command's target is chosen at execution time
        /// from ShowBottomButton.
        /// </summary>
        public IMvxAsyncCommand ButtonTopCommand => new MvxAsyncCommand(ExecuteNextCommand);
        public IMvxAsyncCommand ButtonBottomCommand => new MvxAsyncCommand(ExecuteCreateAccount);


        public GoExplanationViewModel(IUserService userService)
        {
            _userService = userService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override async Task Initialize()
        {
            await base.Initialize();

            // Read once during initialization; a later change in registration state is not
            // reflected until Initialize runs again.
            bool isUserLoggedIn = _userService.HasFullyRegisteredUser();

            if (!isUserLoggedIn)
            {
                ShowBottomButton = true;
                ButtonTopTitle = TextService.Format(go_registration_steps_haveAccount_action, TextType.Action);
            }
            else
            {
                ShowBottomButton = false;
                ButtonTopTitle = TextService.Format(go_registration_general_buttons_next_action, TextType.Action);
            }
        }

        /// <summary>
        /// A null bundle returns before the base call, so in that case nothing, including base
        /// state, is saved.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            if (bundle == null) return;
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(ButtonTopTitle), ButtonTopTitle);
            // Saves the backing field, which holds the same value the ShowBottomButton property
            // exposes.
            SaveStateToBundle(bundle, nameof(ShowBottomButton), _showNoAccountButton);
        }

        /// <summary>
        /// Both values must be restored together, or the restored top title could disagree with the
        /// branch ExecuteNextCommand takes.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            ButtonTopTitle = ReloadFromBundle(state, nameof(ButtonTopTitle), ButtonTopTitle);
            ShowBottomButton = ReloadFromBundle(state, nameof(ShowBottomButton), ShowBottomButton);
        }


        private Task ExecuteCreateAccount()
        {
            return NavigationService.CleanNavigate<CreateAccountFormViewModel>();
        }

        /// <summary>
        /// ShowBottomButton being true means the user was not fully registered at Initialize, so
        /// the top button, titled as the have-account action, clean-navigates to login. Otherwise
        /// the user is registered: step 2 of getting started is logged and the tab bar is opened
        /// with a normal navigation.
        /// </summary>
        private Task ExecuteNextCommand()
        {
            if (ShowBottomButton)
            {
                return NavigationService.CleanNavigate<LoginViewModel>();
            }
            else
            {
                SendAnalytics(AnalyticsEvents.event_go_signup_step_getting_started, new Dictionary<string, object>(){
                    { AnalyticsEvents.parameter_step_number, 2.ToString() },
                    { AnalyticsEvents.parameter_step_name, AnalyticsComponentName },});
                return NavigationService.Navigate<GoSignupTabBarViewModel>();
            }
        }
    }
}
