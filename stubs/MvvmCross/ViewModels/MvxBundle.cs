// Stands in for MvvmCross (MvvmCross.ViewModels.MvxBundle): string key/value bags used for
// presentation values and saved state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace MvvmCross.ViewModels
{
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
        void Write(object toStore);
        T Read<T>() where T : new();
        object Read(Type type);
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle() : this(new Dictionary<string, string>())
        {
        }

        public MvxBundle(IDictionary<string, string> data)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        /// <summary>Stores the public readable properties of the object as strings.</summary>
        public void Write(object toStore)
        {
            if (toStore == null)
                return;
            if (toStore is IDictionary<string, string> dictionary)
            {
                foreach (var kv in dictionary)
                    Data[kv.Key] = kv.Value;
                return;
            }
            foreach (var property in toStore.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(toStore);
                Data[property.Name] = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public T Read<T>() where T : new() => (T)Read(typeof(T));

        public object Read(Type type)
        {
            var instance = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanWrite))
            {
                if (!Data.TryGetValue(property.Name, out var text) || text == null)
                    continue;
                var target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                object value;
                if (target == typeof(string)) value = text;
                else if (target.IsEnum) value = Enum.Parse(target, text);
                else if (target == typeof(Guid)) value = Guid.Parse(text);
                else value = Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
                property.SetValue(instance, value);
            }
            return instance;
        }
    }

    public static class MvxBundleExtensions
    {
        public static IDictionary<string, string> SafeGetData(this IMvxBundle bundle) => bundle?.Data;
    }
}
