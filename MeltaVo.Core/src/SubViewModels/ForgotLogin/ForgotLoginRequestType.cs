/*
 * Tells apart the two kinds of forgotten-login request: username or password.
 */
namespace MeltaVo.Core.SubViewModels.ForgotLogin
{
    public enum ForgotLoginRequestType
    {
        Username,
        Password
    }
}
