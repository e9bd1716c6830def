using RestSharp;

namespace MeltaVo.Core.Services.Rest.Factories
{
    public interface IRestClientFactory
    {
        Task<RestClient> CreateClientAsync();
    }
}
