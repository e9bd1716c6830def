/*
 * Fetches the list of announcements asynchronously, taking no parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Announcement;

namespace MeltaVo.Core.Services
{
    public interface IAnnouncementService
    {
        Task<List<Announcement>> GetAnnouncementsAsync();
    }
}
