namespace MeltaVo.Core.Services
{
    public enum ServiceStatus
    {
        Success,
        Error,
        NoInternet,
        ServiceTimeout,
        ServiceUnavailable,
        InvalidToken,
        WrongCredentials,
        NewVersionRequired,
        InvalidVersionFormat,
        AccountLocked,
        NotActivated,
        PasswordExpired,
        RequestedNewPassword,
        RequestEntityTooLarge,
        Operational
    }
}
