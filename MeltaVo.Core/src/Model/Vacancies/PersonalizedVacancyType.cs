/*
 * Categories of personalized vacancy lists, each but Unknown tagged with an upper-case Display
 * Description.
 */
using System.ComponentModel.DataAnnotations;
namespace MeltaVo.Core.Model.Vacancies
{
    public enum PersonalizedVacancyType
    {
        /// <summary>
        /// Unknown is value 0, so an unset field of this type defaults to it; it has no Display
        /// Description.
        /// </summary>
        Unknown,

        [Display(Description = "SAVED")]
        Saved,

        [Display(Description = "RELATED")]
        Related,

        [Display(Description = "VIEWED")]
        Viewed,

        [Display(Description = "LATEST")]
        Latest,

        [Display(Description ="RECOMMENDED")]
        Recommended,
    }
}
