/*
 * Personalized vacancy query with screen type, current personalized vacancy type, language,
 * current vacancy id and an optional geolocation. The geolocation gives latitude and longitude as
 * doubles.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Vacancy
{
    public class VacancyPersonalizedRequest
    {
        public string? screenType { get; set; }
        public string? currentPersonalizedVacancyType { get; set; }
        public string? languageType { get; set; }
        public string? currentVacancyId { get; set; }
        public GeoLocationJson? geolocation { get; set; }
    }

    public class GeoLocationJson
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
    }
}
