/*
 * Response with no members beyond BaseResponse for a ratings save call.
 */
using MeltaVo.Core.Model.Entities;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoSaveRatingsResponse : BaseResponse
    {

    }
}
