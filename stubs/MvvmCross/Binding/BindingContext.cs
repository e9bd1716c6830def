// Stands in for MvvmCross (MvvmCross.Binding.BindingContext): the binding context that owns a
// view's bindings and its data context, and the fluent binding sets
// (CreateBindingSet / Bind / For / To / WithConversion / OneWay / TwoWay / Apply).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    public interface IMvxBindingContext : IMvxDataConsumer
    {
        event EventHandler DataContextChanged;
        void DelayBind(Action action);
        void RegisterBinding(object target, IMvxUpdateableBinding binding);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<Action> _delayedActions = new List<Action>();
        private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> _bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
        private object _dataContext;

        public MvxBindingContext() : this(null)
        {
        }

        public MvxBindingContext(object dataContext)
        {
            _dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                if (ReferenceEquals(_dataContext, value))
                    return;
                _dataContext = value;
                OnDataContextChange();
            }
        }

        protected virtual void OnDataContextChange()
        {
            var existing = _bindings.Select(b => b.Value).ToList();
            if (_delayedActions.Count > 0)
            {
                var actions = _delayedActions.ToList();
                _delayedActions.Clear();
                foreach (var action in actions)
                    action();
            }
            foreach (var binding in existing)
                binding.DataContext = _dataContext;
            DataContextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Runs the action when the data context is next set (at once if it is already set).</summary>
        public virtual void DelayBind(Action action)
        {
            if (_dataContext != null)
                action();
            else
                _delayedActions.Add(action);
        }

        public virtual void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            _bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
            if (_dataContext != null)
                binding.DataContext = _dataContext;
        }

        public virtual void ClearAllBindings()
        {
            var all = _bindings.ToList();
            _bindings.Clear();
            _delayedActions.Clear();
            foreach (var pair in all)
                pair.Value.Dispose();
        }

        /// <summary>Creates the binding described for the target and registers it here.</summary>
        public virtual IMvxUpdateableBinding Bind(object target, MvxBindingDescription description, object clearKey = null)
        {
            if (target == null)
                return null;
            var targetName = description.TargetName;
            // A binding line with no For gets no target property in this stub and is dropped with
            // a warning, unlike MvvmCross, which falls back to the default binding property named
            // for the target's type.
            if (string.IsNullOrEmpty(targetName))
            {
                MvxLog.Warn($"binding: no target property given for {target.GetType().FullName}");
                return null;
            }
            description.TargetName = targetName;
            if (!MvxBindingSingletonCache.TargetBindingFactory.TryCreateBinding(target, targetName, out var targetBinding) || targetBinding == null)
                return null;
            var binding = new MvxFullBinding(description, targetBinding);
            RegisterBinding(clearKey ?? target, binding);
            return binding;
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(target, target.BindingContext);

        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this IMvxBindingContext bindingContext)
            where TTarget : class
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(null, bindingContext);

        public static void DelayBind(this IMvxBindingContextOwner owner, Action action) => owner.BindingContext.DelayBind(action);
    }

    /// <summary>Collects binding lines and creates them all on Apply.</summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : IMvxFluentBindingSet<TSource>, IDisposable where TOwningTarget : class
    {
        private readonly List<IMvxApplicable> _descriptions = new List<IMvxApplicable>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner, IMvxBindingContext bindingContext = null)
        {
            Owner = owner;
            BindingContext = bindingContext ?? (owner as IMvxBindingContextOwner)?.BindingContext;
        }

        protected TOwningTarget Owner { get; }

        public IMvxBindingContext BindingContext { get; }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(this, childTarget);
            _descriptions.Add(description);
            return description;
        }

        public virtual void Apply() => ApplyWithClearBindingKey(null);

        public virtual void ApplyWithClearBindingKey(object clearBindingKey)
        {
            if (BindingContext == null)
            {
                MvxLog.Warn("binding: the binding set has no binding context");
                return;
            }
            foreach (var description in _descriptions)
                description.Apply(BindingContext, clearBindingKey);
            _descriptions.Clear();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>What a binding line needs from its set.</summary>
    public interface IMvxFluentBindingSet<TSource>
    {
        MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class;
        void Apply();
    }

    internal interface IMvxApplicable
    {
        void Apply(IMvxBindingContext context, object clearBindingKey);
    }

    /// <summary>One binding line: target object, target property, source path and options.</summary>
    public class MvxFluentBindingDescription<TTarget, TSource> : IMvxApplicable where TTarget : class
    {
        private readonly IMvxFluentBindingSet<TSource> _set;
        private readonly TTarget _target;
        private readonly MvxBindingDescription _description = new MvxBindingDescription();
        private string _converterName;

        public MvxFluentBindingDescription(IMvxFluentBindingSet<TSource> owningSet, TTarget target)
        {
            _set = owningSet;
            _target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            _description.TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            _description.TargetName = MvxPropertyPath.FromExpression(targetPropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            _description.SourcePath = MvxPropertyPath.FromExpression(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> ByCombining(string combinerName, params Expression<Func<TSource, object>>[] properties)
        {
            _description.CombinerName = combinerName;
            _description.CombinedPaths = properties.Select(MvxPropertyPath.FromExpression).ToArray();
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            _converterName = converterName;
            _description.Converter = null;
            _description.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            _converterName = null;
            _description.Converter = converter;
            _description.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null) where TValueConverter : IMvxValueConverter
            => WithConversion((IMvxValueConverter)Activator.CreateInstance(typeof(TValueConverter)), converterParameter);

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            _description.Mode = mode;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);
        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);

        /// <summary>Starts the next line of the same set (lets lines be chained).</summary>
        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
            => _set.Bind(childTarget);

        /// <summary>Applies the whole set this line belongs to.</summary>
        public void Apply() => _set.Apply();

        void IMvxApplicable.Apply(IMvxBindingContext context, object clearBindingKey)
        {
            if (_target == null)
            {
                MvxLog.Warn($"binding: null target for '{_description.TargetName}' ← '{_description.SourcePath}'");
                return;
            }
            if (_converterName != null)
            {
                _description.Converter = MvxBindingSingletonCache.ValueConverterLookup.Find(_converterName);
                if (_description.Converter == null)
                    MvxLog.Warn($"binding: value converter '{_converterName}' not found");
            }
            // Only an MvxBindingContext gets the binding here, so a line applied to any other
            // IMvxBindingContext is silently dropped in this stub, unlike MvvmCross, which creates
            // the binding and registers it with whatever binding context the set holds.
            if (context is MvxBindingContext mvxContext)
                mvxContext.Bind(_target, _description, clearBindingKey);
        }
    }

    /// <summary>Turns x => x.A.B[2].C into "A.B[2].C".</summary>
    public static class MvxPropertyPath
    {
        public static string FromExpression(LambdaExpression expression)
        {
            var parts = new List<string>();
            var current = expression.Body;
            while (current != null)
            {
                switch (current)
                {
                    case UnaryExpression unary when unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked || unary.NodeType == ExpressionType.TypeAs:
                        current = unary.Operand;
                        continue;
                    case MemberExpression member:
                        parts.Insert(0, member.Member.Name);
                        current = member.Expression;
                        continue;
                    case MethodCallExpression call when call.Method.Name == "get_Item" && call.Arguments.Count == 1:
                        parts.Insert(0, "[" + Evaluate(call.Arguments[0]) + "]");
                        current = call.Object;
                        continue;
                    case BinaryExpression binary when binary.NodeType == ExpressionType.ArrayIndex:
                        parts.Insert(0, "[" + Evaluate(binary.Right) + "]");
                        current = binary.Left;
                        continue;
                    case ParameterExpression _:
                        current = null;
                        continue;
                    default:
                        throw new ArgumentException($"Property path expression not supported: {expression}");
                }
            }
            var path = string.Empty;
            foreach (var part in parts)
                path += part.StartsWith("[") || path.Length == 0 ? part : "." + part;
            return path;
        }

        private static string Evaluate(Expression expression)
        {
            var value = Expression.Lambda(expression).Compile().DynamicInvoke();
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
