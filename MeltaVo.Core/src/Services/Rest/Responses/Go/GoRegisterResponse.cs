/*
 * Reply to registration wrapping a GoRegisterResultJson from the Model.Go namespace.
 */
using MeltaVo.Core.Services.Rest.Model.Go;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoRegisterResponse : BaseResponse
    {
        public GoRegisterResultJson result { get; set; }
    }
}
