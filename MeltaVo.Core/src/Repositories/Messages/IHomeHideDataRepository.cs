/*
 * Tracks hide data for home messages keyed by message id, with single and bulk deletes, inserts
 * and a full listing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Messages;

namespace MeltaVo.Core.Repositories.Messages
{
    public interface IHomeHideDataRepository
    {
        Task DeleteHomeHideDataAsync(string messageId);

        Task DeleteHomeHideDataAsync(List<string> messageIds);

        Task InsertHomeHideDataAsync(DBHomeHideData homeHideData);

        Task<List<DBHomeHideData>> GetAllHomeHideDataAsync();
    }
}
