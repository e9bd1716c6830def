using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.Permissions
{
    /// <summary>
    /// Shows a rationale dialog with the given texts before the system prompt.
    /// </summary>
    public interface IPermissionsService
    {
        /// <summary>
        /// Request permission for one application
        /// Setting the `throwOnCancel` to true will result into a Exception when a timoeut or user abortion happens
        /// </summary>
        Task<AppPermissionStatus> RequestPermissionAsync(AppPermission appPermission, string titleText, string messageText, string buttonText, bool throwOnCancel = false);

        /// <summary>
        /// Request permission for multiple applications
        /// Setting the `throwOnCancel` to true will result into a Exception when a timoeut or user abortion happens
        /// </summary>
        Task<Dictionary<AppPermission, AppPermissionStatus>> RequestPermissionsAsync(AppPermission[] appPermissions, string titleText, string messageText, string buttonText, bool throwOnCancel = false);
    }
}
