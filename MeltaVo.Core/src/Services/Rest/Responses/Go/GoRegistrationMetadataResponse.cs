/*
 * Response type that carries one Go registration metadata object, alongside whatever BaseResponse
 * provides.
 */
using MeltaVo.Core.Services.Rest.Model.Go;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    /// <summary>
    /// Wraps the registration metadata.
    /// </summary>
    public class GoRegistrationMetadataResponse : BaseResponse
    {
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public MeltaVo.Core.Services.Rest.Model.Go.GoRegistrationMetadataJson metadata { get; set; }
    }
}
