/*
 * Immutable pair of a vacancy item and its PersonalizedVacancyType, passed to an item action as
 * one argument; both values are fixed by the constructor.
 */
using MeltaVo.Core.Model.Vacancies;

namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class PersonalizedVacancyItemActionParameter
    {
        public VacancyItem Item { get; private set; }
        public PersonalizedVacancyType VacancyType { get; private set; }

        public PersonalizedVacancyItemActionParameter(VacancyItem item, PersonalizedVacancyType type)
        {
            Item = item;
            VacancyType = type;
        }
    }
}
