// Stands in for MvvmCross (MvvmCross.IoC.MvxIoCProvider): a small working IoC container with
// singletons, lazy singletons, constructor and property injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MvvmCross.Exceptions;

namespace MvvmCross.IoC
{
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private static IMvxIoCProvider _instance;
        private static readonly object _instanceLock = new object();

        /// <summary>The app-wide container; created with default options on first use.</summary>
        public static IMvxIoCProvider Instance
        {
            get
            {
                // In this stub, the first read builds a container with default options. In
                // MvvmCross, the instance stays null until Initialize or the container's
                // constructor sets it.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                            _instance = new MvxIoCProvider(null);
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Sets up the app-wide container with the given options. A container already made on first
        /// use keeps its registrations and takes the options; ClearAllSingletons starts afresh.
        /// </summary>
        public static IMvxIoCProvider Initialize(IMvxIocOptions options = null)
        {
            lock (_instanceLock)
            {
                // If a container already exists, this stub swaps in the new options and keeps its
                // registrations. MvvmCross's Initialize instead returns the existing container
                // unchanged and ignores the options it is given.
                if (_instance is MvxIoCProvider existing)
                    existing._options = options ?? new MvxIocOptions();
                else
                    _instance = new MvxIoCProvider(options);
                return _instance;
            }
        }

        /// <summary>Drops the app-wide container (a fresh one is made on next use).</summary>
        public static void ClearAllSingletons()
        {
            lock (_instanceLock)
            {
                _instance = null;
            }
        }

        private abstract class Resolver
        {
            public abstract object Resolve();
        }

        private sealed class SingletonResolver : Resolver
        {
            private readonly object _obj;
            public SingletonResolver(object obj) { _obj = obj; }
            public override object Resolve() => _obj;
        }

        private sealed class LazySingletonResolver : Resolver
        {
            private readonly Func<object> _factory;
            private readonly object _lock = new object();
            private object _obj;
            private bool _creating;
            private int _creatingThread;
            public LazySingletonResolver(Func<object> factory) { _factory = factory; }
            public override object Resolve()
            {
                if (_obj != null)
                    return _obj;
                lock (_lock)
                {
                    if (_obj != null)
                        return _obj;
                    if (_creating && _creatingThread == Environment.CurrentManagedThreadId)
                        throw new MvxIoCResolveException("Circular reference detected while constructing a singleton");
                    _creating = true;
                    _creatingThread = Environment.CurrentManagedThreadId;
                    try
                    {
                        _obj = _factory();
                    }
                    finally
                    {
                        _creating = false;
                    }
                    return _obj;
                }
            }
        }

        private readonly Dictionary<Type, Resolver> _resolvers = new Dictionary<Type, Resolver>();
        private readonly object _lock = new object();
        private IMvxIocOptions _options;

        public MvxIoCProvider(IMvxIocOptions options = null)
        {
            _options = options ?? new MvxIocOptions();
        }

        public IMvxIocOptions Options => _options;

        private Resolver FindResolver(Type type)
        {
            lock (_lock)
            {
                return _resolvers.TryGetValue(type, out var r) ? r : null;
            }
        }

        private bool TryFindResolver(Type type, out Resolver resolver)
        {
            resolver = FindResolver(type);
            return resolver != null;
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type) => TryFindResolver(type, out _);

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!TryFindResolver(type, out var resolver))
                throw new MvxIoCResolveException("Failed to resolve type {0}", type.FullName);
            return resolver.Resolve();
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var ok = TryResolve(typeof(T), out var obj);
            resolved = obj as T;
            return ok && resolved != null;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            resolved = null;
            if (!TryFindResolver(type, out var resolver))
                return false;
            resolved = resolver.Resolve();
            return true;
        }

        private void Register(Type type, Resolver resolver)
        {
            lock (_lock)
                _resolvers[type] = resolver;
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => RegisterSingleton(typeof(TInterface), theObject);

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
            => Register(typeof(TInterface), new LazySingletonResolver(() => theConstructor()));

        public void RegisterSingleton(Type tInterface, object theObject)
        {
            if (theObject == null)
                throw new ArgumentNullException(nameof(theObject));
            Register(tInterface, new SingletonResolver(theObject));
        }

        public void RegisterSingleton(Type tInterface, Func<object> theConstructor)
            => Register(tInterface, new LazySingletonResolver(theConstructor));

        /// <summary>Registers one lazily created instance under each of the given service types.</summary>
        internal void RegisterSharedLazySingleton(IEnumerable<Type> serviceTypes, Type implementation)
        {
            var shared = new LazySingletonResolver(() => IoCConstruct(implementation));
            foreach (var serviceType in serviceTypes)
                Register(serviceType, shared);
        }

        public TInterface ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            var instance = (TInterface)IoCConstruct(typeof(TType));
            RegisterSingleton<TInterface>(instance);
            return instance;
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => LazyConstructAndRegisterSingleton(typeof(TInterface), typeof(TType));

        public void LazyConstructAndRegisterSingleton(Type tInterface, Type tType)
            => RegisterSingleton(tInterface, () => IoCConstruct(tType));

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public object IoCConstruct(Type type) => IoCConstruct(type, (IDictionary<string, object>)null);

        public object IoCConstruct(Type type, IDictionary<string, object> arguments)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new MvxIoCResolveException("Cannot construct abstract type {0}", type.FullName);
            var ctors = OrderedConstructors(type).ToList();
            if (ctors.Count == 0)
                throw new MvxIoCResolveException("No public constructor for {0}", type.FullName);
            var missing = new List<string>();
            foreach (var ctor in ctors)
            {
                var parameters = ctor.GetParameters();
                var values = new object[parameters.Length];
                var ok = true;
                for (var i = 0; i < parameters.Length; i++)
                {
                    if (arguments != null && arguments.TryGetValue(parameters[i].Name, out var given))
                    {
                        values[i] = given;
                        continue;
                    }
                    if (!TryGetParameterValue(parameters[i], out values[i]))
                    {
                        missing.Add(parameters[i].ParameterType.FullName);
                        ok = false;
                        break;
                    }
                }
                if (ok)
                    return Finish(ctor, values);
            }
            throw new MvxIoCResolveException("Failed to construct {0}: cannot resolve parameter type(s) {1}", type.FullName, string.Join(", ", missing.Distinct()));
        }

        private static IEnumerable<ConstructorInfo> OrderedConstructors(Type type)
            => type.GetConstructors(BindingFlags.Instance | BindingFlags.Public).OrderByDescending(c => c.GetParameters().Length);

        private bool TryGetParameterValue(ParameterInfo parameter, out object value)
        {
            if (TryFindResolver(parameter.ParameterType, out var resolver))
            {
                value = resolver.Resolve();
                return true;
            }
            if (parameter.IsOptional)
            {
                value = parameter.HasDefaultValue ? parameter.DefaultValue : null;
                if (value == DBNull.Value || value == Missing.Value) value = null;
                return true;
            }
            value = null;
            return false;
        }

        private object Finish(ConstructorInfo ctor, object[] values)
        {
            object instance;
            try
            {
                instance = ctor.Invoke(values);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            InjectProperties(instance);
            return instance;
        }

        /// <summary>Fills interface-typed properties as the options ask (only [MvxInject] ones by default setup).</summary>
        protected virtual void InjectProperties(object instance)
        {
            new MvxPropertyInjector().Inject(instance, _options.PropertyInjectorOptions, this, _options.CheckDisposeIfPropertyInjectionFails);
        }
    }
}

namespace MvvmCross.IoC
{
    /// <summary>Sets public interface-typed properties from the container ([MvxInject] ones, or all, as the options say).</summary>
    public class MvxPropertyInjector
    {
        public virtual void Inject(object target, IMvxPropertyInjectorOptions options, IMvxIoCProvider ioc = null, bool disposeIfFails = true)
        {
            if (target == null || options == null || options.InjectIntoProperties == MvxPropertyInjection.None)
                return;
            ioc ??= Mvx.IoCProvider;
            var properties = target.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy)
                .Where(p => p.PropertyType.IsInterface && p.CanWrite && p.SetMethod != null && p.SetMethod.IsPublic && p.GetIndexParameters().Length == 0);
            if (options.InjectIntoProperties == MvxPropertyInjection.MvxInjectInterfaceProperties)
                properties = properties.Where(p => p.GetCustomAttributes(typeof(MvxInjectAttribute), true).Any());
            foreach (var property in properties)
            {
                if (ioc.TryResolve(property.PropertyType, out var value))
                {
                    property.SetValue(target, value);
                }
                else if (options.ThrowIfPropertyInjectionFails)
                {
                    if (disposeIfFails && target is IDisposable disposable)
                        disposable.Dispose();
                    throw new MvxIoCResolveException("Failed to inject property {0} of {1}", property.Name, target.GetType().FullName);
                }
            }
        }
    }
}
