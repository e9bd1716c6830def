/*
 * Response payload adding an account identifier and a result string to the base.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class CreateAccountResponse : BaseResponse
	{
		public string accountId { get; set; }
		public string createAccountResult { get; set; }
	}
}
