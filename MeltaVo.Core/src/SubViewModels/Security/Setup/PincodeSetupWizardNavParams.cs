/*
 * Navigation parameters for the PIN setup step, both carried as strings.
 */
namespace MeltaVo.Core.SubViewModels.Security.Setup
{
    public class PincodeSetupWizardNavParams
    {
        public string AuthenticationState { get; set; }
        public string IsPincodeReset { get; set; }
    }
}
