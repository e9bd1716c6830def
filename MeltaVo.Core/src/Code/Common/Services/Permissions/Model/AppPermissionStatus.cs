/*
 * Permission request outcomes; Unknown is zero, the default value.
 */
namespace MeltaVo.Core.Code.Common.Services.Permissions.Model
{
    public enum AppPermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
        Aborted,
        Error,
    }
}
