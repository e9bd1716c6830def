/*
 * Reply to quitting the user, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoQuitUserResponse : BaseResponse
    {
        public string quitUserResult { get; set; }
    }
}
