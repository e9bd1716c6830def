/*
 * Keeps an in-memory record of which vacancies are saved, keyed by vacancy Id.
 * SetSavedStatusForVacancy records an item's flag and, while that flag is true, the item itself.
 * UpdateSavedStatusForVacancy copies a recorded flag back onto fresh items, such as ones just
 * loaded from the API. RemoveOldSavedVacanciesFromService marks saved items that are missing from
 * a new list as unsaved, which also drops them from the saved set.
 */
using System.Collections.Generic;
using MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository;
using System.Linq;
using System.Collections.Concurrent;

namespace MeltaVo.Core.Code.Vacancies.Common.VacanciesSavedVacanciesStatusService
{
    public class SavedVacanciesStatusService : ISavedVacanciesStatusService
    {
        /// <summary>
        /// Last known saved flag for each Id, kept for unsaved items too, so that a false can be
        /// reapplied.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _savedVacanciesStatus = new();
        /// <summary>
        /// Holds only items whose flag is currently true; the stored object is the same instance
        /// that RemoveOldSavedVacanciesFromService later changes.
        /// </summary>
        private readonly ConcurrentDictionary<string, VacancyItem> _savedVacancies = new();

        void ISavedVacanciesStatusService.SetSavedStatusForVacancy(VacancyItem vacancyItem)
        {
            SetSavedStatusForVacancy(vacancyItem);
        }

        void ISavedVacanciesStatusService.RemoveOldSavedVacanciesFromService(List<VacancyItem> vacancyItemsFromMobileApi)
        {
            if (vacancyItemsFromMobileApi == null)
                return;
           
            // Example: A and B are saved and the API returns A and C. B is returned, set to false,
            // recorded as unsaved and removed from _savedVacancies.
            var remainingSavedVacancies = GetRemainingSavedVacancies(vacancyItemsFromMobileApi);
            
            foreach (var savedVacancyItem in remainingSavedVacancies)
            {
                savedVacancyItem.Saved = false;
                SetSavedStatusForVacancy(savedVacancyItem);
            }
        }

        void ISavedVacanciesStatusService.UpdateSavedStatusForVacancies(IList<VacancyItem> vacancyItems)
        {
            if (vacancyItems == null || vacancyItems.Count == 0)
                return;

            foreach (var vacancyItem in vacancyItems)
            {
                UpdateSavedStatusForVacancy(vacancyItem);
            }
        }

        void ISavedVacanciesStatusService.UpdateSavedStatusForVacancy(VacancyItem vacancyItem)
        {
            UpdateSavedStatusForVacancy(vacancyItem);
        }

        private List<VacancyItem> GetRemainingSavedVacancies(IList<VacancyItem> currentVacancies)
        {
            List<VacancyItem> result = new List<VacancyItem>();

            // Checks each saved Id against every current item, so the cost grows with both counts.
            _savedVacancies
                .Where(x => !currentVacancies.Any(x2 => x2.Id == x.Key))
                .ToList()
                .ForEach(d => result.Add(d.Value));

            return result;
        }

        List<VacancyItem> ISavedVacanciesStatusService.GetNewSavedVacancies(IList<VacancyItem> currentVacancies)
        {
            return GetRemainingSavedVacancies(currentVacancies);
        }

        void ISavedVacanciesStatusService.ClearAllData()
        {
            _savedVacanciesStatus.Clear();
            _savedVacancies.Clear();
        }

        void UpdateSavedStatusForVacancy(VacancyItem vacancyItem)
        {
            if (vacancyItem == null || string.IsNullOrEmpty(vacancyItem.Id))
                return;

            // An Id that was never recorded leaves the item's Saved value untouched.
            if (_savedVacanciesStatus.TryGetValue(vacancyItem.Id, out bool status))
            {
                vacancyItem.Saved = status;
            }
        }

        void SetSavedStatusForVacancy(VacancyItem vacancyItem)
        {
            // Items without an Id are ignored, so they are never tracked.
            if (vacancyItem == null || string.IsNullOrEmpty(vacancyItem.Id))
                return;

            _savedVacanciesStatus[vacancyItem.Id] = vacancyItem.Saved;

            if (vacancyItem.Saved)
            {
                _savedVacancies[vacancyItem.Id] = vacancyItem;
            }
            else
            {
                _savedVacancies.TryRemove(vacancyItem.Id, out var temp);
            }
        }
    }
}
