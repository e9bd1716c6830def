// Stands in for MvvmCross (MvvmCross.Plugin): the plugin manager. Plugins here are plain classes
// implementing IMvxPlugin whose Load registers their services in IoC.
using System;
using System.Collections.Generic;
using MvvmCross.IoC;

namespace MvvmCross.Plugin
{
    public interface IMvxPlugin
    {
        void Load();
    }

    /// <summary>
    /// Only the loading methods are here; the MvvmCross interface also has IsPluginLoaded and a
    /// plugin configuration source.
    /// </summary>
    public interface IMvxPluginManager
    {
        void EnsurePluginLoaded(Type type, bool forceLoad = false);
        void EnsurePluginLoaded<TType>(bool forceLoad = false) where TType : IMvxPlugin;
    }

    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly HashSet<Type> _loaded = new HashSet<Type>();
        private readonly IMvxIoCProvider _ioc;

        public MvxPluginManager(IMvxIoCProvider ioc = null)
        {
            _ioc = ioc;
        }

        public void EnsurePluginLoaded(Type type, bool forceLoad = false)
        {
            if (!forceLoad && _loaded.Contains(type))
                return;
            var plugin = (IMvxPlugin)(_ioc ?? Mvx.IoCProvider).IoCConstruct(type);
            plugin.Load();
            _loaded.Add(type);
        }

        public void EnsurePluginLoaded<TType>(bool forceLoad = false) where TType : IMvxPlugin => EnsurePluginLoaded(typeof(TType), forceLoad);
    }
}
