/*
 * Response payload that adds one result string to the base response.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class ActivateAccountResponse : BaseResponse
	{
		public string activateAccountResult { get; set; }
	}
}
