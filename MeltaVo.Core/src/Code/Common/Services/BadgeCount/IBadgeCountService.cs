/*
 * Sets or clears the app badge count asynchronously, or derives it from received notification
 * data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.BadgeCount
{
    public interface IBadgeCountService
    {
        Task SetBadgeCountForReceivedNotification(IDictionary<string, object> data);
        Task SetBadgeCount(int badgeCount);
        Task ClearBadgeCount();
    }
}
