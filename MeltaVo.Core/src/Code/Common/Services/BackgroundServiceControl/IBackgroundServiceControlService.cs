/*
 * Lets core code stop the app's background service asynchronously.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.BackgroundServiceControl
{
    public interface IBackgroundServiceControlService
    {
        Task StopBackgroundService();
    }
}
