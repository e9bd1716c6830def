/*
 * Application-section vacancy content with only the inherited title and description.
 */
namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class ApplicationVacancyContent : BaseVacancyContent
    {
    }
}
