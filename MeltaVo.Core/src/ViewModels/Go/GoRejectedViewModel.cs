/*
 * Backs the screen shown when Go registration ends without continuing. Prepare receives the exit
 * flow type and a job text. The flow type then selects both the analytics component name and the
 * title and body texts, so Prepare must run before the texts are read or a command fires. The home
 * button sends a click key and clean-navigates home. The vacancies button sends its key and opens
 * the vacancies tab. On iOS it first clean-navigates home and waits 500 ms before doing so.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using Device = MeltaVo.Core.Code.Common.Services.DeviceInfo;


namespace MeltaVo.Core.ViewModels.Go
{
    [ForceViewModelBackCommand]
    public class GoRejectedViewModel : BaseViewModel, IMvxViewModel<GoWizardJobEmailNavigationInfo>
    {
        #region analytics

        public const string AnalyticsComponentNameRejected = "gorejectpage";
        public const string AnalyticsComponentNameNoJobsEmailSubscription = "gonoavailablejobsemail";
        public const string AnalyticsComponentNameNoJobsNoEmailSubscription = "gonoavailablejobsnoemail";
        /// <summary>
        /// Recomputed on each read from the stored flow type, so it reflects whatever Prepare last
        /// stored.
        /// </summary>
        public string AnalyticsComponentName => GetAnalyticsComponentName();
        const string AnalyticsControlTypeButton = "button";
        const string AnalyticsActionTypeClick = "click";
        const string AnalyticsFunctionalityVacancy = "vacancies";
        const string AnalyticsFunctionalityHome = "home";

        #endregion

        /// <summary>
        /// Used only as the extra argument of the two no-jobs body texts; starts empty until
        /// Prepare assigns the parameter's job text.
        /// </summary>
        string unavailableJobText = string.Empty;
        /// <summary>
        /// Holds the enum's default value until Prepare runs; both GetAnalyticsComponentName and
        /// SetCorrectText switch on it.
        /// </summary>
        private GoRegistrationExitFlowType _goRegistrationExitFlowType;

        #region BaseViewModel

        public override string GetAnalyticsComponentName()
        {
            switch (_goRegistrationExitFlowType)
            {
                case GoRegistrationExitFlowType.NotSuitable:
                    return AnalyticsComponentNameRejected;
                case GoRegistrationExitFlowType.NoJobsEmailSubscription:
                    return AnalyticsComponentNameNoJobsEmailSubscription;
                case GoRegistrationExitFlowType.NoJobsNoEmailSubscription:
                    return AnalyticsComponentNameNoJobsNoEmailSubscription;
            }

            // Any flow type outside the three cases gives an empty name, and the keys built below
            // then start with a dot, e.g. ".button.home.click".
            return string.Empty;
        }

        public override string ScreenTitle => Text.Get("go.rejected.header.title");

        #endregion

        #region Properties

        /// <summary>
        /// Plain auto-properties filled by SetCorrectText during Prepare; setting them raises no
        /// change notification, so a view that is already bound would not see later changes.
        /// </summary>
        public string TitleText { get; set; }
        public string BodyText { get; set; }
        public string BackToHomeButtonText => Text.Get("go.rejected.go.to.home.button.text");
        public string VacancyButtonText => Text.Get("go.rejected.go.to.vacancies.button.text");
        /// <summary>
        /// Both command properties build a new command object on every read instead of caching one.
        /// </summary>
        public IMvxAsyncCommand BackToHomeCommand => new MvxAsyncCommand(ExecuteBackToHomeCommand);
        public IMvxAsyncCommand GoToVacancyCommand => new MvxAsyncCommand(ExecuteGoToVacancyCommand);
        #endregion Properties

        #region IMVxViewModel

        /// <summary>
        /// Reads the parameter's members without a null check, so a null parameter throws here.
        /// </summary>
        public void Prepare(GoWizardJobEmailNavigationInfo parameter)
        {
            _goRegistrationExitFlowType = parameter.GoRegistrationExitFlowType;
            unavailableJobText = parameter.JobText;
            // Must follow both assignments above, because SetCorrectText reads the flow type
            // argument and the stored job text for the no-jobs bodies.
            SetCorrectText(_goRegistrationExitFlowType);
        }

        #endregion
        #region Commands

        async Task ExecuteBackToHomeCommand()
        {
            // For the NotSuitable flow this gives "gorejectpage.button.home.click"; the vacancies
            // handler builds "gorejectpage.button.vacancies.click" the same way.
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityHome, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);
            await NavigationService.CleanNavigate<HomeSubViewModel>();
        }

        async Task ExecuteGoToVacancyCommand()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityVacancy, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);
            // Only iOS first clean-navigates to home and waits 500 ms; other platforms go straight
            // to the vacancies tab from this screen.
            if (DeviceInfoService.RuntimePlatform == Device.RuntimePlatform.iOS)
            {
                await NavigationService.CleanNavigate<HomeSubViewModel>();
                await Task.Delay(500);
            }

            await NavigationService?.Navigate<VacanciesTabBarSubViewModel>();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Flow types outside the three cases leave TitleText and BodyText untouched, so they keep
        /// their previous values, null by default.
        /// </summary>
        void SetCorrectText(GoRegistrationExitFlowType goRegistrationExitFlowType)
        {
            switch (goRegistrationExitFlowType)
            {
                case GoRegistrationExitFlowType.NotSuitable:
                    TitleText = Text.Get("go.rejected.title.text");
                    BodyText = Text.Get("go.rejected.body.text");
                    break;
                case GoRegistrationExitFlowType.NoJobsEmailSubscription:
                    TitleText = Text.Get("go.wizard.no.job.reminder.true.title.text");
                    // The stored job text is passed as an extra argument with the default text
                    // type; the no-email case below does the same with its own keys.
                    BodyText = Text.Get("go.wizard.no.job.reminder.true.body.text", Code.Common.Services.Text.TextType.Default, unavailableJobText);
                    break;
                case GoRegistrationExitFlowType.NoJobsNoEmailSubscription:
                    TitleText = Text.Get("go.wizard.no.job.reminder.false.title.text");
                    BodyText = Text.Get("go.wizard.no.job.reminder.false.body.text", Code.Common.Services.Text.TextType.Default, unavailableJobText);
                    break;
            }
        }

        #endregion

    }
}
