// Stands in for MvvmCross (MvvmCross.Binding.Bindings and MvvmCross.Binding.Bindings.Target):
// target bindings that write values into views and report view changes back, including the
// reflection-based fallbacks for plain properties and for events such as Click.
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings
{
    public interface IMvxBinding : IDisposable
    {
    }

    public abstract class MvxBinding : IMvxBinding
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    /// <summary>A binding whose data context (the source root) can be replaced.</summary>
    public interface IMvxUpdateableBinding : IMvxBinding
    {
        object DataContext { get; set; }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public interface IMvxTargetBinding : IMvxBinding
    {
        Type TargetValueType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
        void SubscribeToEvents();
    }

    public abstract class MvxTargetBinding : MvxBinding, IMvxTargetBinding
    {
        private object _target;

        protected MvxTargetBinding(object target)
        {
            _target = target;
        }

        protected object Target => _target;

        public virtual void SubscribeToEvents()
        {
        }

        /// <summary>The type of value the target takes (older target bindings name it TargetType).</summary>
        public virtual Type TargetValueType => TargetType;

        public virtual Type TargetType => typeof(object);

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public abstract void SetValue(object value);

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        protected virtual void FireValueChanged(object newValue)
            => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
                _target = null;
            base.Dispose(isDisposing);
        }
    }

    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target) : base(target)
        {
        }

        protected new TTarget Target => (TTarget)base.Target;

        public override Type TargetValueType => typeof(TValue);

        public override void SetValue(object value) => SetValue((TValue)value.MakeSafeValue(typeof(TValue)));

        protected abstract void SetValue(TValue value);
    }

    /// <summary>Coerces the value to TargetValueType and hands it to SetValueImpl when the target is alive.</summary>
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        protected MvxConvertingTargetBinding(object target) : base(target)
        {
        }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null)
                return;
            var safeValue = MakeSafeValue(value);
            if (ShouldSkipSetValueForViewSpecificReasons(target, safeValue))
                return;
            SetValueImpl(target, safeValue);
        }

        protected virtual bool ShouldSkipSetValueForViewSpecificReasons(object target, object value) => false;

        protected virtual object MakeSafeValue(object value) => value.MakeSafeValue(TargetValueType);

        protected abstract void SetValueImpl(object target, object value);
    }

    /// <summary>Sets a property by reflection; reports changes back when the target has a "{Name}Changed" event or raises PropertyChanged.</summary>
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private Delegate _changedHandler;
        private EventInfo _changedEvent;
        private bool _subscribed;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target)
        {
            TargetPropertyInfo = targetPropertyInfo;
            _changedEvent = target?.GetType().GetEvent(targetPropertyInfo.Name + "Changed", BindingFlags.Instance | BindingFlags.Public);
        }

        protected PropertyInfo TargetPropertyInfo { get; }

        public override Type TargetValueType => TargetPropertyInfo.PropertyType;

        public override MvxBindingMode DefaultMode
            => _changedEvent != null || Target is INotifyPropertyChanged ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            if (!TargetPropertyInfo.CanWrite)
                return;
            // set on every change notice, as MvvmCross does (views may act on a value announced again)
            TargetPropertyInfo.SetValue(target, value);
        }

        public override void SubscribeToEvents()
        {
            if (_subscribed || Target == null || !TargetPropertyInfo.CanRead)
                return;
            _subscribed = true;
            if (_changedEvent != null)
            {
                _changedHandler = MvxEventHandlerFactory.Create(_changedEvent.EventHandlerType, this, nameof(OnTargetChanged));
                _changedEvent.AddEventHandler(Target, _changedHandler);
            }
            else if (Target is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged += OnTargetPropertyChanged;
            }
        }

        private void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == TargetPropertyInfo.Name)
                OnTargetChanged();
        }

        internal void OnTargetChanged()
        {
            var target = Target;
            if (target != null)
                FireValueChanged(TargetPropertyInfo.GetValue(target));
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _subscribed && Target != null)
            {
                if (_changedHandler != null)
                    _changedEvent.RemoveEventHandler(Target, _changedHandler);
                else if (Target is INotifyPropertyChanged inpc)
                    inpc.PropertyChanged -= OnTargetPropertyChanged;
                _subscribed = false;
            }
            base.Dispose(isDisposing);
        }
    }

    /// <summary>Binds an ICommand to an event of the target (e.g. Click): raising the event executes the command if it can execute.</summary>
    public class MvxEventNameTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _event;
        private readonly Delegate _handler;
        private ICommand _currentCommand;

        public MvxEventNameTargetBinding(object target, EventInfo targetEvent) : base(target)
        {
            _event = targetEvent ?? throw new ArgumentNullException(nameof(targetEvent));
            _handler = MvxEventHandlerFactory.Create(_event.EventHandlerType, this, nameof(HandleEvent));
            _event.AddEventHandler(target, _handler);
        }

        public override Type TargetValueType => typeof(ICommand);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value) => _currentCommand = value as ICommand;

        /// <summary>
        /// The event's arguments are dropped and the command is checked and run with a null
        /// parameter, while MvvmCross's MvxEventNameTargetBinding passes the event args as the
        /// command parameter by default.
        /// </summary>
        internal void HandleEvent()
        {
            var command = _currentCommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target != null)
                _event.RemoveEventHandler(Target, _handler);
            base.Dispose(isDisposing);
        }
    }

    /// <summary>Builds a delegate of any event-handler type that calls a parameterless method of a binding.</summary>
    internal static class MvxEventHandlerFactory
    {
        public static Delegate Create(Type delegateType, object instance, string methodName)
        {
            var invoke = delegateType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var method = instance.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            Expression body = Expression.Call(Expression.Constant(instance), method);
            if (invoke.ReturnType != typeof(void))
                body = Expression.Block(body, Expression.Default(invoke.ReturnType));
            return Expression.Lambda(delegateType, body, parameters).Compile();
        }
    }
}
