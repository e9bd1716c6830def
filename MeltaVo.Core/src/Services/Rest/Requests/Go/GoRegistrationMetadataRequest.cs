/*
 * Registration metadata request, carrying only the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoRegistrationMetadataRequest
    {
        public string? languageType { get; set; }
    }
}
