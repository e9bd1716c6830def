/*
 * Acts as the explanation step of the calling-sick wizard. It shows a fixed image and localized
 * texts, and its FinishCommand sends a click analytics event tagged with the current SicknessType
 * before signalling the wizard that the step is done. SicknessType is never assigned in this
 * class, so the caller must set it before Finish runs; otherwise the enum's default value is
 * logged.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Health.Enums;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.SubViewModels.Health.Wizard
{
    [AllowedUserRole(UserRole.Health)]
    public class HealthExplanationSubViewModel : BaseSubViewModel, IMvxWizardSubViewModel
    {
        public const string AnalyticsComponentName = "healthexplanation";
        private const string AnalyticsControlType = "button";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsFunctionalityContinueTwo = "continue2";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// The step has no input, so the wizard can always move past it.
        /// </summary>
        public bool IsValid => true;

        private MvxCommand mFinishCommand;

        public IMvxCommand FinishCommand
        {
            // Built on first access and cached, so bindings share one command instance.
            get { return mFinishCommand ?? (mFinishCommand = new MvxCommand(Finish)); }
        }

        public SicknessType SicknessType { get; set; }

        private void Finish()
        {
            // Appends the sickness type as a fifth segment, for example
            // "healthexplanation.button.continue2.click.MaternityLeave".
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlType, AnalyticsFunctionalityContinueTwo, AnalyticsActionType, SicknessType.ToString());
            AnalyticsService.Send(analyticsKey);

            RaiseIsFinished();
        }

        public string ImageName => "ic_call_contact";

        public string TitleText => Text.Get("health.callinsick.explanation.steptitle");

        public string BodyText => Text.Get("health.callinsick.explanation.body");

        public string ContinueButtonText => Text.Get("health.callinsick.explanation.continue");
    }
}
