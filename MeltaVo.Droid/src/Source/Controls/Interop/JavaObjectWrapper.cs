/*
 * Wraps any .NET value in a Java.Lang.Object so it can be passed where Android expects a Java
 * object, exposing it through the read-only Object property.
 */
using Android.Runtime;
using Java.Lang;
using Object = Java.Lang.Object;


namespace MeltaVo.Droid.Source.Controls.Interop
{
    public class JavaObjectWrapper<T> : Object
    {
        /// <summary>
        /// This runtime peer constructor leaves Object at its default value.
        /// </summary>
        public JavaObjectWrapper(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public JavaObjectWrapper(T obj)
        {
            Object = obj;
        }

        public T Object { get; private set; }
    }
}
