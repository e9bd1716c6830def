/*
 * Response payload adding a single token string to the base response.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class VerifyAccountResponse : BaseResponse
	{
		public string token { get; set; }
	}
}
