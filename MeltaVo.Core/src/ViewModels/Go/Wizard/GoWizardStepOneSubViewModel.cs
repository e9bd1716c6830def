/*
 * Drives the first step of the flexible-work wizard. The view binds the yes/no choice to
 * UserWantsToDoFlexibleJobs and runs NextPageCommand. A yes raises the finished signal, and a no
 * clean-navigates to the rejected screen. In both cases a single analytics click event then goes
 * out, labelled fit or no-fit. IsValid is fixed at true, so nothing about this step's input can
 * hold it back.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.Utils;
using System.Threading.Tasks;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;

namespace MeltaVo.Core.ViewModels.Go.Wizard
{
    /// <summary>
    /// First wizard step: the user says whether flexible work fits them.
    /// </summary>
    public class GoWizardStepOneSubViewModel: BaseSubViewModel, IMvxWizardSubViewModel
    {
        public const string AnalyticsComponentName = "gowizardstepone";
        
        private const string AnalyticsControlTypeButton = "button";
        
        private const string AnalyticsActionTypeClick = "click";

        private const string AnalyticsFunctionalityNextStep = "next";

        private const string AnalyticsLabelFit = "go_fit";
        private const string AnalyticsLabelNoFit = "not_go_fit";
        
        public bool IsValid => true;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Each read of this property builds a new command, so a binding keeps whichever instance
        /// it read.
        /// </summary>
        public IMvxAsyncCommand NextPageCommand => new MvxAsyncCommand(OpenNextPage);

        /// <summary>
        /// These texts are looked up by key through the text service on every read and are not
        /// cached here.
        /// </summary>
        public string TextNextButton => Text.Get("go.wizard.stepone.button.next");
        public string TextTitle => Text.Get("go.wizard.stepone.title");
        public string TextSubtitle => Text.Get("go.wizard.stepone.subtitle");
        public string TextOptionYes => Text.Get("go.wizard.stepone.option.yes");
        public string TextOptionNo => Text.Get("go.wizard.stepone.option.no");

        private bool _userWantsToDoFlexibleJobs;
        public bool UserWantsToDoFlexibleJobs
        {
            get { return _userWantsToDoFlexibleJobs; }
            // Every assignment raises the change notification, even when the new value equals the
            // old one.
            set
            {
                _userWantsToDoFlexibleJobs = value;
                RaisePropertyChanged(() => UserWantsToDoFlexibleJobs);
            }
        }

        private bool _buttonEnabled;

        public bool ButtonEnabled
        {
            get { return _buttonEnabled; }
            // As with the choice property, the change notification fires on every set, whether or
            // not the value differs.
            set
            {
                _buttonEnabled = value;
                RaisePropertyChanged(() => ButtonEnabled);
            }
        }

        private async Task OpenNextPage()
        {
            // Only a yes advances the wizard. A no leaves the registration through the rejected
            // screen with the NotSuitable reason.
            if(UserWantsToDoFlexibleJobs) {
                RaiseIsFinished();
            } 
            else {
                // The navigation info carries an empty string and the NotSuitable exit type, and
                // the navigation is awaited before the analytics call runs.
                await NavigationService.CleanNavigate<GoRejectedViewModel, GoWizardJobEmailNavigationInfo>(
                    new GoWizardJobEmailNavigationInfo(string.Empty, GoRegistrationExitFlowType.NotSuitable)
                );
            }
            
            // Analytics go out after navigation, so the fit label reflects the choice that was
            // acted on.
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton,
                AnalyticsFunctionalityNextStep, AnalyticsActionTypeClick);

            // The override label is go_fit when the flag is true and not_go_fit otherwise.
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                {
                    {"override.label", UserWantsToDoFlexibleJobs ? AnalyticsLabelFit : AnalyticsLabelNoFit}
                }
            );
        }
    }
}
