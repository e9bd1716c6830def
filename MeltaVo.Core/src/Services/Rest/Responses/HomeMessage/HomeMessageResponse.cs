/*
 * Reply listing home messages alongside the BaseResponse fields.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.HomeMessage
{
    public class HomeMessageResponse : BaseResponse
    {
        public List<HomeMessageJson> messages { get; set; }
    }
}
