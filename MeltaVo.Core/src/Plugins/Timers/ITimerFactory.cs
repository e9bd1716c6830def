/*
 * Creates ITimer instances, so callers obtain timers without naming a platform type.
 */
namespace MeltaVo.Core.Plugins.Timers
{
    public interface ITimerFactory
    {
        ITimer Create();
    }
}
