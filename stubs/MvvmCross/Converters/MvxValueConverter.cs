// Stands in for MvvmCross (MvvmCross.Converters): value converters and the registry that finds
// them by name for bindings (WithConversion("Name")).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;
using MvvmCross.Logging;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>Marker values a converter may return.</summary>
    public static class MvxBindingConstant
    {
        public static readonly object DoNothing = new object();
        public static readonly object UnsetValue = new object();
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxBindingConstant.UnsetValue;

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxBindingConstant.UnsetValue;
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return Convert(ConvertFrom<TFrom>(value), targetType, parameter, culture);
            }
            catch (InvalidCastException)
            {
                return MvxBindingConstant.UnsetValue;
            }
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return ConvertBack(ConvertFrom<TTo>(value), targetType, parameter, culture);
            }
            catch (InvalidCastException)
            {
                return MvxBindingConstant.UnsetValue;
            }
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        private static T ConvertFrom<T>(object value)
        {
            if (value is T t)
                return t;
            if (value == null)
                return default;
            throw new InvalidCastException();
        }
    }

    public interface IMvxValueConverterLookup
    {
        IMvxValueConverter Find(string converterName);
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterRegistry, IMvxValueConverterLookup
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>(StringComparer.Ordinal);

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            if (!string.IsNullOrEmpty(name) && converter != null)
                _converters[name] = converter;
        }

        public IMvxValueConverter Find(string converterName)
        {
            if (string.IsNullOrEmpty(converterName))
                return null;
            if (_converters.TryGetValue(converterName, out var converter))
                return converter;
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
            {
                if (converterName.EndsWith(suffix, StringComparison.Ordinal)
                    && _converters.TryGetValue(converterName.Substring(0, converterName.Length - suffix.Length), out converter))
                    return converter;
            }
            return null;
        }
    }

    public static class MvxValueConverterRegistryExtensions
    {
        /// <summary>Name under which a converter type is registered: its name without "ValueConverter" / "Converter".</summary>
        public static string ConverterName(Type type)
        {
            var name = type.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0) name = name.Substring(0, tick);
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
                if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                    return name.Substring(0, name.Length - suffix.Length);
            return name;
        }

        /// <summary>Registers every creatable IMvxValueConverter class of the assemblies by name.</summary>
        public static void Fill(this IMvxValueConverterRegistry registry, IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies.Where(a => a != null).Distinct())
                registry.Fill(assembly);
        }

        public static void Fill(this IMvxValueConverterRegistry registry, Assembly assembly)
        {
            foreach (var type in assembly.CreatableTypes().Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t)))
            {
                if (type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                try
                {
                    var converter = (IMvxValueConverter)Activator.CreateInstance(type);
                    registry.AddOrOverwrite(ConverterName(type), converter);
                    registry.AddOrOverwrite(type.Name, converter);
                }
                catch (Exception ex)
                {
                    MvxLog.Warn($"Could not create value converter {type.FullName}: {ex.Message}");
                }
            }
        }
    }
}

namespace MvvmCross.UI
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed,
        Hidden
    }
}

namespace MvvmCross.Plugin.Visibility
{
    using MvvmCross.Converters;
    using MvvmCross.UI;

    /// <summary>
    /// bool (or non-null / non-empty / non-zero) to MvxVisibility; the platform's visibility target
    /// maps MvxVisibility to the native value. A parameter of true inverts the result.
    /// </summary>
    public class MvxVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visible = IsTruthy(value);
            if (parameter is bool invert && invert)
                visible = !visible;
            return visible ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }

        internal static bool IsTruthy(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length > 0;
                case int i: return i != 0;
                case long l: return l != 0;
                case double d: return d != 0;
                case System.Collections.IEnumerable e: return e.GetEnumerator().MoveNext();
                default: return true;
            }
        }
    }

    public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visible = !IsTruthy(value);
            if (parameter is bool invert && invert)
                visible = !visible;
            return visible ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }
    }
}
