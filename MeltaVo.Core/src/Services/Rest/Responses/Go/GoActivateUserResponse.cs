/*
 * Reply to activating the user, carrying the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoActivateUserResponse : BaseResponse
    {
        public string activateUserResult { get; set; }
    }
}
