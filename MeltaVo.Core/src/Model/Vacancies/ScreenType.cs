/*
 * Names four vacancy screens, JobsForYou 0 through ThankYouPage 3, each with an upper-case Display
 * Description.
 */
using System.ComponentModel.DataAnnotations;
namespace MeltaVo.Core.Model.Vacancies
{
    public enum ScreenType
    {
        [Display(Description = "JOBSFORYOU")]
        JobsForYou,

        [Display(Description = "VACANCYDETAIL")]
        VacancyDetail,

        [Display(Description = "EXPIREDVACANCYDETAIL")]
        ExpiredVacancyDetail,

        [Display(Description = "THANKYOUPAGE")]
        ThankYouPage
    }
}
