using RestSharp;
using MeltaVo.Core.Services.Rest.Responses;

namespace MeltaVo.Core.Services.Rest
{
    /// <summary>
    /// Calls of the mobile backend; every result carries a <see cref="ServiceStatus"/>.
    /// </summary>
    public interface IMobileApiService
    {
        Task<DataServiceResult<T>> ExecutePostAsync<T>(string resource, object body = null) where T : IResponseData;

        Task<DataServiceResult<T>> ExecuteDeleteAsync<T>(string resource, object body = null) where T : IResponseData;

        Task<DataServiceResult<T>> ExecuteGetAsync<T>(string resource, IDictionary<string, string> parameters = null) where T : IResponseData;

        Task<DataServiceResult<T>> ExecuteAsync<T>(RestRequest restRequest, System.Threading.CancellationToken cancellationToken) where T : IResponseData;
    }
}
