/*
 * Reply to deactivating the user, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoDeactivateUserResponse : BaseResponse
    {
        public string deactivateUserResult { get; set; }
    }
}
