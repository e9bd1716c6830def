namespace MeltaVo.Core.Services
{
    public interface IVersionService
    {
        Task<bool> NewVersionAvailableAsync();

        Task UserWantToWaitWithUpdate();
    }
}
