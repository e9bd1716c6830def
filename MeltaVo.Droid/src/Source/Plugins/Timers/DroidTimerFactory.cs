/*
 * Supplies timers on Android: each Create call returns a new, separate DroidTimer with no interval
 * set yet.
 */
using MeltaVo.Core.Plugins.Timers;
using ITimer = MeltaVo.Core.Plugins.Timers.ITimer;

namespace MeltaVo.Droid.Source.Plugins.Timers
{
    public class DroidTimerFactory : ITimerFactory
    {
        public ITimer Create()
        {
            return new DroidTimer();
        }
    }
}
