// Stands in for Mono.Android's Java.* bindings (Java.Lang, Java.IO, Java.Util, Java.Net, Java.Interop) and Org.Xml.Sax:
// plain .NET objects; no JVM. Java.Lang.Object carries a fake Handle and converts to/from .NET primitives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ExportFieldAttribute : Attribute
    {
        public ExportFieldAttribute(string name) { Name = name; }
        public string Name { get; }
    }

}

namespace Java.Lang
{
    public class Object : IJavaObject, Java.Interop.IJavaPeerable, IDisposable
    {
        static long _nextHandle = 1;
        IntPtr _handle;

        public Object() { _handle = new IntPtr(Interlocked.Increment(ref _nextHandle)); }
        public Object(IntPtr handle, JniHandleOwnership transfer) { _handle = handle == IntPtr.Zero ? new IntPtr(Interlocked.Increment(ref _nextHandle)) : handle; }

        public bool IsDisposed { get; private set; }
        public virtual Class Class => Class.FromType(GetType());

        public void Dispose()
        {
            if (IsDisposed) return;
            Dispose(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        public virtual string Name => GetType().Name;
        /// <summary>
        /// Gives the .NET full type name, where Mono.Android returns Java's toString, by default
        /// the class name and hash code.
        /// </summary>
        public override string ToString() => base.ToString();

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(float value) => new Float(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(Object[] value) => value == null ? null : new JavaObjectWrapper(value);
        public static explicit operator int(Object value) => value is Number n ? n.IntValue() : Convert.ToInt32(value?.ToString());
        public static explicit operator bool(Object value) => value is Boolean b ? b.BooleanValue() : Convert.ToBoolean(value?.ToString());
    }

    /// <summary>Wraps any .NET object as a Java object (what Xamarin's JavaObject/ToJavaObject does).</summary>
    public class JavaObjectWrapper : Object
    {
        public JavaObjectWrapper(object value) { Value = value; }
        public object Value { get; }
        public override string ToString() => Value?.ToString();
        public override bool Equals(object obj) => obj is JavaObjectWrapper w ? Equals(Value, w.Value) : Equals(Value, obj);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public interface ICharSequence : IEnumerable<char>, IJavaObject
    {
        char CharAt(int index);
        int Length();
        string ToString();
    }

    public interface IComparable { }
    public interface IAppendable { }

    public interface IRunnable { void Run(); }

    public class Runnable : Object, IRunnable
    {
        readonly Action _action;
        public Runnable() { }
        public Runnable(Action handler) { _action = handler; }
        public virtual void Run() => _action?.Invoke();
    }

    public sealed class String : Object, ICharSequence, IComparable
    {
        readonly string _value;
        public String() { _value = ""; }
        public String(string value) { _value = value ?? ""; }
        public String(char[] value) { _value = new string(value); }
        public char CharAt(int index) => _value[index];
        public int Length() => _value.Length;
        public override string ToString() => _value;
        public override bool Equals(object obj) => obj is String s ? s._value == _value : obj is string t && t == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _value.GetEnumerator();
        public static implicit operator String(string value) => value == null ? null : new String(value);
    }

    public abstract class Number : Object
    {
        public abstract int IntValue();
        public abstract float FloatValue();
    }

    public sealed class Integer : Number, IComparable
    {
        readonly int _value;
        public Integer(int value) { _value = value; }
        // as Java does, the small values are cached: ValueOf gives the same object for the same value in -128..127
        static readonly Integer[] Cache = Enumerable.Range(-128, 256).Select(i => new Integer(i)).ToArray();
        public static Integer ValueOf(int value) => value >= -128 && value <= 127 ? Cache[value + 128] : new Integer(value);
        public override int IntValue() => _value;
        public override float FloatValue() => _value;
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i._value == _value;
        public override int GetHashCode() => _value;
    }

    public sealed class Long : Number, IComparable
    {
        readonly long _value;
        public Long(long value) { _value = value; }
        public static int Signum(long value) => System.Math.Sign(value);
        public override int IntValue() => (int)_value;
        public override float FloatValue() => _value;
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Long i && i._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Float : Number
    {
        readonly float _value;
        public Float(float value) { _value = value; }
        /// <summary>
        /// This is a plain C# cast. Java maps NaN to 0 and clamps out-of-range values, which this
        /// cast does not promise; Double.IntValue behaves the same way.
        /// </summary>
        public override int IntValue() => (int)_value;
        public override float FloatValue() => _value;
        /// <summary>
        /// 1f prints as "1" here but as "1.0" in Java's Float.toString; Double.ToString differs the
        /// same way.
        /// </summary>
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Float i && i._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Double : Number
    {
        readonly double _value;
        public Double(double value) { _value = value; }
        public override int IntValue() => (int)_value;
        public override float FloatValue() => (float)_value;
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Double i && i._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Boolean : Object
    {
        public static readonly Boolean True = new Boolean(true);
        public static readonly Boolean False = new Boolean(false);
        readonly bool _value;
        public Boolean(bool value) { _value = value; }
        public bool BooleanValue() => _value;
        public static Boolean ValueOf(bool value) => value ? True : False;
        public override string ToString() => _value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public abstract class Enum : Object
    {
        protected Enum() { }
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public sealed class Class : Object
    {
        static readonly Dictionary<Type, Class> _classes = new Dictionary<Type, Class>();
        Class(Type type) { Type = type; }
        public Type Type { get; }
        /// <summary>
        /// The .NET full type name, where Java gives the Java class name; ToString below shows the
        /// same .NET name.
        /// </summary>
        public override string Name => Type.FullName;
        public static Class FromType(Type type)
        {
            lock (_classes)
            {
                if (!_classes.TryGetValue(type, out var c)) _classes[type] = c = new Class(type);
                return c;
            }
        }
        public Java.Lang.Reflect.Field GetDeclaredField(string name)
        {
            var f = Type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f == null) throw new NoSuchFieldException(name);
            return new Java.Lang.Reflect.Field(f);
        }
        public override string ToString() => "class " + Type.FullName;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public Throwable(IntPtr handle, JniHandleOwnership transfer) { }
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
        public Exception(IntPtr handle, JniHandleOwnership transfer) { }
    }

    public class Error : Throwable
    {
        public Error() { }
        public Error(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, System.Exception inner) : base(message, inner) { }
        public RuntimeException(IntPtr handle, JniHandleOwnership transfer) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException() { }
        public IndexOutOfBoundsException(string message) : base(message) { }
    }

    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException() { }
        public NumberFormatException(string message) : base(message) { }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException() { }
        public NoSuchFieldException(string message) : base(message) { }
    }

    public class InterruptedException : Exception
    {
        public InterruptedException() { }
        public InterruptedException(string message) : base(message) { }
    }

    public class OutOfMemoryError : Error
    {
        public OutOfMemoryError() { }
        public OutOfMemoryError(string message) : base(message) { }
    }

    public static class Math
    {
        public static float Max(float a, float b) => System.Math.Max(a, b);
    }

    /// <summary>A Java thread: a .NET thread running the given runnable.</summary>
    public class Thread : Object, IRunnable
    {
        readonly System.Threading.Thread _thread;
        readonly IRunnable _runnable;
        /// <summary>
        /// A background thread, so it never keeps the process alive; Java threads are not daemons
        /// by default.
        /// </summary>
        public Thread() { _thread = new System.Threading.Thread(Run) { IsBackground = true }; }
        public Thread(IRunnable runnable) : this() { _runnable = runnable; }
        public Thread(string threadName) : this() { _thread.Name = threadName; }
        public string Name { get => _thread.Name; set => _thread.Name = value; }
        public virtual void Run() => _runnable?.Run();
        public void Start() => _thread.Start();
        public void Join() => _thread.Join();
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        readonly System.Reflection.FieldInfo _f;
        internal Field(System.Reflection.FieldInfo f) { _f = f; }
        /// <summary>
        /// Never read: Get reads private fields whatever this holds, where Java throws
        /// IllegalAccessException until it is set.
        /// </summary>
        public bool Accessible { get; set; }
        public new string Name => _f.Name;
        /// <summary>
        /// An int field comes back as a JavaObjectWrapper, not an Integer as in Java, so a cast to
        /// Integer fails.
        /// </summary>
        public Java.Lang.Object Get(Java.Lang.Object obj) { var v = _f.GetValue(obj); return v as Java.Lang.Object ?? (v == null ? null : new JavaObjectWrapper(v)); }
    }

}

namespace Java.IO
{
    public interface ISerializable { }

    public class File : Java.Lang.Object, ISerializable
    {
        readonly string _path;
        public File(string pathname) { _path = pathname; }
        /// <summary>
        /// Path.Combine drops the parent when the child is rooted: ("/a", "/b") gives "/b" here and
        /// "/a/b" in Java.
        /// </summary>
        public File(string parent, string child) { _path = System.IO.Path.Combine(parent ?? "", child); }
        /// <summary>
        /// GetFullPath also removes "." and ".." parts, which Java's getAbsolutePath keeps.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(_path);
        public string Path => _path;
        public string Name => System.IO.Path.GetFileName(_path);
        /// <summary>
        /// A bare file name gives an empty string here, where Java's getParent gives null.
        /// </summary>
        public string Parent => System.IO.Path.GetDirectoryName(_path);
        public Java.Net.URI ToURI() => new Java.Net.URI(new Uri(AbsolutePath).AbsoluteUri);
        public override string ToString() => _path;
    }
}

namespace Java.Net
{
    public class URI : Java.Lang.Object
    {
        readonly string _uri;
        public URI(string str) { _uri = str; }
        public URL ToURL() => new URL(_uri);
        public override string ToString() => _uri;
    }

    public class URL : Java.Lang.Object
    {
        readonly string _url;
        public URL(string spec) { _url = spec; }
        public override string ToString() => _url;
    }
}

namespace Java.Util
{
    public interface IComparator
    {
        int Compare(Java.Lang.Object o1, Java.Lang.Object o2);
    }

    public static class Arrays
    {
        /// <summary>
        /// A growable copy, where Java's Arrays.asList is fixed-size and backed by the array.
        /// </summary>
        public static IList<T> AsList<T>(params T[] items) => new List<T>(items);
    }

    public static class Collections
    {
        /// <summary>
        /// An empty collection gives null here, where Java throws NoSuchElementException. Among
        /// equal maximums the stable sort returns the last one, where Java returns the first.
        /// </summary>
        public static Java.Lang.Object Max<T>(IEnumerable<T> coll, IComparator comparator) where T : Java.Lang.Object => coll.OrderBy(x => (Java.Lang.Object)x, Comparer<Java.Lang.Object>.Create(comparator.Compare)).LastOrDefault();
    }

    public sealed class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo _culture;
        public Locale(string language) { _culture = new System.Globalization.CultureInfo(language); }
        public Locale(string language, string country) { _culture = new System.Globalization.CultureInfo(language + "-" + country); }
        Locale(System.Globalization.CultureInfo culture) { _culture = culture; }
        public static Locale Default { get; set; } = new Locale(System.Globalization.CultureInfo.CurrentCulture);
        public static Locale English => new Locale("en");
        public string Language => _culture.TwoLetterISOLanguageName;
        public string Country => _culture.Name.Contains('-') ? _culture.Name.Split('-')[1] : "";
        public override string ToString() => _culture.Name.Replace('-', '_');
    }

    public class Date : Java.Lang.Object
    {
        public Date() { Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public Date(long date) { Time = date; }
        public long Time { get; set; }
    }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit { Nanoseconds, Microseconds, Milliseconds, Seconds, Minutes, Hours, Days }

    public static class TimeUnitExtensions
    {
        public static TimeSpan ToTimeSpan(this TimeUnit unit, long value) => unit switch
        {
            TimeUnit.Nanoseconds => TimeSpan.FromTicks(value / 100),
            TimeUnit.Microseconds => TimeSpan.FromTicks(value * 10),
            TimeUnit.Milliseconds => TimeSpan.FromMilliseconds(value),
            TimeUnit.Seconds => TimeSpan.FromSeconds(value),
            TimeUnit.Minutes => TimeSpan.FromMinutes(value),
            TimeUnit.Hours => TimeSpan.FromHours(value),
            _ => TimeSpan.FromDays(value),
        };
    }

    public class Semaphore : Java.Lang.Object
    {
        readonly SemaphoreSlim _semaphore;
        public Semaphore(int permits) { _semaphore = new SemaphoreSlim(permits); }
        /// <summary>
        /// A timeout of -1 ms waits forever, and other negative timeouts make SemaphoreSlim.Wait
        /// throw. Java's tryAcquire treats any negative timeout as no wait.
        /// </summary>
        public bool TryAcquire(long timeout, TimeUnit unit) => _semaphore.Wait(unit.ToTimeSpan(timeout));
        public void Release() => _semaphore.Release();
    }
}

namespace Org.Xml.Sax
{
    public interface IXMLReader { }
}
