/*
 * Carries the wizard form data and the job-availability result into the no-jobs popup, whose
 * Prepare reads both properties to choose its title and body text.
 */
using MvvmCross.ViewModels;
using MeltaVo.Core.Model.GoRegistration;

namespace MeltaVo.Core.ViewModels.Go.GoWizardJobsPopups
{
    public class GoWizardNoJobPopUpNavigationInfo
    {
        public GoWizardNoJobPopUpNavigationInfo(GoFormData goFormData, GoWizardJobAvailableType goWizardJobAvailableType)
        {
            GoWizardJobAvailableType = goWizardJobAvailableType;
            GoFormData = goFormData;
        }

        public GoWizardJobAvailableType GoWizardJobAvailableType { get; private set; }
        public GoFormData             GoFormData        { get; private set; }
    }
}
