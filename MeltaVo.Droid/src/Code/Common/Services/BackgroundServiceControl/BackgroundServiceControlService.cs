/*
 * Stops background processing by cancelling every job queued with the AndroidX WorkManager, run on
 * a thread-pool task so the caller can await it.
 */
using System.Threading.Tasks;
using AndroidX.Work;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;

namespace MeltaVo.Droid.Code.Common.Services.BackgroundServiceControl;

public class BackgroundServiceControlService : IBackgroundServiceControlService
{
    public Task StopBackgroundService()
    {
        return Task.Run(() =>
        {
            WorkManager.Instance.CancelAllWork();
        });
    }
}
