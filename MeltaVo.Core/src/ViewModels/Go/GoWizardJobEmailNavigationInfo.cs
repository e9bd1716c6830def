/*
 * Carries the exit flow type and job text that GoRejectedViewModel.Prepare uses to pick its
 * analytics name and texts.
 */
namespace MeltaVo.Core.ViewModels.Go
{
    public class GoWizardJobEmailNavigationInfo
    {
        public GoWizardJobEmailNavigationInfo(string jobText, GoRegistrationExitFlowType goRegistrationExitFlowType)
        {
            GoRegistrationExitFlowType = goRegistrationExitFlowType;
            JobText = jobText;
        }

        /// <summary>
        /// Settable only through the constructor, while JobText stays publicly writable.
        /// </summary>
        public GoRegistrationExitFlowType GoRegistrationExitFlowType { get; private set; }
        public string JobText { get; set; }
    }
}
