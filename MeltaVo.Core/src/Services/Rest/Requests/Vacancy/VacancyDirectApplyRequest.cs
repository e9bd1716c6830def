/*
 * Direct apply body for one vacancy id, with email, phone number and motivation text.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Vacancy
{
    public class VacancyDirectApplyRequest
    {
        public string? vacancyId { get; set; }
        public string? email { get; set; }
        public string? phoneNumber { get; set; }
        public string? motivation { get; set; }
    }
}
