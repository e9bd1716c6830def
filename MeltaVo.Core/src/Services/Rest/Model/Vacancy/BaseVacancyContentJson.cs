/*
 * Holds the shared title and description fields that the vacancy content JSON shapes inherit.
 */
namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class BaseVacancyContentJson
    {
        public string? title { get; set; }
        public string? description { get; set; }
    }
}
