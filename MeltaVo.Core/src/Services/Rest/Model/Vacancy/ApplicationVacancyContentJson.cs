/*
 * Application vacancy content, carrying only the inherited title and description fields.
 */
namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class ApplicationVacancyContentJson : BaseVacancyContentJson
    { }
}
