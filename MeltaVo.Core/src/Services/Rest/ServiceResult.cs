/*
 * ServiceResult carries only a status; DataServiceResult adds the payload, which
 * AbstractRestService fills only on Success.
 */
using MeltaVo.Core.Services.Rest.Responses;

namespace MeltaVo.Core.Services.Rest
{
    public class ServiceResult
    {
        public ServiceStatus Status { get; set; }
    }

    public class DataServiceResult<T> : ServiceResult
    {
        public T Data { set; get; }
    }
}
