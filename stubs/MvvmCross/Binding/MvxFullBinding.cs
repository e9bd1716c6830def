// Stands in for MvvmCross (MvvmCross.Binding.Bindings): a binding between a source path on the data
// context (e.g. "A.B.C", "Items[0]") and a target binding, moving values source→target on
// PropertyChanged along the whole path and target→source for two-way bindings.
// ByCombining combines several source paths through a named value combiner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Extensions;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding.Bindings
{
    /// <summary>What a fluent binding line describes.</summary>
    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        /// <summary>ByCombining: the combiner's name and the source paths whose values it combines.</summary>
        public string CombinerName { get; set; }
        public string[] CombinedPaths { get; set; }
        public IMvxValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object FallbackValue { get; set; }
        public bool HasFallbackValue { get; set; }
        public MvxBindingMode Mode { get; set; }
    }

    /// <summary>Follows a property path from a root object, listening to PropertyChanged at every step.</summary>
    public sealed class MvxSourcePath : IDisposable
    {
        private abstract class Step
        {
            public abstract string ListenName { get; }
            public abstract bool TryGet(object owner, out object value);
            public abstract bool TrySet(object owner, object value);
            public abstract Type ValueType(object owner);
        }

        private sealed class PropertyStep : Step
        {
            private readonly string _name;
            public PropertyStep(string name) { _name = name; }
            public override string ListenName => _name;
            private PropertyInfo Property(object owner)
            {
                for (var t = owner.GetType(); t != null; t = t.BaseType)
                {
                    var p = t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == _name && x.GetIndexParameters().Length == 0);
                    if (p != null)
                        return p;
                }
                foreach (var i in owner.GetType().GetInterfaces())
                {
                    var p = i.GetProperty(_name);
                    if (p != null)
                        return p;
                }
                return null;
            }
            public override bool TryGet(object owner, out object value)
            {
                value = null;
                var p = Property(owner);
                if (p == null || !p.CanRead)
                    return false;
                value = p.GetValue(owner);
                return true;
            }
            public override bool TrySet(object owner, object value)
            {
                var p = Property(owner);
                if (p == null || !p.CanWrite)
                    return false;
                p.SetValue(owner, value.MakeSafeValue(p.PropertyType));
                return true;
            }
            public override Type ValueType(object owner) => Property(owner)?.PropertyType ?? typeof(object);
        }

        private sealed class IndexStep : Step
        {
            private readonly string _key;
            public IndexStep(string key) { _key = key; }
            public override string ListenName => "Item[]";
            private PropertyInfo Indexer(object owner, out object key)
            {
                key = null;
                foreach (var p in owner.GetType().GetProperties().Where(x => x.GetIndexParameters().Length == 1))
                {
                    var paramType = p.GetIndexParameters()[0].ParameterType;
                    try
                    {
                        key = _key.Trim('"', '\'').MakeSafeValue(paramType);
                        return p;
                    }
                    catch (Exception)
                    {
                    }
                }
                return null;
            }
            public override bool TryGet(object owner, out object value)
            {
                value = null;
                if (owner is IList list && int.TryParse(_key, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
                {
                    if (i < 0 || i >= list.Count)
                        return false;
                    value = list[i];
                    return true;
                }
                var indexer = Indexer(owner, out var key);
                if (indexer == null)
                    return false;
                try
                {
                    value = indexer.GetValue(owner, new[] { key });
                    return true;
                }
                catch (TargetInvocationException)
                {
                    return false;
                }
            }
            public override bool TrySet(object owner, object value)
            {
                var indexer = Indexer(owner, out var key);
                if (indexer == null || !indexer.CanWrite)
                    return false;
                indexer.SetValue(owner, value.MakeSafeValue(indexer.PropertyType), new[] { key });
                return true;
            }
            public override Type ValueType(object owner) => Indexer(owner, out _)?.PropertyType ?? typeof(object);
        }

        private readonly List<Step> _steps = new List<Step>();
        private readonly List<(INotifyPropertyChanged source, PropertyChangedEventHandler handler)> _propertyHooks = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private readonly List<IDisposable> _collectionHooks = new List<IDisposable>();
        private readonly bool _listen;
        private object _root;

        public MvxSourcePath(string path, bool listen)
        {
            _listen = listen;
            foreach (var part in Parse(path))
                _steps.Add(part);
        }

        /// <summary>Raised when any object along the path reports a change of the property the path goes through.</summary>
        public event EventHandler Changed;

        public object Root
        {
            get => _root;
            set
            {
                _root = value;
                Rehook();
            }
        }

        private static IEnumerable<Step> Parse(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".")
                yield break;
            var i = 0;
            path = path.Trim();
            while (i < path.Length)
            {
                var c = path[i];
                if (c == '.')
                {
                    i++;
                    continue;
                }
                if (c == '[')
                {
                    var end = path.IndexOf(']', i);
                    if (end < 0)
                        end = path.Length;
                    yield return new IndexStep(path.Substring(i + 1, end - i - 1).Trim());
                    i = end + 1;
                    continue;
                }
                var start = i;
                while (i < path.Length && path[i] != '.' && path[i] != '[')
                    i++;
                yield return new PropertyStep(path.Substring(start, i - start).Trim());
            }
        }

        private void Unhook()
        {
            foreach (var (source, handler) in _propertyHooks)
                source.PropertyChanged -= handler;
            _propertyHooks.Clear();
            foreach (var release in _collectionHooks)
                release.Dispose();
            _collectionHooks.Clear();
        }

        private void Rehook()
        {
            Unhook();
            if (!_listen)
                return;
            var current = _root;
            foreach (var step in _steps)
            {
                if (current == null)
                    break;
                if (current is INotifyPropertyChanged inpc)
                {
                    var name = step.ListenName;
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                            OnChanged();
                    };
                    inpc.PropertyChanged += handler;
                    _propertyHooks.Add((inpc, handler));
                }
                if (step is IndexStep && current is System.Collections.Specialized.INotifyCollectionChanged incc)
                {
                    System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = (s, e) => OnChanged();
                    incc.CollectionChanged += handler;
                    _collectionHooks.Add(new Releaser(() => incc.CollectionChanged -= handler));
                }
                if (!step.TryGet(current, out current))
                    break;
            }
        }

        private void OnChanged()
        {
            Rehook();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The value at the end of the path, or false when the path cannot be followed.</summary>
        public bool TryGetValue(out object value)
        {
            value = _root;
            foreach (var step in _steps)
            {
                if (value == null || !step.TryGet(value, out value))
                {
                    value = null;
                    return false;
                }
            }
            return true;
        }

        public Type SourceType
        {
            get
            {
                if (_steps.Count == 0)
                    return _root?.GetType() ?? typeof(object);
                var owner = Owner();
                return owner == null ? typeof(object) : _steps[_steps.Count - 1].ValueType(owner);
            }
        }

        private object Owner()
        {
            var value = _root;
            for (var i = 0; i < _steps.Count - 1; i++)
            {
                if (value == null || !_steps[i].TryGet(value, out value))
                    return null;
            }
            return value;
        }

        public bool TrySetValue(object value)
        {
            if (_steps.Count == 0)
                return false;
            var owner = Owner();
            return owner != null && _steps[_steps.Count - 1].TrySet(owner, value);
        }

        public void Dispose()
        {
            Unhook();
            _root = null;
        }

        private sealed class Releaser : IDisposable
        {
            private Action _release;
            public Releaser(Action release) { _release = release; }
            public void Dispose() { _release?.Invoke(); _release = null; }
        }
    }

    /// <summary>A source path bound to a target binding, with conversion, fallback and mode.</summary>
    public class MvxFullBinding : MvxBinding, IMvxUpdateableBinding
    {
        private readonly MvxBindingDescription _description;
        private readonly IMvxTargetBinding _targetBinding;
        private readonly MvxSourcePath _sourcePath;
        private readonly MvxSourcePath[] _combinedPaths;
        private readonly MvxBindingMode _mode;
        private object _dataContext;
        private bool _updatingTarget;
        private bool _updatingSource;

        public MvxFullBinding(MvxBindingDescription description, IMvxTargetBinding targetBinding)
        {
            _description = description;
            _targetBinding = targetBinding;
            _mode = description.Mode == MvxBindingMode.Default ? targetBinding.DefaultMode : description.Mode;
            if (_mode == MvxBindingMode.Default)
                _mode = MvxBindingMode.OneWay;
            var listenToSource = _mode == MvxBindingMode.OneWay || _mode == MvxBindingMode.TwoWay;
            _sourcePath = new MvxSourcePath(description.SourcePath, listenToSource);
            _sourcePath.Changed += (s, e) => UpdateTargetFromSource();
            _combinedPaths = description.CombinedPaths?.Select(path => new MvxSourcePath(path, listenToSource)).ToArray();
            foreach (var path in _combinedPaths ?? Array.Empty<MvxSourcePath>())
                path.Changed += (s, e) => UpdateTargetFromSource();
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _targetBinding.ValueChanged += OnTargetValueChanged;
                _targetBinding.SubscribeToEvents();
            }
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                _sourcePath.Root = value;
                foreach (var path in _combinedPaths ?? Array.Empty<MvxSourcePath>())
                    path.Root = value;
                if (_mode != MvxBindingMode.OneWayToSource)
                    UpdateTargetFromSource();
            }
        }

        protected virtual void UpdateTargetFromSource()
        {
            if (_updatingSource)
                return;
            object value;
            if (_combinedPaths != null)
                value = Combine();
            else if (!_sourcePath.TryGetValue(out value))
                value = MvxBindingConstant.UnsetValue;
            else if (_description.Converter != null)
            {
                try
                {
                    value = _description.Converter.Convert(value, _targetBinding.TargetValueType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
                }
                catch (Exception ex)
                {
                    MvxLog.Warn($"binding: converter {_description.Converter.GetType().Name} failed for '{_description.SourcePath}': {ex.Message}");
                    value = MvxBindingConstant.UnsetValue;
                }
            }
            if (value == MvxBindingConstant.DoNothing)
                return;
            if (value == MvxBindingConstant.UnsetValue)
            {
                var targetType = _targetBinding.TargetValueType;
                value = _description.HasFallbackValue ? _description.FallbackValue
                    : targetType != null && targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
            }
            _updatingTarget = true;
            try
            {
                _targetBinding.SetValue(value);
            }
            catch (Exception ex)
            {
                MvxLog.Warn($"binding: setting '{_description.TargetName}' from '{_description.SourcePath}' failed: {ex.GetBaseException().Message}");
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        /// <summary>The combiners that the app names: "Or" is true when any source value is true.</summary>
        private object Combine()
        {
            // Only the name "Or" is known here, and it is hard-coded: any other CombinerName logs
            // a warning and gives UnsetValue, so the target gets the fallback or its type's
            // default. MvvmCross instead looks combiners up by name in its value combiner
            // registry, which holds several built-in combiners besides Or.
            if (_description.CombinerName != "Or")
            {
                MvxLog.Warn($"binding: value combiner '{_description.CombinerName}' not found");
                return MvxBindingConstant.UnsetValue;
            }
            return _combinedPaths.Any(path => path.TryGetValue(out var value) && value is true);
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (_updatingTarget)
                return;
            var value = e.Value;
            if (_description.Converter != null)
            {
                value = _description.Converter.ConvertBack(value, _sourcePath.SourceType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
                if (value == MvxBindingConstant.DoNothing || value == MvxBindingConstant.UnsetValue)
                    return;
            }
            _updatingSource = true;
            try
            {
                _sourcePath.TrySetValue(value);
            }
            catch (Exception ex)
            {
                MvxLog.Warn($"binding: writing back '{_description.SourcePath}' failed: {ex.GetBaseException().Message}");
            }
            finally
            {
                _updatingSource = false;
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _targetBinding.ValueChanged -= OnTargetValueChanged;
                _sourcePath.Dispose();
                foreach (var path in _combinedPaths ?? Array.Empty<MvxSourcePath>())
                    path.Dispose();
                _targetBinding.Dispose();
            }
            base.Dispose(isDisposing);
        }
    }

    /// <summary>Wraps a bound command so that it runs with a fixed parameter (the CommandParameter= binding option).</summary>
    public class MvxWrappingCommand : ICommand
    {
        private readonly ICommand _wrapped;
        private readonly object _parameter;

        public MvxWrappingCommand(ICommand wrapped, object parameter)
        {
            _wrapped = wrapped;
            _parameter = parameter;
        }

        public event EventHandler CanExecuteChanged
        {
            add { if (_wrapped != null) _wrapped.CanExecuteChanged += value; }
            remove { if (_wrapped != null) _wrapped.CanExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter) => _wrapped != null && _wrapped.CanExecute(_parameter);

        public void Execute(object parameter) => _wrapped?.Execute(_parameter);
    }

    public class MvxCommandParameterValueConverter : MvxValueConverter<ICommand, ICommand>
    {
        private readonly object _commandParameter;

        public MvxCommandParameterValueConverter(object commandParameter)
        {
            _commandParameter = commandParameter;
        }

        protected override ICommand Convert(ICommand value, Type targetType, object parameter, CultureInfo culture)
            => new MvxWrappingCommand(value, _commandParameter);
    }
}
