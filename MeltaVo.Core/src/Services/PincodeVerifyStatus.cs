namespace MeltaVo.Core.Services
{
    public enum PincodeVerifyStatus
    {
        PincodeValid,
        PincodeInvalid,
        PincodeBlocked,
        PincodeInvalidAndBlocked
    }
}
