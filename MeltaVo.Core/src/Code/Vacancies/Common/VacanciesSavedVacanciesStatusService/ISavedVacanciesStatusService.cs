/*
 * Declares a service that updates, sets, prunes and clears saved status on vacancy items, plus a
 * three-state SavedStatus enum.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Vacancies.Common.VacanciesSavedVacanciesStatusService;
public interface ISavedVacanciesStatusService
{
    void UpdateSavedStatusForVacancy(VacancyItem vacancyItem);
    void UpdateSavedStatusForVacancies(IList<VacancyItem> vacancyItems);
    void SetSavedStatusForVacancy(VacancyItem vacancyItem);
    void RemoveOldSavedVacanciesFromService(List<VacancyItem> vacancyItemsFromMobileApi);
    List<VacancyItem> GetNewSavedVacancies(IList<VacancyItem> currentVacancies);

    void ClearAllData();
}

/// <summary>
/// NotSaved and NoStatus are distinct. Saved is 0, so an unset value reads as Saved.
/// </summary>
public enum SavedStatus
{
    Saved = 0,
    NotSaved = 1,
    NoStatus = 2
}
