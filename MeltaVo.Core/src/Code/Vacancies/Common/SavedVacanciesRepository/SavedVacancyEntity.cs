/*
 * SQLite row for a vacancy's saved state, in table SavedVacancyEntityV2; the database generates
 * Id, while repositories find rows by VacancyIdentifier.
 */
using SQLite;

namespace MeltaVo.Core.Code.Vacancies.Common.SavedVacanciesRepository
{
    [Table("SavedVacancyEntityV2")]
    public class SavedVacancyEntity
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public string VacancyIdentifier { get; set; }
        public string VacancyItemJson { get; set; }
        public bool Saved { get; set; }
        public long TimeStamp { get; set; }
    }
}
