/*
 * Declares async storage for saved vacancy entities keyed by a string identifier. It extends
 * IBaseRepository with insert, delete, single lookup and full listing.
 */
using MeltaVo.Core.Repositories;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository;
public interface ISavedVacanciesRepository : IBaseRepository
{
    Task InsertAsync(SavedVacancyEntity savedVacancyEntity);

    Task DeleteAsync(string savedVacancyIdentifier);

    Task<SavedVacancyEntity> GetAsync(string savedVacancyIdentifier);
    
    Task<List<SavedVacancyEntity>> GetAllAsync();
}
