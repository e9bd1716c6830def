/*
 * Reply wrapping one GoRegistrationStatusJson alongside the BaseResponse fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoRegistrationStatusResponse : BaseResponse
    {
        public GoRegistrationStatusJson status { get; set; }
    }
}
