/*
 * Caches home messages: bulk insert, full listing, and deletes by one id or by a list of ids, plus
 * the inherited delete-all.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Messages;

namespace MeltaVo.Core.Repositories.Messages
{
    public interface IHomeMessageRepository : IBaseRepository
    {
        Task<List<DBHomeMessage>> GetAllHomeMessagesAsync();

        Task DeleteHomeMessageAsync(string messageId);

        Task DeleteHomeMessagesAsync(List<string> messageIds);

        Task InsertHomeMessagesAsync(List<DBHomeMessage> messages);
    }
}
