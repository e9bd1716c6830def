// Stands in for MvvmCross (MvvmCross.Plugin): the plugin manager. Plugins here are plain classes
// implementing IMvxPlugin whose Load registers their services in IoC.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.IoC;

namespace MvvmCross.Plugin
{
    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginManager
    {
        IEnumerable<Type> LoadedPlugins { get; }
        bool IsPluginLoaded(Type type);
        void EnsurePluginLoaded(Type type, bool forceLoad = false);
        void EnsurePluginLoaded<TType>(bool forceLoad = false) where TType : IMvxPlugin;
        bool TryEnsurePluginLoaded(Type type, bool forceLoad = false);
        bool TryEnsurePluginLoaded<TType>(bool forceLoad = false) where TType : IMvxPlugin;
    }

    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly HashSet<Type> _loaded = new HashSet<Type>();
        private readonly IMvxIoCProvider _ioc;

        public MvxPluginManager(IMvxIoCProvider ioc = null)
        {
            _ioc = ioc;
        }

        public IEnumerable<Type> LoadedPlugins => _loaded.ToList();

        public bool IsPluginLoaded(Type type) => _loaded.Contains(type);

        public void EnsurePluginLoaded(Type type, bool forceLoad = false)
        {
            if (!forceLoad && _loaded.Contains(type))
                return;
            var plugin = (IMvxPlugin)(_ioc ?? Mvx.IoCProvider).IoCConstruct(type);
            plugin.Load();
            _loaded.Add(type);
        }

        public void EnsurePluginLoaded<TType>(bool forceLoad = false) where TType : IMvxPlugin => EnsurePluginLoaded(typeof(TType), forceLoad);

        public bool TryEnsurePluginLoaded(Type type, bool forceLoad = false)
        {
            try
            {
                EnsurePluginLoaded(type, forceLoad);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool TryEnsurePluginLoaded<TType>(bool forceLoad = false) where TType : IMvxPlugin => TryEnsurePluginLoaded(typeof(TType), forceLoad);
    }
}
