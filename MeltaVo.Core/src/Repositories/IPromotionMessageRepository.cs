/*
 * Saves a list of promotion messages in one call and returns all stored ones; clearing goes
 * through DeleteAllAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Promotion;

namespace MeltaVo.Core.Repositories
{
    public interface IPromotionMessageRepository : IBaseRepository
    {
        Task InsertAllAsync(List<PromotionMessage> messages);

        Task<List<PromotionMessage>> GetAllMessagesAsync();
    }
}
