/*
 * Supplies the shared location service with a blocking loader built on the current foreground
 * activity, or with null when there is none.
 */
using Android.Locations;
using Plugin.CurrentActivity;
using MeltaVo.Core.Code.Common.Services.Location;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Utils;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;

namespace MeltaVo.Droid.Code.Common.Services.Location
{
    public class LocationService : AbstractLocationService
    {
        protected override IBlockingLoader GetBlockingLoader()
        {
            var currentActivity = CrossCurrentActivity.Current.Activity;

            // With no activity there is nothing to attach a loader to, so null is returned and
            // callers must tolerate it.
            if (currentActivity == null)
            {
                return null;
            }

            // Pass reinforced 'Context', because otherwise it can't attach to the View
            return new BlockingLoader(currentActivity);
        }
    }
}
