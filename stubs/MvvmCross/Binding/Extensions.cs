// Stands in for MvvmCross (MvvmCross.Binding.Extensions): value coercion for targets and helpers
// over non-generic enumerables.
using System;
using System.Collections;
using System.Globalization;

namespace MvvmCross.Binding.Extensions
{
    public static class MvxValueExtensions
    {
        /// <summary>Coerces a bound value into the target type (default for null value types, ToString for strings, enum parse, ChangeType).</summary>
        public static object MakeSafeValue(this object value, Type targetType)
        {
            // This stub extends the value and takes the target type second, whereas MvvmCross
            // extends the Type, as in propertyType.MakeSafeValue(value), so a call written for one
            // form does not compile against the other.
            if (targetType == null || targetType == typeof(object))
                return value;
            var underlying = Nullable.GetUnderlyingType(targetType);
            if (value == null)
                return targetType.IsValueType && underlying == null ? Activator.CreateInstance(targetType) : null;
            if (targetType.IsInstanceOfType(value))
                return value;
            var type = underlying ?? targetType;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (type == typeof(bool))
                return ConvertToBoolean(value);
            try
            {
                if (type.IsEnum)
                    return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                    return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return targetType.IsValueType && underlying == null ? Activator.CreateInstance(targetType) : null;
            }
            return value;
        }

        public static bool ConvertToBoolean(this object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                // A string that parses as a bool gives that bool here, so "false" gives false,
                // while MvvmCross treats every non-empty string as true, so there "false" gives
                // true.
                case string s: return bool.TryParse(s, out var parsed) ? parsed : s.Length > 0;
                case IConvertible c when value.GetType().IsPrimitive || value is decimal:
                    return Convert.ToDouble(c, CultureInfo.InvariantCulture) != 0;
                default: return true;
            }
        }
    }

    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable enumerable)
        {
            if (enumerable == null)
                return 0;
            if (enumerable is ICollection collection)
                return collection.Count;
            var count = 0;
            var enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext())
                count++;
            return count;
        }

        public static object ElementAt(this IEnumerable enumerable, int position)
        {
            if (enumerable is IList list)
                return list[position];
            var index = 0;
            foreach (var item in enumerable)
            {
                if (index++ == position)
                    return item;
            }
            throw new ArgumentOutOfRangeException(nameof(position));
        }

        public static int GetPosition(this IEnumerable items, object item)
        {
            if (items is IList list)
                return list.IndexOf(item);
            var index = 0;
            foreach (var candidate in items)
            {
                if (Equals(candidate, item))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
