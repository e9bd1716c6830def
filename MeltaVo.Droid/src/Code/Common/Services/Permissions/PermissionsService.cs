/*
 * Android implementation of the shared permissions service that reports opening location settings
 * as unsupported and answers every such request with false without doing anything.
 */
using System.Threading.Tasks;
using Android.Locations;
using Android.Provider;
using MeltaVo.Core.Code.Common.Services.Permissions;
using Plugin.CurrentActivity;

namespace MeltaVo.Droid.Code.Common.Services.Permissions
{
    public class PermissionsService : AbstractPermissionsService
    {
        protected override bool CanOpenLocationSettings => false;

        protected override Task<bool> TryOpenLocationSettingsAsync()
        {
            return Task.FromResult(false);
        }
    }
}
