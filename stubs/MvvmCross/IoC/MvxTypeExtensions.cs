// Stands in for MvvmCross (MvvmCross.IoC.MvxTypeExtensions): type scanning and bulk registration
// used by MvxApplication.CreatableTypes().EndingWith(..).AsInterfaces().RegisterAsLazySingleton().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.IoC
{
    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> ExceptionSafeGetTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>Non-abstract, non-generic classes with a public instance constructor.</summary>
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
            => assembly.ExceptionSafeGetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters)
                .Where(t => t.GetConstructors(BindingFlags.Instance | BindingFlags.Public).Any());

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
            => types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<Type> StartingWith(this IEnumerable<Type> types, string startingWith)
            => types.Where(t => t.Name.StartsWith(startingWith, StringComparison.Ordinal));

        public static IEnumerable<Type> Containing(this IEnumerable<Type> types, string containing)
            => types.Where(t => t.Name.Contains(containing));

        public static IEnumerable<Type> InNamespace(this IEnumerable<Type> types, string namespaceBase)
            => types.Where(t => t.Namespace != null && t.Namespace.StartsWith(namespaceBase, StringComparison.Ordinal));

        public static IEnumerable<Type> Inherits<TBase>(this IEnumerable<Type> types)
            => types.Where(t => typeof(TBase).IsAssignableFrom(t));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsTypes(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(new List<Type> { t }, t));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types, params Type[] interfaces)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().Where(interfaces.Contains).ToList(), t));

        public static void RegisterAsSingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var ioc = Mvx.IoCProvider;
            foreach (var pair in pairs.ToList())
            {
                if (pair.ServiceTypes.Count == 0)
                    continue;
                var instance = ioc.IoCConstruct(pair.ImplementationType);
                foreach (var serviceType in pair.ServiceTypes)
                    ioc.RegisterSingleton(serviceType, instance);
            }
        }

        /// <summary>One lazily built instance per implementation type, shared by all its service types.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var ioc = Mvx.IoCProvider;
            foreach (var pair in pairs.ToList())
            {
                if (pair.ServiceTypes.Count == 0)
                    continue;
                if (ioc is MvxIoCProvider provider)
                {
                    provider.RegisterSharedLazySingleton(pair.ServiceTypes, pair.ImplementationType);
                }
                else
                {
                    var implementation = pair.ImplementationType;
                    var lazy = new Lazy<object>(() => ioc.IoCConstruct(implementation), true);
                    foreach (var serviceType in pair.ServiceTypes)
                        ioc.RegisterSingleton(serviceType, () => lazy.Value);
                }
            }
        }

        public static void RegisterAsDynamic(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var ioc = Mvx.IoCProvider;
            foreach (var pair in pairs.ToList())
                foreach (var serviceType in pair.ServiceTypes)
                    ioc.RegisterType(serviceType, pair.ImplementationType);
        }
    }
}
