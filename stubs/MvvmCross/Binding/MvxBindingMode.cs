// Stands in for MvvmCross (MvvmCross.Binding): binding modes and shared binding services.
using System;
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

    /// <summary>
    /// The binding services: taken from IoC when the setup registered them, else process-wide defaults.
    /// </summary>
    public static class MvxBindingSingletonCache
    {
        private static readonly MvxTargetBindingFactoryRegistry DefaultTargets = new MvxTargetBindingFactoryRegistry();
        private static readonly MvxValueConverterRegistry DefaultConverters = new MvxValueConverterRegistry();

        public static IMvxTargetBindingFactoryRegistry TargetBindingFactory
            => Mvx.IoCProvider.TryResolve<IMvxTargetBindingFactoryRegistry>(out var r) ? r : DefaultTargets;

        public static IMvxValueConverterLookup ValueConverterLookup
            => Mvx.IoCProvider.TryResolve<IMvxValueConverterLookup>(out var r) ? r : DefaultConverters;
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
