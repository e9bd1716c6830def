namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Keeps a value under a key until it is read back, e.g. a selection handed to the next screen.
    /// </summary>
    public interface ITemporaryDataService
    {
        Task StoreSelection<T>(string key, T selection);

        Task<T> LoadSelection<T>(string key);
    }
}
