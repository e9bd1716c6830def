// Stands in for MvvmCross's Android presenter (MvvmCross.Platforms.Android.Presenters(.Attributes)): shows a view
// model's activity (an intent carrying the request, so the activity gets its view model), fragments in the host
// activity's container (showing the host first, with the fragment request's presentation values, when another
// activity is on top), view-pager pages and dialog
// fragments, chosen by the presentation attribute on the view (or by the view's kind); closes them again; a page hint
// brings the pager page of its view model to the front.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using ViewPagerWidget = AndroidX.ViewPager.Widget.ViewPager;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [Flags]
    public enum MvxPopBackStack
    {
        None = 0,
        Inclusive = 1,
        /// <summary>Pops everything above the first back stack entry.</summary>
        PopToBottomFragment = 2
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
        /// <summary>Extras put into the intent that starts the activity.</summary>
        public Bundle Extras { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public static int DefaultFragmentContentId => global::Android.Resource.Id.Content;

        public MvxFragmentPresentationAttribute()
        {
        }

        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = int.MinValue, bool addToBackStack = false,
            int enterAnimation = int.MinValue, int exitAnimation = int.MinValue, int popEnterAnimation = int.MinValue, int popExitAnimation = int.MinValue,
            int transitionStyle = int.MinValue, Type fragmentHostViewType = null, bool isCacheableFragment = false, string tag = null,
            string popBackStackImmediateName = "", MvxPopBackStack popBackStackImmediateFlag = MvxPopBackStack.None)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId == int.MinValue ? DefaultFragmentContentId : fragmentContentId;
            AddToBackStack = addToBackStack;
            EnterAnimation = enterAnimation;
            ExitAnimation = exitAnimation;
            PopEnterAnimation = popEnterAnimation;
            PopExitAnimation = popExitAnimation;
            TransitionStyle = transitionStyle;
            FragmentHostViewType = fragmentHostViewType;
            IsCacheableFragment = isCacheableFragment;
            Tag = tag;
            PopBackStackImmediateName = popBackStackImmediateName;
            PopBackStackImmediateFlag = popBackStackImmediateFlag;
        }

        public int EnterAnimation { get; set; } = int.MinValue;
        public int ExitAnimation { get; set; } = int.MinValue;
        public int PopEnterAnimation { get; set; } = int.MinValue;
        public int PopExitAnimation { get; set; } = int.MinValue;
        public int TransitionStyle { get; set; } = int.MinValue;
        public Type ActivityHostViewModelType { get; set; }
        public Type FragmentHostViewType { get; set; }
        public int FragmentContentId { get; set; } = DefaultFragmentContentId;
        public bool AddToBackStack { get; set; }
        public bool IsCacheableFragment { get; set; }
        public string Tag { get; set; }
        public string PopBackStackImmediateName { get; set; }
        public MvxPopBackStack PopBackStackImmediateFlag { get; set; }
        /// <summary>Back stack popping done before this fragment is shown.</summary>
        public MvxPopBackStack PopBackStack { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxViewPagerFragmentPresentationAttribute : MvxFragmentPresentationAttribute
    {
        public MvxViewPagerFragmentPresentationAttribute()
        {
        }

        /// <summary>A page of the pager with that id inside the given host fragment.</summary>
        public MvxViewPagerFragmentPresentationAttribute(int viewPagerResourceId, Type fragmentHostViewType = null)
            : base(fragmentHostViewType: fragmentHostViewType)
        {
            ViewPagerResourceId = viewPagerResourceId;
        }

        public string Title { get; set; }
        public int ViewPagerResourceId { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxDialogFragmentPresentationAttribute : MvxFragmentPresentationAttribute
    {
        public bool Cancelable { get; set; } = true;
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxAttributeViewPresenter
    {
    }

    public class MvxAndroidViewPresenter : MvxAttributeViewPresenter, IMvxAndroidViewPresenter
    {
        private sealed class PendingFragment
        {
            public Type HostViewModelType;
            public Func<Task<bool>> Show;
        }

        private readonly List<PendingFragment> _pending = new List<PendingFragment>();
        private bool _listening;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            AndroidViewAssemblies = androidViewAssemblies?.ToList() ?? new List<Assembly>();
            AddPresentationHintHandler<MvxPagePresentationHint>(ShowPage);
        }

        // A page hint brings the pager page that shows the hint's view model to the front.
        protected virtual Task<bool> ShowPage(MvxPagePresentationHint hint)
        {
            var attribute = GetPresentationAttribute(new MvxViewModelRequest(hint.ViewModel)) as MvxViewPagerFragmentPresentationAttribute;
            var viewPager = attribute == null ? null : FindViewPagerInFragmentPresentation(attribute);
            var index = (viewPager?.Adapter as MvxCachingFragmentStatePagerAdapter)?.FragmentsInfo.FindIndex(f => f.ViewModelType == hint.ViewModel) ?? -1;
            if (index < 0)
                return Task.FromResult(false);
            viewPager.CurrentItem = index;
            return Task.FromResult(true);
        }

        protected IEnumerable<Assembly> AndroidViewAssemblies { get; }

        protected virtual Activity CurrentActivity
        {
            get
            {
                Activity activity = null;
                if (Mvx.IoCProvider.TryResolve<IMvxAndroidCurrentTopActivity>(out var top))
                    activity = top.Activity;
                if (activity == null || activity.IsFinishing)
                    activity = AndroidHost.CurrentActivity;
                return activity;
            }
        }

        protected virtual FragmentManager CurrentFragmentManager
            => (CurrentActivity as FragmentActivity)?.SupportFragmentManager
               ?? throw new InvalidOperationException("The current activity is not a FragmentActivity; it cannot host fragments.");

        protected Type CurrentActivityViewModelType => ((CurrentActivity as IMvxView)?.ViewModel)?.GetType();

        public override void RegisterAttributeTypes()
        {
            AttributeTypesToActionsDictionary.Add(typeof(MvxActivityPresentationAttribute), new MvxPresentationAttributeAction
            {
                ShowAction = (view, attribute, request) => ShowActivity(view, (MvxActivityPresentationAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => CloseActivity(viewModel, (MvxActivityPresentationAttribute)attribute)
            });
            AttributeTypesToActionsDictionary.Add(typeof(MvxFragmentPresentationAttribute), new MvxPresentationAttributeAction
            {
                ShowAction = (view, attribute, request) => ShowFragment(view, (MvxFragmentPresentationAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => CloseFragment(viewModel, (MvxFragmentPresentationAttribute)attribute)
            });
            AttributeTypesToActionsDictionary.Add(typeof(MvxViewPagerFragmentPresentationAttribute), new MvxPresentationAttributeAction
            {
                ShowAction = (view, attribute, request) => ShowViewPagerFragment(view, (MvxViewPagerFragmentPresentationAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => CloseViewPagerFragment(viewModel, (MvxViewPagerFragmentPresentationAttribute)attribute)
            });
            AttributeTypesToActionsDictionary.Add(typeof(MvxDialogFragmentPresentationAttribute), new MvxPresentationAttributeAction
            {
                ShowAction = (view, attribute, request) => ShowDialogFragment(view, (MvxDialogFragmentPresentationAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => CloseFragmentDialog(viewModel, (MvxDialogFragmentPresentationAttribute)attribute)
            });
        }

        public override MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType)
        {
            if (viewType != null && typeof(DialogFragment).IsAssignableFrom(viewType))
                return new MvxDialogFragmentPresentationAttribute { ViewType = viewType, ViewModelType = viewModelType, ActivityHostViewModelType = CurrentActivityViewModelType };
            if (viewType != null && typeof(Fragment).IsAssignableFrom(viewType))
                return new MvxFragmentPresentationAttribute { ViewType = viewType, ViewModelType = viewModelType, ActivityHostViewModelType = CurrentActivityViewModelType };
            return new MvxActivityPresentationAttribute { ViewType = viewType, ViewModelType = viewModelType };
        }

        public override MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            var viewType = GetViewType(request.ViewModelType);
            var overrideAttribute = GetOverridePresentationAttribute(request, viewType);
            if (overrideAttribute != null)
                return overrideAttribute;
            var attributes = viewType.GetCustomAttributes(typeof(MvxBasePresentationAttribute), true).OfType<MvxBasePresentationAttribute>().ToList();
            if (attributes.Count == 0)
                return CreatePresentationAttribute(request.ViewModelType, viewType);
            // A fragment may name several hosts: the one for the current activity wins.
            var current = CurrentActivityViewModelType;
            var attribute = attributes.OfType<MvxFragmentPresentationAttribute>().FirstOrDefault(a => a.ActivityHostViewModelType == current && current != null)
                            ?? attributes[0];
            attribute.ViewType ??= viewType;
            attribute.ViewModelType ??= request.ViewModelType;
            return attribute;
        }

        protected override Type GetViewType(Type viewModelType)
        {
            if (viewModelType == null)
                return null;
            var container = ViewsContainer;
            if (container != null && container.TryGetViewType(viewModelType, out var viewType))
                return viewType;
            var lookup = MvxViewModelViewLookup.Build(AndroidViewAssemblies, new[] { viewModelType.Assembly });
            if (lookup.TryGetValue(viewModelType, out viewType))
            {
                container?.Add(viewModelType, viewType);
                return viewType;
            }
            throw new MvxException("No view found for view model {0}", viewModelType.FullName);
        }

        // ----- activities -----

        protected virtual Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var intent = CreateIntentForRequest(request);
            if (view != null && intent.Component?.ClassName != view.FullName)
                intent.SetClass(CurrentActivity ?? (Context)AndroidHost.Application, view);
            if (attribute?.Extras != null)
                intent.PutExtras(attribute.Extras);
            ShowIntent(intent, null);
            return Task.FromResult(true);
        }

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var translator = Mvx.IoCProvider.TryResolve<IMvxAndroidViewModelRequestTranslator>(out var t) ? t : new MvxAndroidViewModelRequestTranslator();
            return translator.GetIntentFor(request, GetViewType(request.ViewModelType), CurrentActivity ?? (Context)AndroidHost.Application);
        }

        protected virtual void ShowIntent(Intent intent, Bundle bundle)
        {
            var activity = CurrentActivity;
            if (activity == null)
            {
                intent.AddFlags(ActivityFlags.NewTask);
                AndroidHost.Application.StartActivity(intent);
                return;
            }
            activity.StartActivity(intent, bundle);
        }

        /// <summary>The fragment request waiting for its host activity (the host is shown with its presentation values).</summary>
        protected MvxViewModelRequest PendingRequest { get; set; }

        /// <summary>Starts the activity that hosts a fragment presentation (its view model loaded on its own).</summary>
        protected virtual void ShowHostActivity(MvxFragmentPresentationAttribute attribute)
        {
            var viewType = GetViewType(attribute.ActivityHostViewModelType);
            var hostAttribute = new MvxActivityPresentationAttribute { ViewType = viewType, ViewModelType = attribute.ActivityHostViewModelType };
            var request = new MvxViewModelRequest(attribute.ActivityHostViewModelType) { PresentationValues = PendingRequest?.PresentationValues };
            _ = ShowActivity(viewType, hostAttribute, request);
        }

        protected virtual Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            var activity = CurrentActivity;
            if (activity is IMvxView view && view.ViewModel == viewModel)
            {
                activity.Finish();
                return Task.FromResult(true);
            }
            var other = AndroidHost.Activities.FirstOrDefault(a => a is IMvxView v && v.ViewModel == viewModel);
            if (other == null)
                return Task.FromResult(false);
            other.Finish();
            return Task.FromResult(true);
        }

        // ----- fragments -----

        /// <summary>True when the fragment can be shown now; otherwise the host activity is started and the show waits for it.</summary>
        private bool EnsureHost(MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request, Func<Task<bool>> show)
        {
            attribute.ActivityHostViewModelType ??= CurrentActivityViewModelType;
            if (attribute.ActivityHostViewModelType == null || attribute.ActivityHostViewModelType == CurrentActivityViewModelType)
                return true;
            lock (_pending)
            {
                _pending.Add(new PendingFragment { HostViewModelType = attribute.ActivityHostViewModelType, Show = show });
                if (!_listening)
                {
                    _listening = true;
                    AndroidHost.ActivityResumed += OnActivityResumed;
                }
            }
            PendingRequest = request;
            ShowHostActivity(attribute);
            return false;
        }

        private void OnActivityResumed(object sender, Activity activity)
        {
            var viewModelType = ((activity as IMvxView)?.ViewModel)?.GetType();
            List<PendingFragment> due;
            lock (_pending)
            {
                due = _pending.Where(p => p.HostViewModelType == viewModelType).ToList();
                foreach (var p in due)
                    _pending.Remove(p);
            }
            foreach (var p in due)
                AndroidHost.Post(() => ShowPending(p));
        }

        private static async void ShowPending(PendingFragment pending)
        {
            try
            {
                await pending.Show().ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                MvxLog.Error("showing a fragment in its host activity failed: " + ex);
            }
        }

        protected virtual Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (!EnsureHost(attribute, request, () => ShowFragment(view, attribute, request)))
                return Task.FromResult(true);
            FragmentManager fragmentManager;
            if (attribute.FragmentHostViewType != null)
            {
                var host = GetFragmentByViewType(attribute.FragmentHostViewType)
                           ?? throw new MvxException("Fragment host {0} of {1} is not shown", attribute.FragmentHostViewType.Name, view?.Name);
                fragmentManager = host.ChildFragmentManager;
            }
            else
            {
                fragmentManager = CurrentFragmentManager;
            }
            PerformShowFragmentTransaction(fragmentManager, attribute, request);
            return Task.FromResult(true);
        }

        protected virtual void PerformShowFragmentTransaction(FragmentManager fragmentManager, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var fragmentName = attribute.Tag ?? attribute.ViewType.FragmentJavaName();
            if (attribute.PopBackStackImmediateFlag != MvxPopBackStack.None || attribute.PopBackStackImmediateName != null)
                fragmentManager.PopBackStackImmediate(attribute.PopBackStackImmediateName, (int)(attribute.PopBackStackImmediateFlag & MvxPopBackStack.Inclusive));
            if (attribute.PopBackStack == MvxPopBackStack.PopToBottomFragment && fragmentManager.BackStackEntryCount > 1)
                fragmentManager.PopBackStackImmediate(fragmentManager.GetBackStackEntryAt(0).Name, 0);

            Fragment fragment = null;
            if (attribute.IsCacheableFragment)
                fragment = fragmentManager.FindFragmentByTag(fragmentName);
            fragment ??= CreateFragment(attribute, fragmentName);
            if (fragment is IMvxView mvxView)
            {
                var viewModel = LoadViewModel(request);
                if (viewModel != null && mvxView.ViewModel != viewModel)
                    mvxView.ViewModel = viewModel;
            }

            var ft = fragmentManager.BeginTransaction();
            OnBeforeFragmentChanging(ft, fragment, attribute, request);
            if (attribute.AddToBackStack)
                ft.AddToBackStack(fragmentName);
            OnFragmentChanging(ft, fragment, attribute, request);
            ft.Replace(attribute.FragmentContentId, fragment, fragmentName);
            ft.CommitAllowingStateLoss();
            OnFragmentChanged(ft, fragment, attribute, request);
        }

        protected virtual Fragment CreateFragment(MvxBasePresentationAttribute attribute, string fragmentName)
            => (Fragment)Activator.CreateInstance(attribute.ViewType, true);

        protected virtual IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
                return instanceRequest.ViewModelInstance;
            return Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
        }

        /// <summary>
        /// Empty in this stub, so the attribute's enter, exit and pop animations and its
        /// TransitionStyle are never applied. In MvvmCross this hook sets them on the transaction
        /// when they are not int.MinValue.
        /// </summary>
        protected virtual void OnBeforeFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        protected virtual void OnFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        protected virtual void OnFragmentChanged(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        /// <summary>A shown fragment of the given type: in the current activity, then in its fragments' children.</summary>
        protected virtual Fragment GetFragmentByViewType(Type type)
        {
            if (!(CurrentActivity is FragmentActivity activity))
                return null;
            return Find(activity.SupportFragmentManager, type);

            static Fragment Find(FragmentManager manager, Type type)
            {
                foreach (var fragment in manager.Fragments.Reverse())
                {
                    if (fragment.GetType() == type)
                        return fragment;
                }
                foreach (var fragment in manager.Fragments)
                {
                    var child = fragment.View == null ? null : Find(fragment.ChildFragmentManager, type);
                    if (child != null)
                        return child;
                }
                return null;
            }
        }

        protected virtual Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            var fragmentName = attribute.Tag ?? attribute.ViewType.FragmentJavaName();
            var manager = attribute.FragmentHostViewType != null
                ? GetFragmentByViewType(attribute.FragmentHostViewType)?.ChildFragmentManager
                : (CurrentActivity as FragmentActivity)?.SupportFragmentManager;
            if (manager == null)
                return Task.FromResult(false);
            var fragment = manager.FindFragmentByTag(fragmentName);
            if (fragment == null)
                return Task.FromResult(false);
            if (manager.BackStackEntryCount > 0 && manager.GetBackStackEntryAt(manager.BackStackEntryCount - 1).Name == fragmentName)
                manager.PopBackStackImmediate(fragmentName, FragmentManager.PopBackStackInclusive);
            else
                manager.BeginTransaction().Remove(fragment).CommitAllowingStateLoss();
            return Task.FromResult(true);
        }

        // ----- view pager -----

        protected virtual Task<bool> ShowViewPagerFragment(Type view, MvxViewPagerFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (!EnsureHost(attribute, request, () => ShowViewPagerFragment(view, attribute, request)))
                return Task.FromResult(true);
            var viewPager = FindViewPagerInFragmentPresentation(attribute)
                            ?? throw new MvxException("ViewPager {0} not found for {1}", attribute.ViewPagerResourceId, view?.Name);
            var info = new MvxViewPagerFragmentInfo(attribute.Title ?? string.Empty, attribute.Tag, view, request);
            if (viewPager.Adapter is MvxCachingFragmentStatePagerAdapter adapter)
            {
                if (adapter.FragmentsInfo.Any(f => f.Tag == info.Tag && f.ViewModelType == info.ViewModelType))
                    return Task.FromResult(true);
                adapter.FragmentsInfo.Add(info);
                adapter.NotifyDataSetChanged();
            }
            else
            {
                var manager = attribute.FragmentHostViewType != null
                    ? GetFragmentByViewType(attribute.FragmentHostViewType).ChildFragmentManager
                    : CurrentFragmentManager;
                viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(CurrentActivity, manager, new List<MvxViewPagerFragmentInfo> { info });
            }
            return Task.FromResult(true);
        }

        protected virtual ViewPagerWidget FindViewPagerInFragmentPresentation(MvxViewPagerFragmentPresentationAttribute pagerFragmentAttribute)
        {
            if (pagerFragmentAttribute.FragmentHostViewType != null)
                return GetFragmentByViewType(pagerFragmentAttribute.FragmentHostViewType)?.View?.FindViewById<ViewPagerWidget>(pagerFragmentAttribute.ViewPagerResourceId);
            return CurrentActivity?.FindViewById<ViewPagerWidget>(pagerFragmentAttribute.ViewPagerResourceId);
        }

        protected virtual Task<bool> CloseViewPagerFragment(IMvxViewModel viewModel, MvxViewPagerFragmentPresentationAttribute attribute)
        {
            var viewPager = FindViewPagerInFragmentPresentation(attribute);
            if (viewPager?.Adapter is MvxCachingFragmentStatePagerAdapter adapter)
            {
                var info = adapter.FragmentsInfo.FirstOrDefault(f => f.CachedFragment is IMvxView v && v.ViewModel == viewModel);
                if (info != null)
                {
                    adapter.FragmentsInfo.Remove(info);
                    adapter.NotifyDataSetChanged();
                    return Task.FromResult(true);
                }
            }
            return Task.FromResult(false);
        }

        // ----- dialog fragments -----

        protected virtual Task<bool> ShowDialogFragment(Type view, MvxDialogFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (!EnsureHost(attribute, request, () => ShowDialogFragment(view, attribute, request)))
                return Task.FromResult(true);
            var fragmentName = attribute.Tag ?? view.FragmentJavaName();
            var dialog = (DialogFragment)CreateFragment(attribute, fragmentName);
            if (dialog is IMvxView mvxView)
                mvxView.ViewModel = LoadViewModel(request);
            dialog.Cancelable = attribute.Cancelable;
            // In this stub the dialog is shown straight on the fragment manager, so AddToBackStack
            // and the transaction hooks do not apply to dialogs. MvvmCross shows the dialog
            // through a transaction that runs those hooks and honours AddToBackStack.
            dialog.Show(CurrentFragmentManager, fragmentName);
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CloseFragmentDialog(IMvxViewModel viewModel, MvxDialogFragmentPresentationAttribute attribute)
        {
            var fragmentName = attribute.Tag ?? attribute.ViewType.FragmentJavaName();
            if ((CurrentActivity as FragmentActivity)?.SupportFragmentManager.FindFragmentByTag(fragmentName) is DialogFragment dialog)
            {
                dialog.DismissAllowingStateLoss();
                return Task.FromResult(true);
            }
            return Task.FromResult(false);
        }

        // ----- hints -----

        public override async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is MvxPopToRootPresentationHint && CurrentActivity is FragmentActivity activity)
            {
                var manager = activity.SupportFragmentManager;
                if (manager.BackStackEntryCount > 0)
                    manager.PopBackStackImmediate(manager.GetBackStackEntryAt(0).Name, FragmentManager.PopBackStackInclusive);
            }
            return await base.ChangePresentation(hint).ConfigureAwait(true);
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            try
            {
                return base.Close(viewModel);
            }
            catch (Exception ex) when (ex is MvxException || ex is KeyNotFoundException)
            {
                MvxLog.Warn("close of " + viewModel?.GetType().Name + " failed: " + ex.Message);
                return Task.FromResult(false);
            }
        }
    }
}
