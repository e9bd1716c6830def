/*
 * Declares keyed async insert, delete, lookup and listing over TemporarySavedVacancyEntity. This
 * keeps it a separate type from the saved vacancies repository.
 */
using MeltaVo.Core.Repositories;
using System.Collections.Generic;
using System.Threading.Tasks;

#pragma warning disable 1591  //Ignore missing XML comment warning

namespace MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository;
public interface ITemporarySavedVacanciesRepository : IBaseRepository
{
    Task InsertAsync(TemporarySavedVacancyEntity temporarySavedVacancyEntity);

    /// <summary>
    /// Delete and lookup take the same savedVacancyIdentifier string key as the permanent
    /// repository.
    /// </summary>
    Task DeleteAsync(string savedVacancyIdentifier);

    Task<TemporarySavedVacancyEntity> GetAsync(string savedVacancyIdentifier);

    Task<List<TemporarySavedVacancyEntity>> GetAllAsync();
}
