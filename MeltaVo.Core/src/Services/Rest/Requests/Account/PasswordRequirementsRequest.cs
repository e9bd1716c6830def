/*
 * Request body for password requirements, carrying only the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class PasswordRequirementsRequest
    {
        public string? languageType { get; set; }
    }
}
