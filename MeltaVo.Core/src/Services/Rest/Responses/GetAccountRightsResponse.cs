/*
 * Response type that reuses every role field unchanged and adds nothing of its own.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class GetAccountRightsResponse : RoleSpecificationResponse
	{
	}
}
