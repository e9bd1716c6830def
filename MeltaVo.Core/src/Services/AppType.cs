/*
 * App variants that IEnvironmentService.GetAppType can return.
 */
namespace MeltaVo.Core.Services
{
    public enum AppType
    {
        Daldaren,
        TaldeVex,
        DaldarenGo
    }
}
