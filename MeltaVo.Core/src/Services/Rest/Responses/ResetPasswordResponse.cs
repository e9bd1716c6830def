/*
 * Response payload adding a single result string to the base response.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class ResetPasswordResponse : BaseResponse
	{
		public string resetPasswordResult { get; set; }
	}
}
