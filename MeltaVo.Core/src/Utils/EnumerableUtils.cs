using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace MeltaVo.Core.Utils
{
    /// <summary>
    /// Conversions between enum values and the texts the backend uses for them. The text of a value
    /// is the Description of its [Display] attribute, or its name when it has none.
    /// </summary>
    public static class EnumerableUtils
    {
        /// <summary>
        /// The value whose description equals <paramref name="description"/> (case ignored), or
        /// <paramref name="defaultValue"/> when none does.
        /// </summary>
        public static T ToEnumFromDescription<T>(this string description, T defaultValue) where T : struct, Enum
        {
            if (string.IsNullOrEmpty(description))
            {
                return defaultValue;
            }

            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(GetDescriptionFromEnumValue(value), description, StringComparison.OrdinalIgnoreCase))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// The value named <paramref name="value"/> (case ignored, numbers accepted if defined), or
        /// <paramref name="defaultValue"/>.
        /// </summary>
        public static T ToEnum<T>(this string value, T defaultValue) where T : struct, Enum
        {
            if (!string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out T result) && Enum.IsDefined(typeof(T), result))
            {
                return result;
            }

            return defaultValue;
        }

        /// <summary>
        /// The value named <paramref name="value"/> (case ignored); throws when there is none.
        /// </summary>
        public static T ParseEnum<T>(this string value) where T : struct, Enum
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static string GetDescriptionFromEnumValue(this Enum value)
        {
            if (value == null)
            {
                return null;
            }

            var name = value.ToString();
            var field = value.GetType().GetField(name);
            var display = field?.GetCustomAttribute<DisplayAttribute>();
            return display?.Description ?? name;
        }
    }
}
