// Stands in for MvvmCross (MvvmCross.Binding): binding modes, shared binding services and the
// default binding names per target type.
using System;
using System.Collections.Generic;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }

    public interface IMvxBindingNameLookup
    {
        string DefaultFor(Type type);
    }

    public interface IMvxBindingNameRegistry
    {
        void AddOrOverwrite(Type type, string name);
    }

    /// <summary>Default target names used when a binding has no For(...): looked up along the type's bases.</summary>
    public class MvxBindingNameRegistry : IMvxBindingNameLookup, IMvxBindingNameRegistry
    {
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public void AddOrOverwrite(Type type, string name) => _names[type] = name;

        public string DefaultFor(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (_names.TryGetValue(t, out var name))
                    return name;
            foreach (var i in type?.GetInterfaces() ?? Type.EmptyTypes)
                if (_names.TryGetValue(i, out var name))
                    return name;
            return null;
        }
    }

    /// <summary>
    /// The binding services: taken from IoC when the setup registered them, else process-wide defaults.
    /// </summary>
    public static class MvxBindingSingletonCache
    {
        private static readonly MvxTargetBindingFactoryRegistry DefaultTargets = new MvxTargetBindingFactoryRegistry();
        private static readonly MvxValueConverterRegistry DefaultConverters = new MvxValueConverterRegistry();
        private static readonly MvxBindingNameRegistry DefaultNames = new MvxBindingNameRegistry();

        public static IMvxTargetBindingFactoryRegistry TargetBindingFactory
            => Mvx.IoCProvider.TryResolve<IMvxTargetBindingFactoryRegistry>(out var r) ? r : DefaultTargets;

        public static IMvxValueConverterLookup ValueConverterLookup
            => Mvx.IoCProvider.TryResolve<IMvxValueConverterLookup>(out var r) ? r : DefaultConverters;

        public static IMvxBindingNameLookup DefaultBindingNameLookup
            => Mvx.IoCProvider.TryResolve<IMvxBindingNameLookup>(out var r) ? r : DefaultNames;
    }
}

namespace MvvmCross.Binding.Attributes
{
    /// <summary>Marks a view property to be set to null after the binding set has been applied.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}
