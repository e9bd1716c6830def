/*
 * Saves and loads typed navigation info by string key, taking a default value on load.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services
{
    public interface INativeNavigationInfoService
    {
        void StoreNavigationInfo<T>(string key, T navigationInfo);
        T LoadNavigationInfo<T>(string key, T defaultValue);
    }
}
