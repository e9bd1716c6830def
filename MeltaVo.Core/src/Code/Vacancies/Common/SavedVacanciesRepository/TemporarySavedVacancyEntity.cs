/*
 * Same columns as SavedVacancyEntity, stored in table TemporarySavedVacancyEntityV2.
 */
using SQLite;

namespace MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository
{
    [Table("TemporarySavedVacancyEntityV2")]
    public class TemporarySavedVacancyEntity : SavedVacancyEntity
    {
    }
}
