/*
 * Conversion request carrying a raw query string as its only field.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Vacancy
{
    public class ConvertQueryUrlRequest
    {
        public string? queryString { get; set; }
    }
}
