/*
 * Stores saved-vacancy rows in SQLite and looks them up by VacancyIdentifier rather than by the
 * auto-increment Id. Each operation passes a lambda to the inherited ExecuteAsync, which supplies
 * the connection. Any result is captured in a local and returned after that call completes.
 */
using MeltaVo.Core.Repositories.Impl;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository
{
    public class SavedVacanciesRepository : BaseRepository<SavedVacancyEntity>, ISavedVacanciesRepository
    {
        async Task ISavedVacanciesRepository.DeleteAsync(string savedVacancyIdentifier)
        {
            // Deletion works on the loaded entity, so the row is fetched by identifier first; an
            // unknown identifier deletes nothing.
            await ExecuteAsync(async conn =>
            {
                var savedVacancy = await conn.Table<SavedVacancyEntity>().Where(m => m.VacancyIdentifier == savedVacancyIdentifier).FirstOrDefaultAsync();

                if (savedVacancy != null)
                {
                    await conn.DeleteAsync(savedVacancy);
                }
            });
        }

        async Task<List<SavedVacancyEntity>> ISavedVacanciesRepository.GetAllAsync()
        {
            // Starts as an empty list, so this value is what comes back if the lambda never
            // assigns it.
            var result = new List<SavedVacancyEntity>();

            await ExecuteAsync(async conn =>
            {
                result = await conn.Table<SavedVacancyEntity>().ToListAsync();
            });

            return result;
        }

        public async Task<SavedVacancyEntity> GetAsync(string savedVacancyIdentifier)
        {
            SavedVacancyEntity result = null;

            await ExecuteAsync(async conn =>
            {
                result = await conn.Table<SavedVacancyEntity>().Where(m => m.VacancyIdentifier == savedVacancyIdentifier).FirstOrDefaultAsync();
            });

            return result;
        }

        async Task ISavedVacanciesRepository.InsertAsync(SavedVacancyEntity entry)
        {
            await ExecuteAsync(async conn =>
            {
                // Works as an upsert: a new identifier inserts the whole entry, while an existing
                // one only gets its Saved flag copied, so its stored JSON and TimeStamp stay as
                // first written.
                var savedVacancy = await conn.Table<SavedVacancyEntity>().Where(m => m.VacancyIdentifier == entry.VacancyIdentifier).FirstOrDefaultAsync();
                if (savedVacancy == null)
                {
                    await conn.InsertAsync(entry);   
                }
                else
                {
                    savedVacancy.Saved = entry.Saved;
                    await conn.UpdateAsync(savedVacancy);
                }
            });
        }
    }
}
