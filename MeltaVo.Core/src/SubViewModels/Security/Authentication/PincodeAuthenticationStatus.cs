/*
 * Pincode authentication states, with implicit values First 0, Second 1, Third 2.
 */
namespace MeltaVo.Core.SubViewModels.Security.Authentication
{
    public enum PincodeAuthenticationStatus
    {
        First,
        Second,
        Third,
    }
}
