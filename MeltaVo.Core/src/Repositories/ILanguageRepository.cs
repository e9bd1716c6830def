/*
 * Keeps a stored Language record with separate insert and update calls and a getter for it.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities;

namespace MeltaVo.Core.Repositories
{
    public interface ILanguageRepository : IBaseRepository
    {
        Task InsertAsync(Language language);

        Task UpdateAsync(Language language);

        Task<Language> GetLanguageAsync();
    }
}
