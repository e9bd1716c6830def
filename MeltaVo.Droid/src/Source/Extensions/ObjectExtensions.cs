using System;

namespace MeltaVo.Droid.Source.Extensions
{
    /// <summary>
    /// Null-guarded calls on any object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs the action with the object when it is not null.
        /// </summary>
        public static void IfNotNull<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
                action?.Invoke(value);
        }
    }
}
