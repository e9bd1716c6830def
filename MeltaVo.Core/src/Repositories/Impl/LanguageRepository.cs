/*
 * Stores the language setting as a row that is read back as the first one with a positive Id.
 * Inserts and updates go straight to SQLite, and DeleteAllAsync is overridden to do nothing.
 */
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities;
using SQLite;

namespace MeltaVo.Core.Repositories.Impl
{
    public class LanguageRepository : BaseRepository<Language>, ILanguageRepository
    {
        async Task<Language> ILanguageRepository.GetLanguageAsync()
        {
            Language result = null;
            await ExecuteAsync(async conn =>
            {
                result = await conn
                    .Table<Language>()
                    .Where(x => x.Id > 0)
                    .FirstOrDefaultAsync();
            });

            return result;
        }

        async Task ILanguageRepository.InsertAsync(Language language)
        {
            await ExecuteAsync(async conn =>
            {
                // Unlike the user profile insert, this does not clear existing rows, so repeated
                // inserts can leave several rows, and the read returns whichever matching row
                // comes first.
                await conn.InsertAsync(language);
            });
        }

        async Task ILanguageRepository.UpdateAsync(Language language)
        {
            await ExecuteAsync(async conn =>
            {
                await conn.UpdateAsync(language);
            });
        }

        public override Task DeleteAllAsync()
        {
            return Task.CompletedTask;
        }
    }
}
