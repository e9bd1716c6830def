namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Keeps the list of app versions that have run on this device.
    /// </summary>
    public interface IVersionHistoryService
    {
        Task UpdateVersionHistoryAsync();
    }
}
