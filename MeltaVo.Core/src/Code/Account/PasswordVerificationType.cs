namespace MeltaVo.Core.Code.Account
{
    /// <summary>
    /// Why a password check is needed; None is -1 so that 0 stays SetPin.
    /// </summary>
    public enum PasswordVerificationType
    {
        None = -1,

        SetPin = 0, // user needs to set an app pin

        TokenExpired = 1, // either local token expired or server denied login

        TooManyAttempts = 2 // too many pinCode attempts
    }
}
