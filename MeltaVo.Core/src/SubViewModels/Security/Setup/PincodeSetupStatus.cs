/*
 * Pincode setup states, with implicit values running from First 0 to Incomplete 3.
 */
namespace MeltaVo.Core.SubViewModels.Security.Setup
{
    public enum PincodeSetupStatus
    {
        First,
        Second,
        NoMatch,
        Incomplete
    }
}
