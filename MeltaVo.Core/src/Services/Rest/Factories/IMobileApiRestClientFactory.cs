namespace MeltaVo.Core.Services.Rest.Factories
{
    /// <summary>
    /// Makes the REST clients for the mobile backend.
    /// </summary>
    public interface IMobileApiRestClientFactory : IRestClientFactory
    {
    }
}
