/*
 * Builds the steps overview screen for the Go flow and sends a dotted analytics key for each tap
 * before navigating. Prepare checks whether the user is fully registered and stores that in
 * HasAccount, whose setter fills in the two option buttons' texts and commands through SetButtons.
 * The view binds to those four properties and receives change notifications as they are replaced.
 * The back and Next handlers fetch the current user roles to pick an account segment for the key;
 * the login and create-account handlers log a fixed key and navigate straight away.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Core.Code.Common.Models;


namespace MeltaVo.Core.ViewModels.Go
{
    /// <summary>
    /// Steps overview. Users with a fully registered account get a single Next button; everyone
    /// else gets login and create-account buttons.
    /// </summary>
    public class GoStepsViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// Read by ScreenTitle; the other step keys below are read by the TextStep properties, each
        /// lookup happening on every property read.
        /// </summary>
        private const string TranslationKeyScreenTitleText = "go.steps.screen.title";

        private const string TranslationKeyTitleText = "go.steps.title";
        private const string TranslationKeyStepOneTitleText = "go.steps.stepone.title";
        private const string TranslationKeyStepOneSubtitleText = "go.steps.stepone.subtitle";
        private const string TranslationKeyStepTwoTitleText = "go.steps.steptwo.title";
        private const string TranslationKeyStepTwoSubtitleText = "go.steps.steptwo.subtitle";
        private const string TranslationKeyStepThreeTitleText = "go.steps.stepthree.title";
        private const string TranslationKeyStepThreeSubtitleText = "go.steps.stepthree.subtitle";
        /// <summary>
        /// The step-four keys have their own strings, so step four shows its own text.
        /// </summary>
        private const string TranslationKeyStepFourTitleText = "go.steps.stepfour.title";
        private const string TranslationKeyStepFourSubtitleText = "go.steps.stepfour.subtitle";

        /// <summary>
        /// SetButtons puts the existing-account and new-account texts on the first and second
        /// buttons when there is no account, and only the next text on the first button when there
        /// is one.
        /// </summary>
        private const string TranslationKeyButtonExistingAccountText = "go.steps.button.existingaccount";
        private const string TranslationKeyButtonNewAccountText = "go.steps.button.newaccount";
        private const string TranslationKeyButtonNextText = "go.steps.button.next";

        #region analytics

        /// <summary>
        /// First segment of every key sent here; the segments are joined with ".", e.g.
        /// "gosteps.button.login.click".
        /// </summary>
        public const string AnalyticsComponentName = "gosteps";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsFunctionalityNameBack = "back";
        private const string AnalyticsFunctionalityContinue = "continue";
        private const string AnalyticsFunctionalityFullAccount = "fullaccount";
        private const string AnalyticsFunctionalityLiteAccount = "liteaccount";
        /// <summary>
        /// Used by the back command both for anonymous users and when the role lookup returns null;
        /// ExecuteNextClicked never uses it.
        /// </summary>
        private const string AnalyticsFunctionalityNoAccount = "noaccount";

        private const string AnalyticsFunctionalityLogin = "login";
        private const string AnalyticsFunctionalityCreateAccount = "createaccount";
        private const string AnalyticsActionTypeClick = "click";


        #endregion analytics

        #endregion

        #region Properties

        /// <summary>
        /// Changed only through the HasAccount setter, so every change also rebuilds the buttons.
        /// </summary>
        private bool _hasAccount;
        private IMvxAsyncCommand _firstOptionButtonClickedCommand;
        private IMvxAsyncCommand _secondOptionButtonClickedCommand;
        private string _textFirstOptionButton;
        private string _textSecondOptionButton;

        #endregion

        #region BaseViewModel implementation

        /// <summary>
        /// HasAccount is set here; its setter fills in the button texts and commands, so the
        /// buttons stay empty until Prepare has run.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            // Assigning the property rather than the field makes the setter run SetButtons and
            // raise the change notification.
            HasAccount = UserService.HasFullyRegisteredUser();
        }
        override protected async Task ExecuteBackCommand()
        {
            var analyticsFunctionalityAccount = string.Empty;
            // The user service is resolved here rather than through the inherited UserService
            // property.
            var userRoles = await DependencyUtils.Resolve<Services.IUserService>().GetCurrentUserRolesAsync();
            if (userRoles != null)
            {
                // Anonymous is checked first, so an anonymous user is logged as noaccount even
                // when other roles are present. A full account needs both Employee and Iplan; any
                // other role set counts as lite.
                if (userRoles.Contains(UserRole.Anonymous))
                    analyticsFunctionalityAccount = AnalyticsFunctionalityNoAccount;
                else if (userRoles.Contains(UserRole.Employee) && userRoles.Contains(UserRole.Iplan))
                    analyticsFunctionalityAccount = AnalyticsFunctionalityFullAccount;
                else
                    analyticsFunctionalityAccount = AnalyticsFunctionalityLiteAccount;

                // Example key: "gosteps.back.fullaccount.click". Unlike the button keys, this one
                // has no "button" segment.
                AnalyticsService.Send(string.Join(".", AnalyticsComponentName, AnalyticsFunctionalityNameBack, analyticsFunctionalityAccount, AnalyticsActionTypeClick));
            }
            else
            {
                // When the roles are null, the back tap is logged as noaccount.
                AnalyticsService.Send(string.Join(".", AnalyticsComponentName, AnalyticsFunctionalityNameBack, AnalyticsFunctionalityNoAccount, AnalyticsActionTypeClick));
            }
            
            // The screen closes after the analytics send in either branch, so the back tap is
            // always logged before leaving.
            await NavigationService.Close(this);
        }

        public override string ScreenTitle => Text.Get(TranslationKeyScreenTitleText);
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #endregion

        /// <summary>
        /// The field is stored before SetButtons runs because SetButtons reads this getter;
        /// assigning the same value again still rebuilds the texts and creates new command objects.
        /// </summary>
        public bool HasAccount
        {
            get => _hasAccount;
            set
            {
                _hasAccount = value;
                SetButtons();
                RaisePropertyChanged(() => HasAccount);
            }
        }

        /// <summary>
        /// Bound by the view for the first button; it is either Next or login, depending on
        /// HasAccount.
        /// </summary>
        public IMvxAsyncCommand FirstOptionButtonClickedCommand
        {
            get => _firstOptionButtonClickedCommand;
            set
            {
                _firstOptionButtonClickedCommand = value;
                RaisePropertyChanged(() => FirstOptionButtonClickedCommand);
            }
        }

        /// <summary>
        /// Null while the user has an account, so the view has nothing to run for the second button
        /// then.
        /// </summary>
        public IMvxAsyncCommand SecondOptionButtonClickedCommand
        {
            get => _secondOptionButtonClickedCommand;
            set
            {
                _secondOptionButtonClickedCommand = value;
                RaisePropertyChanged(() => SecondOptionButtonClickedCommand);
            }
        }

        public string TextFirstOptionButton
        {
            get => _textFirstOptionButton;
            set
            {
                _textFirstOptionButton = value;
                RaisePropertyChanged(() => TextFirstOptionButton);
            }
        }

        public string TextSecondOptionButton
        {
            get => _textSecondOptionButton;
            set
            {
                _textSecondOptionButton = value;
                RaisePropertyChanged(() => TextSecondOptionButton);
            }
        }

        /// <summary>
        /// Despite its name, this returns the text for the steps title key.
        /// </summary>
        public string TextTwoSteps => Text.Get(TranslationKeyTitleText);
        public string TextStepOneTitle => Text.Get(TranslationKeyStepOneTitleText);
        public string TextStepOneSubtitle => Text.Get(TranslationKeyStepOneSubtitleText);
        public string TextStepTwoTitle => Text.Get(TranslationKeyStepTwoTitleText);
        public string TextStepTwoSubtitle => Text.Get(TranslationKeyStepTwoSubtitleText);
        public string TextStepThreeTitle => Text.Get(TranslationKeyStepThreeTitleText);
        public string TextStepThreeSubtitle => Text.Get(TranslationKeyStepThreeSubtitleText);
        public string TextStepFourTitle => Text.Get(TranslationKeyStepFourTitleText);
        public string TextStepFourSubtitle => Text.Get(TranslationKeyStepFourSubtitleText);

        #region Methods

        /// <summary>
        /// The second button gets empty text and a null command when the user has an account, which
        /// leaves the view with only one active choice.
        /// </summary>
        private void SetButtons()
        {
            if (HasAccount)
            {
                TextFirstOptionButton = Text.Get(TranslationKeyButtonNextText);
                TextSecondOptionButton = string.Empty;
                // A new command instance is created on each SetButtons call, and each change is
                // announced through the property setter.
                FirstOptionButtonClickedCommand = new MvxAsyncCommand(ExecuteNextClicked);
                SecondOptionButtonClickedCommand = null;
            }
            else
            {
                TextFirstOptionButton = Text.Get(TranslationKeyButtonExistingAccountText);
                TextSecondOptionButton = Text.Get(TranslationKeyButtonNewAccountText);
                FirstOptionButtonClickedCommand = new MvxAsyncCommand(ExecuteExistingAccountClicked);
                SecondOptionButtonClickedCommand = new MvxAsyncCommand(ExecuteNewAccountClicked);
            }
        }


        private async Task ExecuteNewAccountClicked()
        {
            // Example key: "gosteps.button.createaccount.click".
            AnalyticsService.Send(string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityCreateAccount, AnalyticsActionTypeClick));
            await NavigationService.Navigate<CreateAccountFormViewModel>();
        }

        private async Task ExecuteExistingAccountClicked()
        {
            // Example key: "gosteps.button.login.click"; only shown when the user has no full
            // account.
            AnalyticsService.Send(string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityLogin, AnalyticsActionTypeClick));
            await NavigationService.Navigate<LoginViewModel>();
        }

        private async Task ExecuteNextClicked()
        {
            var analyticsFunctionalityAccount = string.Empty;
            // Resolved through DependencyUtils in the same way as in ExecuteBackCommand.
            var userRoles = await DependencyUtils.Resolve<Services.IUserService>().GetCurrentUserRolesAsync();
            // If the roles are null, nothing is logged, but navigation to the wizard still
            // happens.
            if (userRoles != null)
            {
                // There is no Anonymous check here, unlike the back command. Any role set that
                // lacks Employee or Iplan is logged as liteaccount, whatever else it holds.
                var isFullAccount = userRoles.Contains(UserRole.Employee) && userRoles.Contains(UserRole.Iplan);
                if (isFullAccount)
                    analyticsFunctionalityAccount = AnalyticsFunctionalityFullAccount;
                else
                    analyticsFunctionalityAccount = AnalyticsFunctionalityLiteAccount;

                // Example key: "gosteps.button.continue.liteaccount.click".
                AnalyticsService.Send(string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityContinue, analyticsFunctionalityAccount, AnalyticsActionTypeClick));
            }

            // Reached whether or not a key was sent, so the wizard opens even when the role lookup
            // returns null.
            await NavigationService.Navigate<GoWizardViewModel>();
        }

        #endregion
    }
}
