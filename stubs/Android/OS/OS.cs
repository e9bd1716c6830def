// Stands in for Mono.Android's Android.OS: Bundle (a dictionary), Looper/Handler (one main thread: a queue that the
// host loop drives, see Android.AndroidHost.RunUntilIdle / RunMainLoop), Build, Parcel, Process, Environment.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// Parcel and Bundle keep written values as in-memory objects rather than bytes. Looper keeps
    /// one queue of timed actions that the host drains by calling RunDue, waiting on WaitForWork
    /// between passes. Handler, HandlerThread, AsyncTask and LooperSynchronizationContext all post
    /// into such a queue, while Build, Process and Environment give fixed host values.
    /// </summary>
    public interface IParcelable
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }

    public interface IParcelableCreator
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    [Flags] public enum ParcelableWriteFlags { None = 0, ReturnValue = 1 }

    /// <summary>A parcel: values written in order and read back in the same order.</summary>
    public sealed class Parcel : Java.Lang.Object
    {
        readonly List<object> _values = new List<object>();
        int _read;
        object Next() => _read < _values.Count ? _values[_read++] : null;
        public void WriteInt(int val) => _values.Add(val);
        public int ReadInt() => Next() is int i ? i : 0;
        public void WriteString(string val) => _values.Add(val);
        public void WriteIntArray(int[] val) => _values.Add(val?.ToArray());
        /// <summary>
        /// A length mismatch copies the shorter count, unlike Android, which throws a
        /// RuntimeException for bad array lengths.
        /// </summary>
        public void ReadIntArray(int[] val) { if (Next() is int[] a) Array.Copy(a, val, Math.Min(a.Length, val.Length)); }
        public void WriteFloatArray(float[] val) => _values.Add(val?.ToArray());
        public void ReadFloatArray(float[] val) { if (Next() is float[] a) Array.Copy(a, val, Math.Min(a.Length, val.Length)); }
        public void WriteBooleanArray(bool[] val) => _values.Add(val?.ToArray());
        public void ReadBooleanArray(bool[] val) { if (Next() is bool[] a) Array.Copy(a, val, Math.Min(a.Length, val.Length)); }
        public void WriteStringArray(string[] val) => _values.Add(val?.ToArray());
        public void ReadStringArray(string[] val) { if (Next() is string[] a) Array.Copy(a, val, Math.Min(a.Length, val.Length)); }
        /// <summary>
        /// Stores the object itself and ignores flags, unlike Android, which writes the class name
        /// and calls the object's WriteToParcel.
        /// </summary>
        public void WriteParcelable(IParcelable p, ParcelableWriteFlags flags) => _values.Add(p);
    }

    /// <summary>A key/value bag, as Android's Bundle.</summary>
    public class BaseBundle : Java.Lang.Object
    {
        protected readonly Dictionary<string, object> Map = new Dictionary<string, object>();
        public bool IsEmpty => Map.Count == 0;
        public int Size() => Map.Count;
        public bool ContainsKey(string key) => key != null && Map.ContainsKey(key);
        public ICollection<string> KeySet() => Map.Keys.ToList();
        public void Remove(string key) { if (key != null) Map.Remove(key); }
        public Java.Lang.Object Get(string key) => Map.TryGetValue(key, out var v) ? ToJava(v) : null;
        internal object GetRaw(string key) => key != null && Map.TryGetValue(key, out var v) ? v : null;
        public void PutString(string key, string value) => Map[key] = value;
        public string GetString(string key) => GetRaw(key) as string;
        public string GetString(string key, string defaultValue) => GetRaw(key) as string ?? defaultValue;
        public void PutInt(string key, int value) => Map[key] = value;
        public int GetInt(string key) => GetRaw(key) is int i ? i : 0;
        public void PutBoolean(string key, bool value) => Map[key] = value;
        public bool GetBoolean(string key) => GetRaw(key) is bool b && b;
        public bool GetBoolean(string key, bool defaultValue) => GetRaw(key) is bool b ? b : defaultValue;

        static Java.Lang.Object ToJava(object v) => v switch
        {
            null => null,
            Java.Lang.Object o => o,
            string s => new Java.Lang.String(s),
            int i => new Java.Lang.Integer(i),
            long l => new Java.Lang.Long(l),
            bool b => new Java.Lang.Boolean(b),
            float f => new Java.Lang.Float(f),
            double d => new Java.Lang.Double(d),
            _ => new Java.Lang.JavaObjectWrapper(v),
        };
    }

    public sealed class Bundle : BaseBundle, IParcelable
    {
        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }
        public void PutAll(Bundle b) { foreach (var kv in b.Map) Map[kv.Key] = kv.Value; }
        public void PutBundle(string key, Bundle value) => Map[key] = value;
        public Bundle GetBundle(string key) => GetRaw(key) as Bundle;
        public void PutParcelable(string key, IParcelable value) => Map[key] = value;
        public void PutParcelableArray(string key, IParcelable[] value) => Map[key] = value;
        public void PutParcelableArrayList(string key, IList<IParcelable> value) => Map[key] = value;
        public System.Collections.IList GetParcelableArrayList(string key) => (GetRaw(key) as System.Collections.IEnumerable)?.Cast<object>().ToList();
        public int DescribeContents() => 0;
        /// <summary>
        /// Puts the bundle reference into the parcel, unlike Android, which flattens its entries
        /// into bytes.
        /// </summary>
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteParcelable(this, flags);
        public override string ToString() => "Bundle[" + string.Join(", ", Map.Select(kv => kv.Key + "=" + kv.Value)) + "]";
    }

    /// <summary>
    /// A message loop. The main looper is a queue that the host drives on its main thread
    /// (AndroidHost.RunUntilIdle / RunMainLoop); other loopers (HandlerThread) run on their own thread.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        sealed class Item { public long Due; public long Seq; public Action Action; public object Token; }

        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static Looper _main;
        [ThreadStatic] static Looper _current;
        readonly List<Item> _queue = new List<Item>();
        readonly AutoResetEvent _signal = new AutoResetEvent(false);
        long _seq;
        bool _quit;

        Looper(Thread thread) { Thread = thread; }

        public Thread Thread { get; private set; }
        internal static long Now => Clock.ElapsedMilliseconds;

        /// <summary>The main looper; created on first use, bound to the thread that first runs it (see AndroidHost).</summary>
        public static Looper MainLooper
        {
            get
            {
                if (_main == null) Interlocked.CompareExchange(ref _main, new Looper(null), null);
                return _main;
            }
        }

        public static Looper MyLooper()
        {
            if (_current != null) return _current;
            var main = MainLooper;
            return main.Thread == System.Threading.Thread.CurrentThread ? main : null;
        }

        public static void PrepareMainLooper()
        {
            MainLooper.Thread = System.Threading.Thread.CurrentThread;
            _current = _main;
            MainLooper.InstallSynchronizationContext();
        }

        /// <summary>True when the calling thread is the main (UI) thread.</summary>
        public static bool IsMainThread => MainLooper.Thread == null || MainLooper.Thread == System.Threading.Thread.CurrentThread;

        public bool IsCurrentThread => Thread == System.Threading.Thread.CurrentThread;

        internal void InstallSynchronizationContext()
        {
            if (!(SynchronizationContext.Current is LooperSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
        }

        internal void Enqueue(Action action, long delayMillis, object token = null)
        {
            lock (_queue)
            {
                _queue.Add(new Item { Due = Now + Math.Max(0, delayMillis), Seq = _seq++, Action = action, Token = token });
            }
            _signal.Set();
        }

        internal void RemoveAll(object token, Action action = null)
        {
            lock (_queue) _queue.RemoveAll(i => (token == null || i.Token == token) && (action == null || i.Action == action));
        }

        /// <summary>Milliseconds until the next queued item is due (0 when one is due; -1 when the queue is empty).</summary>
        public long NextDueIn
        {
            get
            {
                lock (_queue)
                {
                    if (_queue.Count == 0) return -1;
                    return Math.Max(0, _queue.Min(i => i.Due) - Now);
                }
            }
        }

        /// <summary>Runs the queued items that are due now, in order; returns how many ran.</summary>
        public int RunDue()
        {
            // the main thread is the thread that drives the main looper
            if (this == _main && Thread != System.Threading.Thread.CurrentThread) { Thread = System.Threading.Thread.CurrentThread; _current = this; }
            var previousContext = SynchronizationContext.Current;
            _syncContext ??= new LooperSynchronizationContext(this);
            SynchronizationContext.SetSynchronizationContext(_syncContext);
            try { return RunDueItems(); }
            finally { SynchronizationContext.SetSynchronizationContext(previousContext); }
        }

        LooperSynchronizationContext _syncContext;

        int RunDueItems()
        {
            int ran = 0;
            while (true)
            {
                Item next;
                lock (_queue)
                {
                    var now = Now;
                    next = _queue.Where(i => i.Due <= now).OrderBy(i => i.Due).ThenBy(i => i.Seq).FirstOrDefault();
                    if (next == null) return ran;
                    _queue.Remove(next);
                }
                ran++;
                try { next.Action(); }
                catch (Exception e)
                {
                    // An exception that no UnhandledExceptionRaiser marks handled is logged and
                    // rethrown out of RunDue, and the remaining due items stay queued for the next
                    // call.
                    if (!Android.Runtime.AndroidEnvironment.Raise(e)) { Android.Util.Log.Error("Looper", e.ToString()); throw; }
                }
            }
        }

        internal bool WaitForWork(int millis) => _signal.WaitOne(millis);

        internal void RunLoop(CancellationToken token)
        {
            _quit = false;
            while (!_quit && !token.IsCancellationRequested)
            {
                RunDue();
                var next = NextDueIn;
                WaitForWork(next < 0 ? 50 : (int)Math.Min(next, 50));
            }
        }

        public void QuitSafely() { Enqueue(() => _quit = true, 0); }

        /// <summary>After the app ends no thread is the main thread any more (work then runs where it is posted from).</summary>
        internal static void ReleaseMainLooper() { if (_main != null) _main.Thread = null; _current = null; }

        internal static Looper NewForCurrentThread() { var l = new Looper(System.Threading.Thread.CurrentThread); _current = l; return l; }
    }

    /// <summary>Sends await continuations of the main thread back to the main looper.</summary>
    public sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper _looper;
        public LooperSynchronizationContext(Looper looper) { _looper = looper; }
        public override void Post(SendOrPostCallback d, object state) => _looper.Enqueue(() => d(state), 0);
        public override void Send(SendOrPostCallback d, object state)
        {
            if (_looper.IsCurrentThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            _looper.Enqueue(() => { try { d(state); } finally { done.Set(); } }, 0);
            done.Wait();
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// Falls back to the main looper on a thread without a looper, unlike Android, which throws
        /// a RuntimeException asking for Looper.prepare().
        /// </summary>
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { Looper = looper ?? Looper.MainLooper; }

        public Looper Looper { get; }

        /// <summary>
        /// Always returns true, unlike Android, which returns false once the looper is quitting.
        /// </summary>
        public bool Post(Action action) { Looper.Enqueue(action, 0, this); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.Enqueue(action, delayMillis, this); return true; }
    }

    public sealed class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public Java.Lang.Object Obj { get; set; }
        public Handler Target { get; set; }
        public Bundle Data { get; set; }
    }

    /// <summary>A thread with its own looper.</summary>
    public class HandlerThread : Java.Lang.Thread
    {
        readonly ManualResetEventSlim _ready = new ManualResetEventSlim();
        Looper _looper;
        public HandlerThread(string name) : base(name) { }
        public Looper Looper { get { _ready.Wait(); return _looper; } }
        public override void Run()
        {
            _looper = Looper.NewForCurrentThread();
            _ready.Set();
            _looper.RunLoop(CancellationToken.None);
        }
        public bool QuitSafely() { Looper.QuitSafely(); return true; }
    }

    /// <summary>Runs RunInBackground on a worker thread, then OnPostExecute on the main looper.</summary>
    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        protected abstract TResult RunInBackground(params TParams[] @params);
        protected virtual void OnPostExecute(TResult result) { }

        /// <summary>Runs RunInBackground on a pool thread, then OnPostExecute (or the failure) on the main looper.</summary>
        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            // The same task can be executed again, unlike Android, which throws
            // IllegalStateException; the work runs on the .NET thread pool, and a failure is
            // rethrown on the main looper.
            var main = new Handler(Looper.MainLooper);
            System.Threading.Tasks.Task.Run(() =>
            {
                try { var result = RunInBackground(@params); main.Post(() => OnPostExecute(result)); }
                catch (Exception e) { main.Post(() => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e)); }
            });
            return this;
        }
    }

    public static class Build
    {
        /// <summary>
        /// Fixed values, unlike Android, which reports the device it runs on; SdkInt is always
        /// Tiramisu (33).
        /// </summary>
        public static string Device => "generic";
        public static string Model => "MeltaVo host";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
        }
    }

    public enum BuildVersionCodes
    {
        Base = 1, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;
        public static void KillProcess(int pid) { Android.Util.Log.Warn("Process", "KillProcess(" + pid + ") ignored by the host stand-in"); }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(AndroidHost.DataDirectory, "external"));
    }

    public class Vibrator : Java.Lang.Object
    {
    }
}

namespace Java.Lang
{
    public class ClassLoader : Object { }
}
