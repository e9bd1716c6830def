/*
 * Login reply: the role fields plus a token and an account identifier string.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class LoginResponse : RoleSpecificationResponse
	{
		public string token { get; set; }
		public string accountIdentifier { get; set; }
	}
}
