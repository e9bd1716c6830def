/*
 * Requests one profile by identifier, in a given language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Network {
    public class GetProfileRequest {
        public string identifier { get; set; }
        public string languageType { get; set; }
    }
}
