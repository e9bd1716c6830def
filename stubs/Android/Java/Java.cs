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
        public Type[] Throws { get; set; }
        public string SuperArgumentsString { get; set; }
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

        public IntPtr Handle => _handle;
        public bool IsDisposed { get; private set; }
        public virtual Class Class => Class.FromType(GetType());
        public virtual IntPtr ThresholdClass => IntPtr.Zero;
        public virtual Type ThresholdType => GetType();

        public void Dispose()
        {
            if (IsDisposed) return;
            Dispose(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        public virtual bool Equals(Object obj) => base.Equals(obj);
        public virtual int HashCode() => base.GetHashCode();
        public virtual string Name => GetType().Name;
        public override string ToString() => base.ToString();

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class => null;

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(float value) => new Float(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(Object[] value) => value == null ? null : new JavaObjectWrapper(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => value is Number n ? n.IntValue() : Convert.ToInt32(value?.ToString());
        public static explicit operator long(Object value) => value is Number n ? n.LongValue() : Convert.ToInt64(value?.ToString());
        public static explicit operator bool(Object value) => value is Boolean b ? b.BooleanValue() : Convert.ToBoolean(value?.ToString());
        public static explicit operator float(Object value) => value is Number n ? n.FloatValue() : Convert.ToSingle(value?.ToString());
        public static explicit operator double(Object value) => value is Number n ? n.DoubleValue() : Convert.ToDouble(value?.ToString());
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
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public interface IComparable { int CompareTo(Object o); }
    public interface ICloneable { }
    public interface IAppendable { }
    public interface IAutoCloseable { void Close(); }
    public interface IIterable : IEnumerable { }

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
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(_value.Substring(start, end - start));
        public int CompareTo(Object o) => string.CompareOrdinal(_value, o?.ToString());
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
        public abstract long LongValue();
        public abstract float FloatValue();
        public abstract double DoubleValue();
    }

    public sealed class Integer : Number, IComparable
    {
        public const int MaxValue = int.MaxValue;
        public const int MinValue = int.MinValue;
        readonly int _value;
        public Integer(int value) { _value = value; }
        // as Java does, the small values are cached: ValueOf gives the same object for the same value in -128..127
        static readonly Integer[] Cache = Enumerable.Range(-128, 256).Select(i => new Integer(i)).ToArray();
        public static Integer ValueOf(int value) => value >= -128 && value <= 127 ? Cache[value + 128] : new Integer(value);
        public static Integer ValueOf(string value) => new Integer(int.Parse(value));
        public static int ParseInt(string value) => int.Parse(value);
        public override int IntValue() => _value;
        public override long LongValue() => _value;
        public override float FloatValue() => _value;
        public override double DoubleValue() => _value;
        public int CompareTo(Object o) => _value.CompareTo(((Number)o).IntValue());
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i._value == _value;
        public override int GetHashCode() => _value;
    }

    public sealed class Long : Number, IComparable
    {
        readonly long _value;
        public Long(long value) { _value = value; }
        public static Long ValueOf(long value) => new Long(value);
        public static int Signum(long value) => System.Math.Sign(value);
        public override int IntValue() => (int)_value;
        public override long LongValue() => _value;
        public override float FloatValue() => _value;
        public override double DoubleValue() => _value;
        public int CompareTo(Object o) => _value.CompareTo(((Number)o).LongValue());
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Long i && i._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Float : Number
    {
        readonly float _value;
        public Float(float value) { _value = value; }
        public static Float ValueOf(float value) => new Float(value);
        public override int IntValue() => (int)_value;
        public override long LongValue() => (long)_value;
        public override float FloatValue() => _value;
        public override double DoubleValue() => _value;
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Float i && i._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Double : Number
    {
        readonly double _value;
        public Double(double value) { _value = value; }
        public static Double ValueOf(double value) => new Double(value);
        public override int IntValue() => (int)_value;
        public override long LongValue() => (long)_value;
        public override float FloatValue() => (float)_value;
        public override double DoubleValue() => _value;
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
        public override string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public string CanonicalName => Type.FullName;
        public static Class FromType(Type type)
        {
            lock (_classes)
            {
                if (!_classes.TryGetValue(type, out var c)) _classes[type] = c = new Class(type);
                return c;
            }
        }
        public static Class ForName(string name)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null);
            if (t == null) throw new ClassNotFoundException(name);
            return FromType(t);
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
        public virtual string LocalizedMessage => Message;
        public virtual Throwable Cause => InnerException as Throwable;
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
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

    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException() { }
        public NoSuchFieldException(string message) : base(message) { }
    }

    public class ClassNotFoundException : Exception
    {
        public ClassNotFoundException() { }
        public ClassNotFoundException(string message) : base(message) { }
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
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static long Max(long a, long b) => System.Math.Max(a, b);
        public static float Max(float a, float b) => System.Math.Max(a, b);
        public static double Max(double a, double b) => System.Math.Max(a, b);
        public static int Min(int a, int b) => System.Math.Min(a, b);
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static double Min(double a, double b) => System.Math.Min(a, b);
        public static int Abs(int a) => System.Math.Abs(a);
        public static float Abs(float a) => System.Math.Abs(a);
        public static double Abs(double a) => System.Math.Abs(a);
        public static long Round(double a) => (long)System.Math.Floor(a + 0.5);
        public static int Round(float a) => (int)System.Math.Floor(a + 0.5f);
        public static double Sqrt(double a) => System.Math.Sqrt(a);
        public static double Pow(double a, double b) => System.Math.Pow(a, b);
        public static double Sin(double a) => System.Math.Sin(a);
        public static double Cos(double a) => System.Math.Cos(a);
        public static double ToRadians(double a) => a * System.Math.PI / 180.0;
        public const double Pi = System.Math.PI;
    }

    /// <summary>A Java thread: a .NET thread running the given runnable.</summary>
    public class Thread : Object, IRunnable
    {
        readonly System.Threading.Thread _thread;
        readonly IRunnable _runnable;
        readonly Action _action;
        public Thread() { _thread = new System.Threading.Thread(Run) { IsBackground = true }; }
        public Thread(IRunnable runnable) : this() { _runnable = runnable; }
        public Thread(Action action) : this() { _action = action; }
        public Thread(string threadName) : this() { _thread.Name = threadName; }
        public string Name { get => _thread.Name; set => _thread.Name = value; }
        public virtual void Run() { _runnable?.Run(); _action?.Invoke(); }
        public void Start() => _thread.Start();
        public void Join() => _thread.Join();
        public void Join(long millis) => _thread.Join((int)millis);
        public void Interrupt() => _thread.Interrupt();
        public bool IsAlive => _thread.IsAlive;
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
        public static Thread CurrentThread() => new Thread();
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        readonly System.Reflection.FieldInfo _f;
        internal Field(System.Reflection.FieldInfo f) { _f = f; }
        public bool Accessible { get; set; }
        public new string Name => _f.Name;
        public Java.Lang.Object Get(Java.Lang.Object obj) { var v = _f.GetValue(obj); return v as Java.Lang.Object ?? (v == null ? null : new JavaObjectWrapper(v)); }
        public void Set(Java.Lang.Object obj, Java.Lang.Object value) => _f.SetValue(obj, value is JavaObjectWrapper w ? w.Value : value);
        public int GetInt(Java.Lang.Object obj) => Convert.ToInt32(_f.GetValue(obj));
        public void SetInt(Java.Lang.Object obj, int value) => _f.SetValue(obj, value);
    }

    public interface IAnnotatedElement { }
    public interface IType { }
}

namespace Java.IO
{
    public interface ISerializable { }
    public interface ICloseable { void Close(); }

    public class File : Java.Lang.Object, ISerializable
    {
        readonly string _path;
        public File(string pathname) { _path = pathname; }
        public File(string parent, string child) { _path = System.IO.Path.Combine(parent ?? "", child); }
        public File(File parent, string child) { _path = System.IO.Path.Combine(parent?.AbsolutePath ?? "", child); }
        public string AbsolutePath => System.IO.Path.GetFullPath(_path);
        public string Path => _path;
        public string Name => System.IO.Path.GetFileName(_path);
        public string Parent => System.IO.Path.GetDirectoryName(_path);
        public File ParentFile => Parent == null ? null : new File(Parent);
        public bool Exists() => System.IO.File.Exists(_path) || System.IO.Directory.Exists(_path);
        public bool IsDirectory => System.IO.Directory.Exists(_path);
        public long Length() => System.IO.File.Exists(_path) ? new System.IO.FileInfo(_path).Length : 0;
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(_path); return true; }
        public bool Delete() { if (System.IO.File.Exists(_path)) { System.IO.File.Delete(_path); return true; } return false; }
        public bool CreateNewFile() { if (Exists()) return false; System.IO.File.WriteAllBytes(_path, new byte[0]); return true; }
        public File[] ListFiles() => IsDirectory ? System.IO.Directory.GetFileSystemEntries(_path).Select(p => new File(p)).ToArray() : null;
        public Java.Net.URI ToURI() => new Java.Net.URI(new Uri(AbsolutePath).AbsoluteUri);
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            var dir = directory?.AbsolutePath ?? System.IO.Path.GetTempPath();
            System.IO.Directory.CreateDirectory(dir);
            var path = System.IO.Path.Combine(dir, prefix + Guid.NewGuid().ToString("N") + (suffix ?? ".tmp"));
            System.IO.File.WriteAllBytes(path, new byte[0]);
            return new File(path);
        }
        public override string ToString() => _path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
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

    public interface IList : ICollection, IEnumerable { }

    /// <summary>A Java list as a .NET list.</summary>
    public class ArrayList : Java.Lang.Object, System.Collections.IList
    {
        readonly List<object> _items = new List<object>();
        public ArrayList() { }
        public ArrayList(IEnumerable items) { foreach (var i in items) _items.Add(i); }
        public object this[int index] { get => _items[index]; set => _items[index] = value; }
        public bool IsFixedSize => false;
        public bool IsReadOnly => false;
        public int Count => _items.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => _items;
        public int Add(object value) { _items.Add(value); return _items.Count - 1; }
        public void Clear() => _items.Clear();
        public bool Contains(object value) => _items.Contains(value);
        public void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
        public int IndexOf(object value) => _items.IndexOf(value);
        public void Insert(int index, object value) => _items.Insert(index, value);
        public void Remove(object value) => _items.Remove(value);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public int Size() => _items.Count;
        public Java.Lang.Object Get(int index) => _items[index] as Java.Lang.Object;
    }

    public static class Arrays
    {
        public static IList<T> AsList<T>(params T[] items) => new List<T>(items);
        public static System.Collections.IList AsList(params Java.Lang.Object[] items) => new ArrayList(items);
    }

    public static class Collections
    {
        public static Java.Lang.Object Max(ICollection coll) => coll.Cast<Java.Lang.Object>().OrderBy(x => x, Comparer<Java.Lang.Object>.Create((a, b) => a is Java.Lang.IComparable c ? c.CompareTo(b) : 0)).LastOrDefault();
        public static Java.Lang.Object Max(ICollection coll, IComparator comparator) => coll.Cast<Java.Lang.Object>().OrderBy(x => x, Comparer<Java.Lang.Object>.Create(comparator.Compare)).LastOrDefault();
        public static T Max<T>(ICollection<T> coll) => coll.Max();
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
        public static Locale Us => new Locale("en", "US");
        public string Language => _culture.TwoLetterISOLanguageName;
        public string Country => _culture.Name.Contains('-') ? _culture.Name.Split('-')[1] : "";
        public string DisplayLanguage => _culture.DisplayName;
        public static void SetDefault(Locale locale) { Default = locale; }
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
        public void Acquire() => _semaphore.Wait();
        public bool TryAcquire() => _semaphore.Wait(0);
        public bool TryAcquire(long timeout, TimeUnit unit) => _semaphore.Wait(unit.ToTimeSpan(timeout));
        public void Release() => _semaphore.Release();
    }
}

namespace Org.Xml.Sax
{
    public interface IXMLReader { }
}
