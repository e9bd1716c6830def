/*
 * Keeps a second SQLite table of saved vacancies with the same operations as the main repository,
 * working on TemporarySavedVacancyEntity rows in their own table. Each call hands a lambda to the
 * inherited ExecuteAsync, which supplies the connection, and copies any result into a local that
 * is returned afterwards.
 */
using MeltaVo.Core.Repositories.Impl;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository
{
    public class TemporarySavedVacanciesRepository : BaseRepository<TemporarySavedVacancyEntity>, ITemporarySavedVacanciesRepository
    {
        async Task ITemporarySavedVacanciesRepository.DeleteAsync(string savedVacancyIdentifier)
        {
            await ExecuteAsync(async conn =>
            {
                // Deletion needs the loaded entity, so the row is fetched by identifier first;
                // with no match, nothing is deleted.
                var savedVacancy = await conn.Table<TemporarySavedVacancyEntity>().Where(m => m.VacancyIdentifier == savedVacancyIdentifier).FirstOrDefaultAsync();

                if (savedVacancy != null)
                {
                    await conn.DeleteAsync(savedVacancy);
                }
            });
        }

        async Task<List<TemporarySavedVacancyEntity>> ITemporarySavedVacanciesRepository.GetAllAsync()
        {
            // Returned as it is, empty, if the lambda assigns nothing.
            var result = new List<TemporarySavedVacancyEntity>();

            await ExecuteAsync(async conn =>
            {
                result = await conn.Table<TemporarySavedVacancyEntity>().ToListAsync();
            });

            return result;
        }

        public async Task<TemporarySavedVacancyEntity> GetAsync(string savedVacancyIdentifier)
        {
            // Stays null when no row has this identifier.
            TemporarySavedVacancyEntity result = null;

            await ExecuteAsync(async conn =>
            {
                result = await conn.Table<TemporarySavedVacancyEntity>().Where(m => m.VacancyIdentifier == savedVacancyIdentifier).FirstOrDefaultAsync();
            });

            return result;
        }

        async Task ITemporarySavedVacanciesRepository.InsertAsync(TemporarySavedVacancyEntity entry)
        {
            await ExecuteAsync(async conn =>
            {
                // Upsert by VacancyIdentifier: an unknown identifier inserts the full entry, and a
                // known one updates only Saved, keeping its stored JSON and TimeStamp.
                var savedVacancy = await conn.Table<TemporarySavedVacancyEntity>().Where(m => m.VacancyIdentifier == entry.VacancyIdentifier).FirstOrDefaultAsync();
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
