// Stands in for MvvmCross (MvvmCross.IoC options): how the container injects properties.
using System;

namespace MvvmCross.IoC
{
    public enum MvxPropertyInjection
    {
        None,
        MvxInjectInterfaceProperties,
        AllInterfaceProperties
    }

    public interface IMvxPropertyInjectorOptions
    {
        MvxPropertyInjection InjectIntoProperties { get; }
        bool ThrowIfPropertyInjectionFails { get; }
    }

    public class MvxPropertyInjectorOptions : IMvxPropertyInjectorOptions
    {
        public MvxPropertyInjection InjectIntoProperties { get; set; } = MvxPropertyInjection.None;
        public bool ThrowIfPropertyInjectionFails { get; set; }

        public static IMvxPropertyInjectorOptions MvxInject { get; } =
            new MvxPropertyInjectorOptions { InjectIntoProperties = MvxPropertyInjection.MvxInjectInterfaceProperties };
    }

    /// <summary>
    /// MvvmCross's circular-reference switches and PropertyInjectorType are absent; singleton
    /// cycles are always checked here.
    /// </summary>
    public interface IMvxIocOptions
    {
        bool CheckDisposeIfPropertyInjectionFails { get; }
        IMvxPropertyInjectorOptions PropertyInjectorOptions { get; }
    }

    public class MvxIocOptions : IMvxIocOptions
    {
        public bool CheckDisposeIfPropertyInjectionFails { get; set; } = true;
        public IMvxPropertyInjectorOptions PropertyInjectorOptions { get; set; } = new MvxPropertyInjectorOptions();
    }

    /// <summary>Marks a property the container fills when property injection is enabled.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class MvxInjectAttribute : Attribute
    {
    }
}
