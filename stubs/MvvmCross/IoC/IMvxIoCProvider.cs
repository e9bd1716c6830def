// Stands in for MvvmCross (MvvmCross.IoC.IMvxIoCProvider): the container contract the app calls.
using System;
using System.Collections.Generic;

namespace MvvmCross.IoC
{
    /// <summary>
    /// Declares only the resolve, singleton-registration and construct members. The MvvmCross
    /// interface also has RegisterType and CreateChildContainer, which this stub lacks, so code
    /// that calls them does not compile against it.
    /// </summary>
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        bool CanResolve(Type type);
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);

        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void RegisterSingleton(Type tInterface, object theObject);
        void RegisterSingleton(Type tInterface, Func<object> theConstructor);

        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
        object IoCConstruct(Type type, IDictionary<string, object> arguments);

        TInterface ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton(Type tInterface, Type tType);
    }
}
