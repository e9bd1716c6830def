// Stands in for Microsoft.Maui.Storage.SecureStorage (Microsoft.Maui.Essentials): there is no key store here; the
// values are kept through the Preferences stand-in under their own shared name.
using System.Threading.Tasks;

namespace Microsoft.Maui.Storage
{
    public static class SecureStorage
    {
        private const string SharedName = "Microsoft.Maui.Essentials.securestorage";

        public static Task<string> GetAsync(string key) => Task.FromResult(Preferences.Get(key, (string)null, SharedName));

        public static Task SetAsync(string key, string value)
        {
            Preferences.Set(key, value, SharedName);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var had = Preferences.ContainsKey(key, SharedName);
            Preferences.Remove(key, SharedName);
            return had;
        }

        public static void RemoveAll() => Preferences.Clear(SharedName);
    }
}
