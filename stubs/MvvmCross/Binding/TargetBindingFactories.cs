// Stands in for MvvmCross (MvvmCross.Binding.Bindings.Target.Construction): the registry of target
// binding factories by (view type, target name). Lookup walks the view's base types, then its
// interfaces; without a registered factory it falls back to reflection (property, then event).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Logging;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; set; }
        public string Name { get; set; }
    }

    public interface IMvxTargetBindingFactory
    {
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxPluginTargetBindingFactory : IMvxTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly string _targetName;
        private readonly Func<TTarget, IMvxTargetBinding> _targetBindingCreator;

        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> targetBindingCreator)
        {
            _targetName = targetName;
            _targetBindingCreator = targetBindingCreator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _targetName) };

        public IMvxTargetBinding CreateBinding(object target, string targetName)
            => target is TTarget typed ? _targetBindingCreator(typed) : null;
    }

    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> _factories = new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();
        private readonly object _lock = new object();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            lock (_lock)
            {
                foreach (var pair in factory.SupportedTypes)
                    _factories[(pair.Type, pair.Name)] = factory;
            }
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
            => TryCreateBinding(target, targetName, out var binding) ? binding : null;

        public virtual bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            if (target == null || string.IsNullOrEmpty(targetName))
                return false;
            if (TryCreateSpecificFactoryBinding(target, targetName, out binding))
                return true;
            return TryCreateReflectionBasedBinding(target, targetName, out binding);
        }

        protected virtual bool TryCreateSpecificFactoryBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            var type = target.GetType();
            var candidates = new List<Type>();
            for (var t = type; t != null; t = t.BaseType)
                candidates.Add(t);
            candidates.AddRange(type.GetInterfaces());
            foreach (var candidate in candidates)
            {
                IMvxPluginTargetBindingFactory factory;
                lock (_lock)
                {
                    if (!_factories.TryGetValue((candidate, targetName), out factory))
                        continue;
                }
                binding = factory.CreateBinding(target, targetName);
                if (binding != null)
                    return true;
            }
            return false;
        }

        protected virtual bool TryCreateReflectionBasedBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            var property = FindProperty(target.GetType(), targetName);
            if (property != null)
            {
                binding = new MvxPropertyInfoTargetBinding(target, property);
                return true;
            }
            var eventInfo = target.GetType().GetEvent(targetName, BindingFlags.Instance | BindingFlags.Public);
            if (eventInfo != null)
            {
                binding = new MvxEventNameTargetBinding(target, eventInfo);
                return true;
            }
            MvxLog.Warn($"binding: no target '{targetName}' on {target.GetType().FullName}");
            return false;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            // The most derived declaration wins when a property is hidden with 'new'.
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (property != null)
                    return property;
            }
            return null;
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
            => registry.RegisterFactory(new MvxCustomBindingFactory<TView>(customName, creator));
    }
}
