/*
 * Title and description shared by every vacancy content type here.
 */
namespace MeltaVo.Core.Code.Vacancies.Common
{
    public class BaseVacancyContent
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
