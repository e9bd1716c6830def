/*
 * Response carrying one flag; a JSON null leaves it false, not an error.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Network
{
    public class NetworkSignedInResponse : BaseResponse
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool isSignedIn { get; set; }
	}
}
