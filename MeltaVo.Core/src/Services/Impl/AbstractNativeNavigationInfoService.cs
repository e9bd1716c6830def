/*
 * Stores navigation data as JSON under a key in storage that subclasses supply, and returns it
 * only once. LoadNavigationInfo deletes the key after reading it, so a second load of the same key
 * returns the default.
 */
using MvvmCross.Base;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl {
    public abstract class AbstractNativeNavigationInfoService : INativeNavigationInfoService {
        public abstract void Save(string key, string navigationInfo);

        public abstract void Delete(string key);

        public abstract string Load(string key, string defaultValue);


        public T LoadNavigationInfo<T>(string key, T defaultValue) {
            var navigationInfoString = Load(key, string.Empty);
            // An empty or missing stored string returns defaultValue without deserializing
            // anything.
            T navigationInfo = string.IsNullOrEmpty(navigationInfoString)
                ? defaultValue
                : DependencyUtils.Resolve<IMvxJsonConverter>().DeserializeObject<T>(navigationInfoString);
            Delete(key);
            return navigationInfo;
        }

        public void StoreNavigationInfo<T>(string key, T navigationInfo) {
            string navigationInfoString = DependencyUtils.Resolve<IMvxJsonConverter>()?.SerializeObject(navigationInfo);
            Save(key, navigationInfoString);
        }
    }
}
