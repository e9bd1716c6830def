using MeltaVo.Core.Plugins.Timers;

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
