/*
 * Response payload adding a single result string to the base response.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class ResendActivationResponse : BaseResponse
	{
		public string resendActivationResult { get; set; }
	}
}
