/*
 * Selects which login detail is requested: username or password.
 */
namespace MeltaVo.Core.Code.RequestLoginInformation
{
    public enum RequestLoginInformationType
    {
        Username,
        Password
    }
}
