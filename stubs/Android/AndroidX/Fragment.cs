// Stands in for AndroidX.Core.App/AndroidX.Activity (ComponentActivity, OnBackPressedDispatcher), AndroidX.Fragment
// (Fragment, DialogFragment, FragmentActivity, FragmentManager and transactions with a back stack, the pager adapters)
// and AndroidX.AppCompat.App (AppCompatActivity, AlertDialog): fragments are attached into their containers by id and
// follow their host's lifecycle (OnAttach, OnCreate, OnCreateView, OnViewCreated, OnStart, OnResume and back down).
using System;
using Android;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Lifecycle;

namespace AndroidX.Lifecycle
{
    public interface ILifecycleOwner { AndroidX.Lifecycle.Lifecycle Lifecycle { get; } }

    public class Lifecycle : Java.Lang.Object
    {
        public enum State { Destroyed, Initialized, Created, Started, Resumed }
        public State CurrentState { get; internal set; } = State.Initialized;
    }
}

namespace AndroidX.Core.App
{
    public class ComponentActivity : global::Android.App.Activity, ILifecycleOwner
    {
        public ComponentActivity() { }
        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual AndroidX.Lifecycle.Lifecycle Lifecycle { get; } = new AndroidX.Lifecycle.Lifecycle();
    }

    public static class ActivityCompat
    {
        /// <summary>
        /// This stub always returns false, whereas ActivityCompat asks the system, which can return
        /// true after the user has denied the permission once.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(global::Android.App.Activity activity, string permission) => false;
    }
}

namespace AndroidX.Activity
{
    public abstract class OnBackPressedCallback : Java.Lang.Object
    {
        internal OnBackPressedDispatcher Owner;
        protected OnBackPressedCallback(bool enabled) { Enabled = enabled; }
        public bool Enabled { get; set; }
        public abstract void HandleOnBackPressed();
    }

    public sealed class OnBackPressedDispatcher : Java.Lang.Object
    {
        readonly List<OnBackPressedCallback> _callbacks = new List<OnBackPressedCallback>();
        readonly Action _fallback;
        public OnBackPressedDispatcher() { }
        public OnBackPressedDispatcher(Action fallbackOnBackPressed) { _fallback = fallbackOnBackPressed; }
        public void AddCallback(OnBackPressedCallback onBackPressedCallback) { onBackPressedCallback.Owner = this; _callbacks.Add(onBackPressedCallback); }
        /// <summary>The back key: the last enabled callback handles it, else the activity's default (pop fragments / finish).</summary>
        public void OnBackPressed()
        {
            var cb = _callbacks.LastOrDefault(c => c.Enabled);
            if (cb != null) cb.HandleOnBackPressed(); else _fallback?.Invoke();
        }
    }

    public class ComponentActivity : AndroidX.Core.App.ComponentActivity
    {
        OnBackPressedDispatcher _dispatcher;
        public ComponentActivity() { }
        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public OnBackPressedDispatcher OnBackPressedDispatcher => _dispatcher ??= new OnBackPressedDispatcher(DefaultBack);
        internal virtual void DefaultBack() => Finish();
        public override void OnBackPressed() => OnBackPressedDispatcher.OnBackPressed();
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        /// <summary>Lets layouts hold &lt;fragment android:name="..."/&gt;: a frame with the element's id, the fragment added into it.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterFragmentTag() => LayoutInflater.FragmentTagHandler = (ctx, parent, attrs) =>
        {
            var c = ctx;
            while (c is ContextWrapper w && !(c is FragmentActivity) && w.BaseContext != null) c = w.BaseContext;
            if (!(c is FragmentActivity activity)) return null;
            var name = attrs.Android("name") ?? attrs.Find("class");
            if (name == null) return null;
            // The fragment's view ends up inside a new FrameLayout that carries the element's id
            // and attributes, whereas AndroidX hands back the fragment's own view with that id set
            // on it.
            var frame = new Android.Widget.FrameLayout(ctx, attrs);
            if (frame.Id == View.NoId) frame.Id = View.GenerateViewId();
            var fm = activity.SupportFragmentManager;
            var fragment = fm.FindFragmentById(frame.Id) ?? fm.FragmentFactory.Instantiate(null, name);
            fragment.IsInLayout = true;
            // as on a device, the layout's fragment is in the manager once the layout is inflated
            fm.BeginTransaction().Add(frame.Id, fragment, attrs.Android("tag")).CommitNow();
            if (fragment.View != null && fragment.View.Parent == null) frame.AddView(fragment.View);
            return frame;
        };

        FragmentManager _fm;
        static FragmentActivity() => RegisterFragmentTag();
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public FragmentManager SupportFragmentManager => _fm ??= new FragmentManager(this, null);
        internal override void HostStateChanged() => SupportFragmentManager.HostStateChanged();
        internal override void DefaultBack()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStackImmediate();
            else Finish();
        }
        public virtual void OnAttachFragment(Fragment fragment) { }
    }

    public class Fragment : Java.Lang.Object, ILifecycleOwner, Android.Content.IComponentCallbacks
    {
        internal enum FState { Initializing = 0, Attached = 1, Created = 2, ViewCreated = 3, Started = 5, Resumed = 7 }
        internal FState FragmentState;
        internal FragmentManager Manager;
        FragmentManager _child;
        View _view;

        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal int ContentLayoutId;
        public AndroidX.Lifecycle.Lifecycle Lifecycle { get; } = new AndroidX.Lifecycle.Lifecycle();
        public FragmentActivity Activity => Manager?.HostActivity;
        public Context Context => Activity;
        /// <summary>
        /// An unattached fragment falls back to the application's or the system resources in this
        /// stub, unlike AndroidX, whose getResources goes through requireContext and throws
        /// IllegalStateException.
        /// </summary>
        public Android.Content.Res.Resources Resources => (Context ?? AndroidHost.Application)?.Resources ?? Android.Content.Res.Resources.System;
        public View View => _view;
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        internal int ContainerId;
        public FragmentManager ChildFragmentManager => _child ??= new FragmentManager(null, this);
        public bool IsAdded => Manager != null && !IsRemoving && FragmentState >= FState.Attached;
        public bool IsDetached { get; internal set; }
        public bool IsHidden { get; internal set; }
        public bool IsRemoving { get; internal set; }
        public bool IsInLayout { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && _view != null && _view.IsAttachedToWindow && _view.Visibility == ViewStates.Visible;
        public bool IsResumed => FragmentState == FState.Resumed;
        public bool IsMenuVisible { get; private set; } = true;
        public Java.Lang.Object Host => Activity;

        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");

        public static Fragment Instantiate(Context context, string fname) => Instantiate(context, fname, null);
        public static Fragment Instantiate(Context context, string fname, Bundle args)
        {
            var type = ManifestInfo.AllTypes().FirstOrDefault(t => typeof(Fragment).IsAssignableFrom(t) && (t.FullName == fname || t.AssemblyQualifiedName == fname))
                ?? Type.GetType(fname) ?? throw new InstantiationException("Unable to instantiate fragment " + fname + ": make sure class name exists");
            var f = (Fragment)AndroidHost.CreateInstance(type);
            if (args != null) f.Arguments = args;
            return f;
        }

        public class InstantiationException : Java.Lang.RuntimeException { public InstantiationException(string message) : base(message) { } }

        // ---- lifecycle ----
        public virtual void OnAttach(Context context) { }
        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnAttachFragment(Fragment childFragment) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
            ContentLayoutId != 0 ? inflater.Inflate(ContentLayoutId, container, false) : null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnLowMemory() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void SetMenuVisibility(bool menuVisible) => IsMenuVisible = menuVisible;
        /// <summary>
        /// This stub never shows a prompt: it posts a result that grants every requested
        /// permission. AndroidX routes the request through the system dialog, where the user may
        /// deny any of them.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            AndroidHost.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));

        internal void SetView(View v) => _view = v;
        internal FragmentManager ChildManagerOrNull => _child;
        public override string ToString() => GetType().Name + "{" + (Tag != null ? "tag=" + Tag + " " : "") + (ContainerId != 0 ? "id=0x" + ContainerId.ToString("x") : "") + "}";
    }

    /// <summary>Fragments of one host (an activity or a parent fragment), their transactions and back stack.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;
        readonly FragmentActivity _activity;
        readonly Fragment _parent;
        readonly List<Fragment> _added = new List<Fragment>();
        readonly List<BackStackRecord> _backStack = new List<BackStackRecord>();
        readonly List<IOnBackStackChangedListener> _listeners = new List<IOnBackStackChangedListener>();
        readonly List<(FragmentLifecycleCallbacks cb, bool recursive)> _lifecycleCallbacks = new List<(FragmentLifecycleCallbacks, bool)>();
        static int _nextRecordId;
        bool _executing;

        internal FragmentManager(FragmentActivity activity, Fragment parent) { _activity = activity; _parent = parent; }

        internal FragmentActivity HostActivity => _activity ?? _parent?.Activity;
        internal Fragment ParentFragment => _parent;
        public IList<Fragment> Fragments => _added.Where(f => !f.IsRemoving).ToList();
        public int BackStackEntryCount => _backStack.Count;
        public IBackStackEntry GetBackStackEntryAt(int index) => _backStack[index];
        public FragmentFactory FragmentFactory { get; set; } = new FragmentFactory();
        public event EventHandler BackStackChanged;

        public FragmentTransaction BeginTransaction() => new BackStackRecord(this);
        /// <summary>
        /// When no fragment of this manager matches, this stub also searches the child managers of
        /// added fragments, which the AndroidX lookup does not. FindFragmentByTag does the same.
        /// </summary>
        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.Id == id || id != 0 && AndroidHost.Resources.SameResource(f.ContainerId, id)) ?? _added.Select(f => f.ChildManagerOrNull?.FindFragmentById(id)).FirstOrDefault(f => f != null);
        public Fragment FindFragmentByTag(string tag) => tag == null ? null : _added.LastOrDefault(f => f.Tag == tag) ?? _added.Select(f => f.ChildManagerOrNull?.FindFragmentByTag(tag)).FirstOrDefault(f => f != null);
        readonly List<BackStackRecord> _pending = new List<BackStackRecord>();
        internal void Enqueue(BackStackRecord r) { _pending.Add(r); AndroidHost.Post(() => RunPending(r)); }
        void RunPending(BackStackRecord r) { if (_pending.Remove(r)) r.RunNow(); }

        public void PopBackStack() => AndroidHost.Post(() => PopBackStackImmediate());
        public void PopBackStack(string name, int flags) => AndroidHost.Post(() => PopBackStackImmediate(name, flags));
        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0) return false;
            var r = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            r.Reverse();
            NotifyBackStackChanged();
            return true;
        }
        public bool PopBackStackImmediate(string name, int flags)
        {
            if (_backStack.Count == 0) return false;
            int index = _backStack.Count - 1;
            if (name != null)
            {
                index = _backStack.FindLastIndex(r => r.Name == name);
                if (index < 0) return false;
                if ((flags & PopBackStackInclusive) == 0) index++;
            }
            else if ((flags & PopBackStackInclusive) != 0) index = 0;
            if (index >= _backStack.Count) return false;
            while (_backStack.Count > index)
            {
                var r = _backStack[_backStack.Count - 1];
                _backStack.RemoveAt(_backStack.Count - 1);
                r.Reverse();
            }
            NotifyBackStackChanged();
            return true;
        }

        void NotifyBackStackChanged()
        {
            foreach (var l in _listeners.ToList()) l.OnBackStackChanged();
            BackStackChanged?.Invoke(this, EventArgs.Empty);
        }

        internal int NextRecordId() => ++_nextRecordId;

        // ---- execution ----
        internal void Execute(BackStackRecord record)
        {
            if (_executing) { AndroidHost.Post(() => Execute(record)); return; }
            _executing = true;
            try
            {
                foreach (var op in record.Ops) Apply(op, record);
                if (record.AddToBackStackRequested) { _backStack.Add(record); NotifyBackStackChanged(); }
            }
            finally { _executing = false; }
        }

        void Apply(FragmentTransaction.Op op, BackStackRecord record)
        {
            var f = op.Fragment;
            switch (op.Cmd)
            {
                case FragmentTransaction.OpCmd.Add: AddFragment(f, op.ContainerId, op.Tag); break;
                case FragmentTransaction.OpCmd.Replace:
                    foreach (var old in _added.Where(x => x.ContainerId == op.ContainerId && x != f && !x.IsRemoving).ToList())
                    {
                        op.Removed.Add(old);
                        RemoveFragment(old);
                    }
                    AddFragment(f, op.ContainerId, op.Tag);
                    break;
                case FragmentTransaction.OpCmd.Remove: RemoveFragment(f); break;
                case FragmentTransaction.OpCmd.Hide: SetHidden(f, true); break;
                case FragmentTransaction.OpCmd.Show: SetHidden(f, false); break;
                case FragmentTransaction.OpCmd.Detach: f.IsDetached = true; MoveToState(f, Fragment.FState.Created); break;
                case FragmentTransaction.OpCmd.Attach: f.IsDetached = false; MoveToState(f, HostState); break;
            }
        }

        internal void ReverseOp(FragmentTransaction.Op op)
        {
            var f = op.Fragment;
            switch (op.Cmd)
            {
                case FragmentTransaction.OpCmd.Add: RemoveFragment(f); break;
                case FragmentTransaction.OpCmd.Replace:
                    RemoveFragment(f);
                    foreach (var old in op.Removed) AddFragment(old, old.ContainerId, old.Tag);
                    break;
                case FragmentTransaction.OpCmd.Remove: AddFragment(f, f.ContainerId, f.Tag); break;
                case FragmentTransaction.OpCmd.Hide: SetHidden(f, false); break;
                case FragmentTransaction.OpCmd.Show: SetHidden(f, true); break;
                case FragmentTransaction.OpCmd.Detach: f.IsDetached = false; MoveToState(f, HostState); break;
                case FragmentTransaction.OpCmd.Attach: f.IsDetached = true; MoveToState(f, Fragment.FState.Created); break;
            }
        }

        void AddFragment(Fragment f, int containerId, string tag)
        {
            if (f.Manager != null && f.Manager != this) throw new Java.Lang.IllegalStateException("Fragment already added to another FragmentManager: " + f);
            f.ContainerId = containerId;
            f.Id = containerId;
            if (tag != null) f.Tag = tag;
            f.Manager = this;
            f.IsRemoving = false;
            if (!_added.Contains(f)) _added.Add(f);
            MoveToState(f, HostState);
            if (AndroidHost.TraceScreens && f.View != null) AndroidHost.Trace("fragment: " + f.GetType().FullName);
        }

        void RemoveFragment(Fragment f)
        {
            f.IsRemoving = true;
            MoveToState(f, Fragment.FState.Initializing);
            _added.Remove(f);
            f.Manager = null;
        }

        void SetHidden(Fragment f, bool hidden)
        {
            if (f.IsHidden == hidden) return;
            f.IsHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }

        /// <summary>The state fragments of this manager should be in, following the host.</summary>
        internal Fragment.FState HostState
        {
            get
            {
                if (_parent != null)
                {
                    var s = _parent.FragmentState;
                    return s == Fragment.FState.Attached ? Fragment.FState.Initializing : s;
                }
                if (_activity == null) return Fragment.FState.Initializing;
                switch (_activity.State)
                {
                    case Android.App.Activity.ActivityState.Created: return Fragment.FState.ViewCreated;
                    case Android.App.Activity.ActivityState.Started: return Fragment.FState.Started;
                    case Android.App.Activity.ActivityState.Resumed: return Fragment.FState.Resumed;
                    case Android.App.Activity.ActivityState.Paused: return Fragment.FState.Started;
                    case Android.App.Activity.ActivityState.Stopped: return Fragment.FState.ViewCreated;
                    case Android.App.Activity.ActivityState.Destroyed: return Fragment.FState.Initializing;
                    default: return Fragment.FState.Initializing;
                }
            }
        }

        internal void HostStateChanged()
        {
            var target = HostState;
            foreach (var f in _added.ToList()) MoveToState(f, f.IsDetached && target > Fragment.FState.Created ? Fragment.FState.Created : target);
        }

        void Callbacks(Action<FragmentLifecycleCallbacks> call)
        {
            foreach (var c in _lifecycleCallbacks.ToList()) call(c.cb);
            for (var p = _parent; p?.Manager != null; p = p.Manager.ParentFragment)
                foreach (var c in p.Manager._lifecycleCallbacks.Where(x => x.recursive).ToList()) call(c.cb);
        }

        ViewGroup FindContainer(int containerId)
        {
            if (containerId == 0) return null;
            View found = _parent != null ? _parent.View?.FindViewById(containerId) : _activity?.FindViewById(containerId);
            if (found == null && _parent != null) found = _parent.Activity?.FindViewById(containerId);
            if (found != null && !(found is ViewGroup)) throw new Java.Lang.IllegalArgumentException("Container " + found + " for fragment is not a ViewGroup");
            if (found == null) Log.Warn("FragmentManager", "No view found for id 0x" + containerId.ToString("x") + " (" + AndroidHost.Resources.GetEntryName(containerId) + ") for fragment: its view stays detached");
            return (ViewGroup)found;
        }

        internal void MoveToState(Fragment f, Fragment.FState target)
        {
            var host = HostActivity;
            if (f.FragmentState < target)
            {
                if (host == null) return;
                if (f.FragmentState < Fragment.FState.Attached)
                {
                    Callbacks(c => c.OnFragmentPreAttached(this, f, host));
                    f.OnAttach((Context)host);
                    f.OnAttach((Android.App.Activity)host);
                    f.FragmentState = Fragment.FState.Attached;
                    if (_parent != null) _parent.OnAttachFragment(f); else host.OnAttachFragment(f);
                    Callbacks(c => c.OnFragmentAttached(this, f, host));
                }
                if (target >= Fragment.FState.Created && f.FragmentState < Fragment.FState.Created)
                {
                    Callbacks(c => c.OnFragmentPreCreated(this, f, null));
                    // Every lifecycle call in this stub passes null as savedInstanceState,
                    // including OnCreate, OnCreateView, OnViewCreated, OnActivityCreated and
                    // OnViewStateRestored. AndroidX passes the state saved before recreation.
                    f.OnCreate(null);
                    f.FragmentState = Fragment.FState.Created;
                    f.Lifecycle.CurrentState = AndroidX.Lifecycle.Lifecycle.State.Created;
                    f.ChildManagerOrNull?.HostStateChanged();
                    Callbacks(c => c.OnFragmentCreated(this, f, null));
                }
                if (target >= Fragment.FState.ViewCreated && f.FragmentState < Fragment.FState.ViewCreated && !f.IsDetached)
                {
                    var container = FindContainer(f.ContainerId);
                    var inflater = LayoutInflater.From(host);
                    var view = f.OnCreateView(inflater, container, null);
                    f.SetView(view);
                    if (view != null)
                    {
                        if (container != null && view.Parent == null) container.AddView(view);
                        if (f.IsHidden) view.Visibility = ViewStates.Gone;
                        f.OnViewCreated(view, null);
                        Callbacks(c => c.OnFragmentViewCreated(this, f, view, null));
                    }
                    f.FragmentState = Fragment.FState.ViewCreated;
                    f.OnActivityCreated(null);
                    f.OnViewStateRestored(null);
                    Callbacks(c => c.OnFragmentActivityCreated(this, f, null));
                    f.ChildManagerOrNull?.HostStateChanged();
                    (f as DialogFragment)?.SetupDialog(view);
                }
                if (target >= Fragment.FState.Started && f.FragmentState < Fragment.FState.Started && f.FragmentState >= Fragment.FState.ViewCreated)
                {
                    f.OnStart();
                    f.FragmentState = Fragment.FState.Started;
                    f.Lifecycle.CurrentState = AndroidX.Lifecycle.Lifecycle.State.Started;
                    (f as DialogFragment)?.ShowDialog();
                    f.ChildManagerOrNull?.HostStateChanged();
                    Callbacks(c => c.OnFragmentStarted(this, f));
                }
                if (target >= Fragment.FState.Resumed && f.FragmentState < Fragment.FState.Resumed && f.FragmentState >= Fragment.FState.Started)
                {
                    f.OnResume();
                    f.FragmentState = Fragment.FState.Resumed;
                    f.Lifecycle.CurrentState = AndroidX.Lifecycle.Lifecycle.State.Resumed;
                    f.ChildManagerOrNull?.HostStateChanged();
                    Callbacks(c => c.OnFragmentResumed(this, f));
                }
            }
            else if (f.FragmentState > target)
            {
                if (f.FragmentState == Fragment.FState.Resumed && target < Fragment.FState.Resumed)
                {
                    f.FragmentState = Fragment.FState.Started;
                    f.ChildManagerOrNull?.HostStateChanged();
                    f.OnPause();
                    Callbacks(c => c.OnFragmentPaused(this, f));
                }
                if (f.FragmentState == Fragment.FState.Started && target < Fragment.FState.Started)
                {
                    f.FragmentState = Fragment.FState.ViewCreated;
                    f.ChildManagerOrNull?.HostStateChanged();
                    (f as DialogFragment)?.HideDialog();
                    f.OnStop();
                    Callbacks(c => c.OnFragmentStopped(this, f));
                }
                if (f.FragmentState == Fragment.FState.ViewCreated && target < Fragment.FState.ViewCreated)
                {
                    // The bundle filled here is dropped straight away, so nothing saved in it ever
                    // comes back to the fragment. AndroidX keeps this state and restores it when
                    // the fragment is recreated.
                    f.OnSaveInstanceState(new Bundle());
                    f.FragmentState = Fragment.FState.Created;
                    f.ChildManagerOrNull?.HostStateChanged();
                    f.OnDestroyView();
                    Callbacks(c => c.OnFragmentViewDestroyed(this, f));
                    var v = f.View;
                    if (v?.Parent is ViewGroup g) g.RemoveView(v);
                    f.SetView(null);
                }
                if (f.FragmentState == Fragment.FState.Created && target < Fragment.FState.Created)
                {
                    f.FragmentState = Fragment.FState.Attached;
                    f.ChildManagerOrNull?.HostStateChanged();
                    f.OnDestroy();
                    f.Lifecycle.CurrentState = AndroidX.Lifecycle.Lifecycle.State.Destroyed;
                    Callbacks(c => c.OnFragmentDestroyed(this, f));
                }
                if (f.FragmentState == Fragment.FState.Attached && target < Fragment.FState.Attached)
                {
                    f.FragmentState = Fragment.FState.Initializing;
                    f.OnDetach();
                    Callbacks(c => c.OnFragmentDetached(this, f));
                }
            }
        }

        public interface IOnBackStackChangedListener { void OnBackStackChanged(); }
        public interface IBackStackEntry { int Id { get; } string Name { get; } }

        public abstract class FragmentLifecycleCallbacks : Java.Lang.Object
        {
            public virtual void OnFragmentPreAttached(FragmentManager fm, Fragment f, Context context) { }
            public virtual void OnFragmentAttached(FragmentManager fm, Fragment f, Context context) { }
            public virtual void OnFragmentPreCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState) { }
            public virtual void OnFragmentCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState) { }
            public virtual void OnFragmentActivityCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState) { }
            public virtual void OnFragmentViewCreated(FragmentManager fm, Fragment f, View v, Bundle savedInstanceState) { }
            public virtual void OnFragmentStarted(FragmentManager fm, Fragment f) { }
            public virtual void OnFragmentResumed(FragmentManager fm, Fragment f) { }
            public virtual void OnFragmentPaused(FragmentManager fm, Fragment f) { }
            public virtual void OnFragmentStopped(FragmentManager fm, Fragment f) { }
            public virtual void OnFragmentViewDestroyed(FragmentManager fm, Fragment f) { }
            public virtual void OnFragmentDestroyed(FragmentManager fm, Fragment f) { }
            public virtual void OnFragmentDetached(FragmentManager fm, Fragment f) { }
        }
    }

    public class FragmentFactory : Java.Lang.Object
    {
        public virtual Fragment Instantiate(Java.Lang.ClassLoader classLoader, string className) => Fragment.Instantiate(null, className);
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        internal enum OpCmd { Add, Replace, Remove, Hide, Show, Detach, Attach }
        internal sealed class Op { public OpCmd Cmd; public Fragment Fragment; public int ContainerId; public string Tag; public readonly List<Fragment> Removed = new List<Fragment>(); }
        internal readonly List<Op> Ops = new List<Op>();
        internal bool AddToBackStackRequested;
        internal string Name;
        protected bool Committed;

        FragmentTransaction Push(OpCmd cmd, Fragment f, int containerId = 0, string tag = null)
        {
            if (f == null) throw new Java.Lang.IllegalArgumentException("Cannot " + cmd + " a null fragment");
            Ops.Add(new Op { Cmd = cmd, Fragment = f, ContainerId = containerId, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Push(OpCmd.Add, fragment, 0, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Push(OpCmd.Add, fragment, containerViewId);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Push(OpCmd.Add, fragment, containerViewId, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Push(OpCmd.Replace, fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => Push(OpCmd.Remove, fragment);
        public FragmentTransaction Detach(Fragment fragment) => Push(OpCmd.Detach, fragment);
        public FragmentTransaction Attach(Fragment fragment) => Push(OpCmd.Attach, fragment);
        public FragmentTransaction AddToBackStack(string name) { AddToBackStackRequested = true; Name = name; return this; }
        internal readonly List<Action> _onCommit = new List<Action>();

        public abstract int Commit();
        public abstract int CommitAllowingStateLoss();
        public abstract void CommitNow();
        public abstract void CommitNowAllowingStateLoss();
    }

    public sealed class BackStackRecord : FragmentTransaction, FragmentManager.IBackStackEntry
    {
        readonly FragmentManager _manager;
        internal BackStackRecord(FragmentManager manager) { _manager = manager; }
        public int Id { get; private set; } = -1;
        string FragmentManager.IBackStackEntry.Name => Name;
        public new string Name => base.Name;

        int Schedule(bool now)
        {
            if (Committed) throw new Java.Lang.IllegalStateException("commit already called");
            Committed = true;
            if (AddToBackStackRequested) Id = _manager.NextRecordId();
            if (now) RunNow(); else _manager.Enqueue(this);
            return Id;
        }

        public override int Commit() => Schedule(false);
        public override int CommitAllowingStateLoss() => Schedule(false);
        public override void CommitNow() => Schedule(true);
        public override void CommitNowAllowingStateLoss() => Schedule(true);
        internal void RunNow() { _manager.Execute(this); foreach (var a in _onCommit) a(); }
        internal void Reverse() { for (int i = Ops.Count - 1; i >= 0; i--) _manager.ReverseOp(Ops[i]); }
        public override string ToString() => "BackStackEntry{#" + Id + (Name != null ? " " + Name : "") + "}";
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        Dialog _dialog;
        bool _dismissed;

        public DialogFragment() { }

        public Dialog Dialog => _dialog;
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        public int Theme { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(RequireContext(), Theme);
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { if (!_dismissed) DismissInternal(); }

        public void Show(FragmentManager manager, string tag) { _dismissed = false; manager.BeginTransaction().Add(this, tag).Commit(); }
        public virtual void Dismiss() => DismissInternal();
        public virtual void DismissAllowingStateLoss() => DismissInternal();
        void DismissInternal()
        {
            if (_dismissed) return;
            _dismissed = true;
            _dialog?.Dismiss();
            if (Manager != null) Manager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }

        internal void SetupDialog(View view)
        {
            if (!ShowsDialog) return;
            _dialog = OnCreateDialog(null);
            if (_dialog == null) return;
            _dialog.SetCancelable(Cancelable);
            if (view != null) { if (view.Parent is ViewGroup g) g.RemoveView(view); _dialog.SetContentView(view); }
            _dialog.SetOnCancelListener(this);
            _dialog.SetOnDismissListener(this);
        }
        internal void ShowDialog() { if (_dialog != null && !_dismissed) _dialog.Show(); }
        internal void HideDialog() => _dialog?.Hide();
    }

    public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        readonly FragmentManager _fm;
        FragmentTransaction _cur;
        Fragment _primary;

        protected FragmentPagerAdapter(FragmentManager fm) { _fm = fm; }
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        public override void StartUpdate(ViewGroup container) { if (container.Id == View.NoId) container.Id = View.GenerateViewId(); }
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (container.Id == View.NoId) container.Id = View.GenerateViewId();
            _cur ??= _fm.BeginTransaction();
            var name = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var fragment = _fm.FindFragmentByTag(name);
            if (fragment != null) _cur.Attach(fragment);
            else { fragment = GetItem(position); _cur.Add(container.Id, fragment, name); }
            if (fragment != _primary) fragment.SetMenuVisibility(false);
            return fragment;
        }
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            _cur ??= _fm.BeginTransaction();
            _cur.Detach((Fragment)@object);
            if (@object == _primary) _primary = null;
        }
        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var f = @object as Fragment;
            if (f == _primary) return;
            _primary?.SetMenuVisibility(false);
            f?.SetMenuVisibility(true);
            _primary = f;
        }
        public override void FinishUpdate(ViewGroup container)
        {
            var t = _cur; _cur = null;
            t?.CommitNowAllowingStateLoss();
        }
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    public abstract class FragmentStatePagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        readonly FragmentManager _fm;
        readonly Dictionary<int, Fragment> _fragments = new Dictionary<int, Fragment>();
        FragmentTransaction _cur;
        Fragment _primary;

        protected FragmentStatePagerAdapter(FragmentManager fm) { _fm = fm; }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (_fragments.TryGetValue(position, out var existing)) return existing;
            if (container.Id == View.NoId) container.Id = View.GenerateViewId();
            _cur ??= _fm.BeginTransaction();
            var fragment = GetItem(position);
            _fragments[position] = fragment;
            if (fragment != _primary) fragment.SetMenuVisibility(false);
            _cur.Add(container.Id, fragment);
            return fragment;
        }
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            _cur ??= _fm.BeginTransaction();
            _fragments.Remove(position);
            // The page's fragment is removed without saving its state first, unlike AndroidX,
            // which saves it and restores it when that position is instantiated again.
            _cur.Remove((Fragment)@object);
            if (@object == _primary) _primary = null;
        }
        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var f = @object as Fragment;
            if (f == _primary) return;
            _primary?.SetMenuVisibility(false);
            f?.SetMenuVisibility(true);
            _primary = f;
        }
        public override void FinishUpdate(ViewGroup container)
        {
            var t = _cur; _cur = null;
            t?.CommitNowAllowingStateLoss();
        }
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
        /// <summary>
        /// This stub always returns null, whereas AndroidX returns a Bundle holding the saved page
        /// states and fragments whenever there are any.
        /// </summary>
        public override IParcelable SaveState() => null;
    }

}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context, theme) { }
    }

    public class AlertDialog : AppCompatDialog
    {
        protected AlertDialog(Context context) : base(context) { }
        public string Message { get; private set; }
    }
}
