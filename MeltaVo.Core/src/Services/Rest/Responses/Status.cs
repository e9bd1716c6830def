namespace MeltaVo.Core.Services.Rest.Responses
{
    /// <summary>
    /// Status code that the backend puts in a response body (BaseResponse.StatusCode). 3 is left
    /// undefined: any code not listed here is read as 3, which maps to no known status.
    /// </summary>
    public enum Status
    {
        Success = 0,
        InvalidToken = 1,
        WrongCredentials = 2,
        NewVersionRequired = 4,
        InvalidVersionFormat = 5,
        AccountLocked = 6,
        NotActivated = 7,
        PasswordExpired = 8,
        RequestedNewPassword = 9,
        ServerUnavailable = 10
    }
}
